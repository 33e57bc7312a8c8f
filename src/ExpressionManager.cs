/*
 * Exposes the most recently awakened instance through a static property; Start and Update do
 * nothing.
 */
using UnityEngine;

public class ExpressionManager : MonoBehaviour 
{

	public static ExpressionManager Instance { get; private set; }

	// Use this for initialization
	void Awake () 
	{
		Instance = this;
	}
	
	void Start () 
	{
	
	}

	void Update()
	{
		
	}
}
