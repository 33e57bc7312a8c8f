/*
 * Exposes a shared instance that looks up mahjong animation clips by name from the Animation
 * component on its own object. The constants are those clip names.
 */
using UnityEngine;

public class MJAniRes : MonoBehaviour
{
	public const string mjStandAni ="mjStandAni";
	public const string mjStandAni1="mjStandAni1";
	public const string mjQipaiAni ="mjQiPaiAni";
	public const string mjMoveInAnil ="mjMoveInAnil";
	public const string mjFanpaiAni="mjFanpaiAni";
	public const string mjNextAni ="mjNextAni";
	public const string mjMoveToAni ="mjMoveToAni";
	public const string mjDaopai ="mjDaopai";

	private static MJAniRes self;
	public  static MJAniRes Self {
		get { return self; }
	}

	void Awake ()
	{
		// Only the first instance to wake becomes Self; later instances are not reachable through
		// it.
		if(self==null)
		{
			self=this;
		}
	}

	public AnimationClip GetAni (string name)
	{
		return GetComponent<Animation> ()[name].clip;
	}
}
