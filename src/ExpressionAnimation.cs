/*
 * Plays a frame-by-frame sprite animation on the UISprite on the same object. Update advances at
 * most one tick each time more than 1/Fps seconds have built up. frameList gives the tick at which
 * each spriteList entry, prefixed with namePrefix, is shown. After the last entry the animation
 * restarts if isLoop is set; otherwise the object is destroyed.
 */
using UnityEngine;

public class ExpressionAnimation : MonoBehaviour
{
        public float Fps = 30f;
        UISprite sprite;

        public string namePrefix;
        public bool isLoop;

        public int frameCount;
        public int listIndex;
        /// <summary>
        /// Tick numbers must rise in order, because a value that frameCount has already passed is
        /// never matched and playback waits on it for good; for example, {0, 5, 10} shows three
        /// sprites at ticks 0, 5 and 10.
        /// </summary>
        public int[] frameList;

        public bool isMakePixelPerfect;

        /// <summary>
        /// Needs at least as many entries as frameList, since both are read with the same
        /// listIndex.
        /// </summary>
        public string[] spriteList;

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
        }

        /// <summary>
        /// Builds a name the same way Update does when it sets the sprite.
        /// </summary>
        public string GetSpriteName(int index)
        {
                return namePrefix + spriteList[index];
        }

        // Update is called once per frame
        void Update()
        {
                mDelta += RealTime.deltaTime;
                float rate = 1f / Fps;
                if (rate < mDelta)
                {
                        // Subtracting one step keeps the leftover time so the average rate holds;
                        // a non-positive rate clears the accumulator instead.
                        mDelta = (rate > 0f) ? mDelta - rate : 0f;

                        if (listIndex < frameList.Length)
                        {
                                if (frameCount == frameList[listIndex])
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
                                if (isLoop)
                                {
                                        // -1 becomes 0 after the increment below, so the next tick
                                        // can match a first entry of 0.
                                        frameCount = -1;
                                        listIndex = 0;
                                }
                                else
                                {
                                        Destroy(this.gameObject);
                                }
                        }

                        frameCount++;
                }


        }
}
