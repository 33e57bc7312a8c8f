/*
 * Plays the same tick-driven sprite animation, but it shows each spriteList entry in turn on ticks
 * where frameCount divides evenly by showEveryXFrame. After the last entry it restarts until
 * loopTime passes are done, or forever when loopTime is 0, and then it deactivates the object.
 */
using UnityEngine;

public class ExpressionAnimation2 : MonoBehaviour
{
	public float Fps = 30f;
	UISprite sprite;

	public string namePrefix;

	public int frameCount;
	public int listIndex;

	/// <summary>
	/// With 2, sprites change on ticks 0, 2, 4 and so on; a value of zero makes the modulo below
	/// throw.
	/// </summary>
	public int showEveryXFrame = 2;

	public bool isMakePixelPerfect;

	public string[] spriteList;
	public  int loopTime = 1;
	int loopIndex = 1;

	// time
	float mDelta;

	// Use this for initialization
	void Start()
	{
		sprite = GetComponent<UISprite>();

	}

	void Awake()
	{
		frameCount = 0;
		listIndex = 0;
		loopIndex = 1;
	}

	// Update is called once per frame
	void Update()
	{
		mDelta += RealTime.deltaTime;
		float rate = 1f / Fps;
		if (rate < mDelta)
		{
			mDelta = (rate > 0f) ? mDelta - rate : 0f;

			if (listIndex < spriteList.Length)
			{
				if (frameCount%showEveryXFrame == 0)
				{
					sprite.spriteName = namePrefix + spriteList[listIndex];
					
					if (isMakePixelPerfect)
					{
						sprite.MakePixelPerfect();
					}
					
					listIndex++;
				}

			}
			else
			{
				// loopIndex starts at 1, so with loopTime 3 the animation replays twice and
				// deactivates after the third pass.
				if (loopIndex < loopTime || loopTime == 0)
				{
					frameCount = -1;
					listIndex = 0;
					loopIndex ++;
				}
				else
				{
					gameObject.SetActive(false);
				}
			}
			
			frameCount++;
		}
	}
}
