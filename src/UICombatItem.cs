/*
 * One row of the friend combat-record list. Bind fills its date, play-type, name and score labels
 * from a CombateItem. Detail sends the stored offline key to UICombat.Self. Share hands the whole
 * record to GamblingSunfen before calling UICaptureShare.
 */
using UnityEngine;


public class UICombatItem : MonoBehaviour
{
    
    /// <summary>
    /// Plain game record; each array has one slot per seat, four in all, and Bind reads names and
    /// scores at indices 0 to 3.
    /// </summary>
    public class CombateItem
    {
        public string date;
        public string room;
        public string ptype;
        public byte rounds;
        public int difen;
        public byte btsite;
        public string bestHuPai;
        public string[] names = new string[4];
        public string[] scores = new string[4];
        public string tabkey;
        public string offlinekey;
        public int[] uids = new int[4];
        public byte[] siteIds = new byte[4];
    }

    private UILabel startdateLabel;
    private UILabel gametypeLabel;
    private UILabel[] namesLabel = new UILabel[4];
    private UILabel[] scoresLabel = new UILabel[4];

    private GameObject shareGo;
    private GameObject detailGo;

    private bool isInit;
    private CombateItem item;
    private string offlineKey;


    private void Init()
    {
        // Runs only on the first Bind, so a row can be rebound without finding children or wiring
        // buttons again.
        if (isInit) 
            return;
        isInit = true;

        shareGo = transform.Find("Share").gameObject;
        detailGo = transform.Find("Detail").gameObject;
        startdateLabel = transform.Find("Date").GetComponent<UILabel>();
        gametypeLabel = transform.Find("GameType").GetComponent<UILabel>();
        for (int i = 0; i < 4; i++)
        {
            namesLabel[i] = transform.Find("Name" + i).GetComponent<UILabel>();
            scoresLabel[i] = transform.Find("Score" + i).GetComponent<UILabel>();
        }

        UIEventListener.Get(shareGo).onClick = OnClickShare;
        UIEventListener.Get(detailGo).onClick = OnClickDetail;
    }

    public void Bind(CombateItem data)
    {
        Init();
        item = data;

        startdateLabel.text = item.date;
        // ptype must be a numeric string; int.Parse throws otherwise, before the name and score
        // labels are filled.
        gametypeLabel.text = GameSDK.GetGamePlay(int.Parse(item.ptype));
        offlineKey = item.offlinekey;
        
        for (int i = 0; i < 4; i++)
        {
            namesLabel[i].text = item.names[i];
            scoresLabel[i].text = item.scores[i];
        }

        // A row that was hidden is shown again only after its labels are filled.
        if (!gameObject.activeSelf) { gameObject.SetActive(true); }
    }

    private void OnClickDetail(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        UICombat.Self.ShowFriendCombatDetail(offlineKey);
    }

    private void OnClickShare(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        GamblingSunfen.Self.ShareJieSuanData(item);
        UICaptureShare.Self.CaptureShare(false);
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

}
