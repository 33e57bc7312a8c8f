/*
 * Holds an inspector-assigned mesh array and returns meshes by index through a static accessor.
 */
using UnityEngine;

public class ChangeCol : MonoBehaviour 
{
	private static ChangeCol self;
    public Mesh[] AllMesh;

	public static ChangeCol Self
	{
		get
		{
			return self;
		}
	}

	void Awake()
	{
		if(self == null)
		{
			self = this;
		}
	}

	public static Mesh GetMesh(int index)
	{
	    return  self.AllMesh[index];
	}
}
