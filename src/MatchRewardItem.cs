/*
 * One row of a match's reward table, showing a reward amount and the rank or rank range that earns
 * it. Init finds the two labels once and then hides the row through Clear.
 */
using UnityEngine;

public class MatchRewardItem : MonoBehaviour {
	private int index;
	private int reward;
	private bool visible;
	private int _beginId;
	private int _endId;

	public int Index{
		get{
			return index;
		}
		set{
			index = value;
		}
	}

	public int Reward{
		get{
			return reward;
		}
		set{
			reward = value;
			rewardLabel.text = reward.ToString();
			// The rank text is rebuilt here from the stored bounds, so SetRewardInfo stores them
			// before it sets Reward. Equal bounds such as 3 and 3 give a single place, while 4 and
			// 10 give a range.
			if(_beginId != _endId){
				rankLabel.text = string.Format("第{0}名  ~  第{1}名", _beginId, _endId);
			}else{
				rankLabel.text = string.Format("第{0}名", _beginId);
			}
		}
	}

	public bool Visible{
		get{
			return visible;
		}
		set{
			visible = value;
			gameObject.SetActive(visible);
		}
	}

	private UILabel rankLabel;
	private UILabel rewardLabel;
	private bool isInit;

	public void Init(){
		if(!isInit){
			isInit = true;
			rewardLabel = transform.FindChild("reward").GetComponent<UILabel>();
			rankLabel = transform.FindChild("rank").GetComponent<UILabel>();
		}
		Clear();
	}

	public void SetRewardInfo(int beginIndex, int endIndex, int rewardNum){
		_beginId = beginIndex;
		_endId = endIndex;
		Reward = rewardNum;
		Visible = true;
	}

	private void Clear(){
		_beginId = 0;
		_endId = 0;
		Reward = 0;
		Visible = false;
	}
}
