/*
 * Fills the share card for a finished match. Init finds its widgets once and must run before
 * SetShareRank. SetShareRank takes the match name, the local user's nickname, the rank and the
 * avatar texture shown by the given UITexture.
 */
using UnityEngine;

public class ShareRankItem : MonoBehaviour {
	private UILabel rankLabel;
	private UILabel nickLabel;
	private UITexture headTexture;
	private UISprite bgSprite;
	private GameObject winObj;
	private GameObject loseObj;
	private UILabel rewardLabel;
	private UILabel loseLabel;
	private UILabel nameLabel;

	private bool isInit;

	public void Init(){
		if(!isInit){
			isInit = true;
			bgSprite = transform.FindChild("background").GetComponent<UISprite>();
			Transform userInfo = transform.FindChild("userInfo");
			nickLabel = userInfo.FindChild("nick").GetComponent<UILabel>();
			headTexture = userInfo.FindChild("head").GetComponent<UITexture>();

			Transform winInfo = transform.FindChild("winInfo");
			winObj = winInfo.gameObject;
			rewardLabel = winInfo.FindChild("reward").GetComponent<UILabel>();
			rankLabel = winInfo.FindChild("rankNum").GetComponent<UILabel>();
			loseObj = transform.FindChild("loseInfo").gameObject;
			loseLabel = loseObj.GetComponent<UILabel>();

			nameLabel = transform.FindChild("matchname").GetComponent<UILabel>();
		}
	}

	public void SetShareRank(UITexture texture, int reward, int ranknum, string matchName){
		nameLabel.text = matchName;
		nickLabel.text = Desk.Me.Nick;
		rankLabel.text = ranknum.ToString();
		headTexture.mainTexture = texture.mainTexture;
		// A positive reward shows the win panel, the win background and the reward amount. A
		// reward of zero or below shows the lose panel, with a text built from the rank instead.
		winObj.SetActive(reward > 0);
		loseObj.SetActive(reward <= 0);
		bgSprite.spriteName = reward <= 0 ? "bg_shu" : "bg_win";
		if(reward > 0){
			rewardLabel.text = string.Format("{0}元宝",reward);
		}else{
			loseLabel.text = string.Format("获得第{0}名，差一点就获得大奖了！", ranknum);
		}
	}
}
