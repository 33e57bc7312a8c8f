/*
 * One row of a live ranking list that shows a rank, a nickname and a best score. Init finds the
 * labels and the rank icon once. Clear then resets the row to rank 0 and hides it until
 * SetRankInfo fills and shows it.
 */
using UnityEngine;

public class RealtimeRankItem : MonoBehaviour {

	private int rankid;
	private string nick;
	private int bestjf;
	private bool visible;
	private UILabel rankLabel;
	private UISprite rankIconSprite;
	private UILabel nickLabel;
	private UILabel jfLabel;

	public int RankId{
		get{
			return rankid;
		}
		set{
			rankid = value;
			// Rank 0 shows a placeholder text on the plain background. Ranks 1 to 3 replace the
			// number with the matching sprite, for example icon_rank2. Higher ranks print the
			// number on the plain background.
			if(rankid == 0){
				rankLabel.text = "暂无";
				rankIconSprite.spriteName = "bg_rank_num";
			}else if(rankid < 4){
				rankLabel.text = string.Empty;
				rankIconSprite.spriteName = string.Format("icon_rank{0}", rankid);
			}else{
				rankLabel.text = rankid.ToString();
				rankIconSprite.spriteName = "bg_rank_num";
			}
			// Resizes the sprite to the native size of whichever image was just chosen.
			rankIconSprite.MakePixelPerfect();
		}
	}

	public string Nick{
		get{
			return nick;
		}
		set{
			nick = value;
			nickLabel.text = nick;
		}
	}

	public int BestJF{
		get{
			return bestjf;
		}
		set{
			bestjf = value;
			jfLabel.text = bestjf.ToString();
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

	private bool isInit;

	public void Init(){
		if(!isInit){
			isInit = true;
			rankLabel = transform.FindChild("rankId").GetComponent<UILabel>();
			rankIconSprite = transform.FindChild("rankId/icon").GetComponent<UISprite>();
			nickLabel = transform.FindChild("nick").GetComponent<UILabel>();
			jfLabel = transform.FindChild("score").GetComponent<UILabel>();
		}

		Clear();
	}

	public void SetRankInfo(int rankId, string nick, int bestjf){
		RankId = rankId;
		Nick = nick;
		BestJF = bestjf;
		Visible = true;
	}

	private void Clear(){
		StopAllCoroutines();
		RankId = 0;
		Nick = string.Empty;
		BestJF = 0;
		Visible = false;
	}
}
