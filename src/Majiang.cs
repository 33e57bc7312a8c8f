/*
 * Majiang drives one mahjong tile object: its value, owner and suit, how it looks and where it
 * moves. Property setters push each change straight onto the renderer and the child objects
 * (Shaoguang, Sanjiao, Laizi, LaiziKuang, Pizi and the two shadows), so the scene shows a flag as
 * soon as it is assigned. Init returns a tile to a hidden default at the position first given
 * through LocalPos. The G_OnMouse methods relay input to static events shared by all tiles. The
 * MoveTo overloads and PlayQiPaiAni animate the tile with per-frame coroutines.
 */
using UnityEngine;
using System.Collections;

public delegate void paiEvents(Majiang pai);

/// <summary>
/// Pairs a PaiOper with the tile byte it applies to.
/// </summary>
public class OPERRet
{
    public PaiOper Oper;
    public byte Pai;
    public OPERRet(PaiOper oper, byte pai)
    {
        Oper = oper;
        Pai = pai;
    }
}

public class Majiang : MonoBehaviour
{
    /// <summary>
    /// These events are static, so each has one handler list for every tile, and handlers learn
    /// which tile fired from the Majiang argument. Only the G_OnMouse methods below raise them: the
    /// plain ones when EventsEnable is set and the ui ones when uiEventsEnable is set.
    /// </summary>
    static public event paiEvents paiClick; //声明事件;   
    static public event paiEvents uipaiClick; //声明事件  
    static public event paiEvents paiMouseIn;
    static public event paiEvents uipaiMouseIn; //声明事件  
    static public event paiEvents paiMouseOut;
    static public event paiEvents uipaiMouseOut; //声明事件 

    public MeshRenderer PaiRender;//麻将材质对象  

    public GameObject Shaoguang;
    public GameObject Sanjiao;
    public GameObject Laizi;
    public GameObject LaiziKuang;
    public MeshFilter currMesh;

    public GameObject MJ_HandPaiShadow;
    public GameObject MJ_NormalShadow;

    public bool EventsEnable = false;
    public bool uiEventsEnable = false;
    /// <summary>
    /// Written through PaiVal, which also updates Huase and both textures. Init assigns the field
    /// directly so that the texture set by ReTexture is kept.
    /// </summary>
    private byte paiVal;
    private byte owner; //牌拥有着

    public int thisSteps;
    public PaiHuase Huase;

    private int backColorIndex;
    private bool isselected = false;
    private bool visible = false;

    private bool isting = false;
    private bool islai = false;

    private bool ispizi = false;
    private bool isshowpiziflag = false;
    private bool showhandLaizEffect = false;
    public GameObject Pizi;
    private Color32 pizicolor=new Color32(146,137,91,255);


    private bool bInit = false;
    /// <summary>
    /// Filled once through LocalPos and used by Init as the resting position.
    /// </summary>
    private Vector3 initPos;
    private bool showhandpaishadow = false;
    private bool shownormalshadow = false;

    public bool bSign;
    public bool bComplaint;

    /// <summary>
    /// Init resets pgPlayerIndex and pgPlayerDachu to -1 but leaves dachuPaiIdx as it is.
    /// </summary>
    public int dachuPaiIdx = -1;
    public int pgPlayerIndex = -1;
    public int pgPlayerDachu = -1;


    public byte Owner
    {
        get { return owner; }
        set { owner = value; }
    }
    public byte PaiVal
    {
        get { return paiVal; }
        set
        {
            // Huase is derived before the textures load. The main texture is chosen with the
            // current isLaizi, so isLaizi must be set first for that variant to be picked;
            // toggling isLaizi afterwards only changes the color and the marker. The normal map is
            // always requested with false plus the extra true argument.
            paiVal = value;
            updateHuase();
            PaiRender.material.mainTexture = ResHelper.GetMJRes(isLaizi,value);
            PaiRender.material.SetTexture("_BumpMap", ResHelper.GetMJRes(false, value, true));//法线贴图
        }
    }
    public int BackColorIndex
    {
        set
        {
            // The mesh is only swapped when the index changes. backColorIndex starts at 0, so a
            // first assignment of 0 keeps the mesh already assigned in the scene.
            if (backColorIndex != value)
            {
                currMesh.mesh = ChangeCol.GetMesh(value);
                backColorIndex = value;
            }
        }
    }

    private void updateHuase()
    {
        // Upper bounds are exclusive: 0–7 Feng, 8–18 Tiao, 19–29 Wan, 30–40 Tong, and 41 and up
        // Hua. For example, 15 fails < 8 and passes < 19, which gives Tiao.
        if (paiVal < 8)
        {
            Huase = PaiHuase.Feng;
        }
        else if (paiVal < 19)
        {
            Huase = PaiHuase.Tiao;
        }
        else  if (paiVal < 30)
        {
            Huase = PaiHuase.Wan;
        }
        else  if (paiVal < 41)
        {
            Huase = PaiHuase.Tong;
        }
        else
        {
            Huase = PaiHuase.Hua;
        }
    }

    public Color32 OldColor
    {
        // Reads the material's current color, so after ChangeColor or ReColor it returns that new
        // value.
        get 
        {
            return PaiRender.material.color;
        }
    }

    public bool TurnRound
    {
        set
        {
            // The false branch applies the same rotation that Init gives PaiRender.
            if (value)
            {
                PaiRender.transform.localRotation = Quaternion.Euler(0, 0, -90);
            }
            else
            {
                 PaiRender.transform.localRotation = Quaternion.Euler(0, -180, 90);
        }
    }
    }

    public bool ISelected
    {
        get { return isselected; }
        set 
        {
            isselected = value;
            if (value)//选中放大1.2倍
            {
                // Besides the scaling, PaiRender is pushed 0.004 along local -z; deselecting
                // returns it to the origin at unit scale.
                PaiRender.transform.localPosition = new Vector3(0, 0, -0.004f);
                PaiRender.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            }
            else
            {
                PaiRender.transform.localPosition = Vector3.zero;
                PaiRender.transform.localScale = Vector3.one;
            }
        }
    }
    public bool Visible
    {
        get { return visible; }
        set
        {
            visible = value;
            if (visible)
            {
                gameObject.SetActive(true);
            }
            else
            {
                // Hiding clears the selection, Shaoguang and isLaizi (which also resets the
                // color). ispizi is cleared on the field, bypassing IsPizi, so the color is not
                // touched a second time. The object is deactivated last.
                ISelected = false;
                PlayShaoguang = false;
                isLaizi = false;
                ispizi = false;
                gameObject.SetActive(false);
            }
        }
    }

    public bool isCanting
    {
        get { return isting; }
        set
        {
            // Sanjiao has no null check, so it must be assigned.
            isting = value;
            Sanjiao.SetActive(isting);
        }
    }

    public bool isLaizi
    {
        get { return islai; }
        set
        {
            islai = value;
            // isLaizi and IsPizi share the material color. Turning either one off calls ReColor,
            // which restores the default gray even while the other flag is on, so the flag written
            // last decides the color.
            if (islai)
            {
                ChangeColor(new Color32(0xaa, 0xaa, 0xaa, 255));
            }
            else
            {
                ReColor();
            }

            // Laizi is optional; without it the flag still changes the color.
            if (Laizi)
            {
                Laizi.SetActive(islai);
            }
            
        }
    }

    //是不是痞子
    public bool IsPizi
    {
        get { return ispizi; }
        set
        {
            ispizi = value;
            if (ispizi)
            {
               
                ChangeColor(pizicolor);
            }
            else
            {
                ReColor();
            }
          
        }
    }

    //是不是显示痞子（包括对家）
    public bool IsShowPiziFlag
    {
        get 
        {
            return isshowpiziflag;
        }
        set
        {
            isshowpiziflag = value;
            if (Pizi)
            {

                Pizi.SetActive(isshowpiziflag);
            }
            
        }

    }
    //显示用户手牌的赖子光效箭头
    public bool ShowLaizEffect
    {
        get
        {
            return showhandLaizEffect;
        }
        set
        {
            showhandLaizEffect = value;
            // LaiziKuang is not null-checked, unlike Laizi and Pizi.
            LaiziKuang.SetActive(showhandLaizEffect);
        }
    }

    

    public bool To2D
    {
        set
        {
            // Only true has an effect: the tile is shown and LayerHelper.SetLayer is called with
            // true. To3D does the same with false. Assigning false to either does nothing and does
            // not hide the tile.
            if (value)
            {
                Visible = value;
                LayerHelper.SetLayer(this.transform, true);
            }
        }
    }
    public bool To3D
    {
        set
        {
            if (value)
            {
                Visible = value;
                LayerHelper.SetLayer(this.transform, false);
            }
        }
    }

    public Vector3 LocalPos
    {
        get { return initPos; }
        // Only the first assignment is kept. bInit is never cleared here, so later values are
        // ignored and Init always returns to the first one.
        set { if (!bInit) { bInit = true; initPos = value; } }
    }

    public bool ShowHandPaiShadow
    {
        get
        {
            return showhandpaishadow;
        }
        set
        {
            showhandpaishadow = value;
            if (MJ_HandPaiShadow)
            {
                MJ_HandPaiShadow.SetActive(value);
            }
            
        }
    }


    public bool ShowNormalShadow
    {
        get
        {
            return shownormalshadow;
        }
        set
        {
            shownormalshadow = value;
            if (MJ_NormalShadow)
            {
                MJ_NormalShadow.SetActive(value);
            }
           
        }
    }
    
    public bool PlayShaoguang
    {
        get 
        {
            // Reports false when there is no Shaoguang object; otherwise it reports whether that
            // object is itself active.
            if (Shaoguang == null)
            {
                return false;
            }
            return Shaoguang.activeSelf; 
        }
        set
        {
            if (Shaoguang)
            {
                Shaoguang.SetActive(value);
            }
        }
    }



    public void Init()
    {
        // Puts the tile back at the LocalPos value (zero if it was never set), at unit scale and
        // at the parent's world rotation. transform.parent must exist for this.
        transform.localPosition = initPos;
        transform.localScale = new Vector3(1, 1, 1);
        transform.rotation = transform.parent.rotation;
        GetComponent<Animation>().Stop();
        PaiRender.transform.localRotation = Quaternion.Euler(0, -180, 90);
        PaiRender.transform.localPosition = Vector3.zero;


        // The shadows are restored to their starting poses. The -90 x rotation is the face-up pose
        // that SetShadowInFace also uses.
        if (MJ_NormalShadow)
        {
            MJ_NormalShadow.transform.localPosition = Vector3.zero;
            MJ_NormalShadow.transform.localRotation = Quaternion.Euler(-90, 0, 0);
            MJ_NormalShadow.transform.localScale = Vector3.one;
        }


        if (MJ_HandPaiShadow)
        {
            MJ_HandPaiShadow.transform.localPosition = new Vector3(0, 0, 0.0095f);
            MJ_HandPaiShadow.transform.localRotation = Quaternion.Euler(0, -180, 0);
            MJ_HandPaiShadow.transform.localScale = new Vector3(1, 0.53f, 1);
        }
      
        ShowHandPaiShadow = false;
        ShowNormalShadow = false;

        // ReTexture runs and paiVal is then cleared on the field, bypassing the setter, so the
        // tile keeps the texture ReTexture loaded rather than one for value 0.
        ReTexture();
        PlayShaoguang = false;
        EventsEnable = false;

        paiVal = 0;
        isCanting = false;
        Huase = PaiHuase.None;
        isLaizi = false;
        IsPizi = false;
        IsShowPiziFlag = false;
        ShowLaizEffect = false;
        // Visible = false comes last; it also clears the selection, Shaoguang and the laizi state
        // and deactivates the object.
        Visible = false;

        pgPlayerIndex = -1;
        pgPlayerDachu = -1;
    }
    //改变牌的材质的颜色
    public void ChangeColor(Color32 col)
    {
        PaiRender.material.color = col;
    }

    //牌自由下落
    public void SetAlpha()
    {
        // Sets the shader float _QSAD to 1; ResetAlpha sets it back to 0.
        PaiRender.material.SetFloat("_QSAD", 1.0f);
    }

    public void ResetAlpha()
    {
        PaiRender.material.SetFloat("_QSAD", 0);
    }

    //牌翻转了，影子翻转 （手牌不影响）
    public void SetShadowInBack()
    {
        if (MJ_NormalShadow)
        {
            // Turns the normal shadow to x = 90; SetShadowInFace returns it to -90.
            MJ_NormalShadow.transform.localRotation = Quaternion.Euler(90, 0, 0);
        }
    }

    public void SetShadowInFace()
    {
        if (MJ_NormalShadow)
        {
            MJ_NormalShadow.transform.localRotation = Quaternion.Euler(-90, 0, 0);
        }
    }
    //放下牌，重置牌的材质的颜色
    public void ReColor()
    {
        PaiRender.material.color = new Color32(0x80, 0x80, 0x80, 0xff);
    }
    //牌朝上
    public void ReTexture()
    {
        PaiRender.material.mainTexture = ResHelper.GetMJRes(false, (byte)ENM_MajiangBgImg.JIA);       
    }
    
    public void AddAni(string name)
    {
        // A clip is fetched from MJAniRes only when the Animation has none under this name, so
        // repeated calls with the same name do nothing.
        if (GetComponent<Animation>()[name]==null)
        {
            GetComponent<Animation>().AddClip(MJAniRes.Self.GetAni(name),name);
        }
    }

    public void G_OnMouseDown()
    {
        // The two gates are independent. With both flags set, one click raises paiClick and
        // uipaiClick.
        if (EventsEnable)
        {
            if (paiClick != null)
            {
                paiClick(this);
            }
        }
        if (uiEventsEnable)
        {
            if (uipaiClick != null)
            {
                uipaiClick(this);
            }
        }
    }


    public void G_OnMouseEnter()
    {
        if (EventsEnable)
        {
            if (paiMouseIn != null)
            {
                paiMouseIn(this);
            }
        }

        if (uiEventsEnable)
        {
            if (uipaiMouseIn != null)
            {
                uipaiMouseIn(this);
            }
        }
    }

    public void G_OnMouseExit()
    {
        if (EventsEnable)
        {
            if (paiMouseOut != null)
            {
                paiMouseOut(this);
            }
        }

        if (uiEventsEnable)
        {
            if (uipaiMouseOut != null)
            {
                uipaiMouseOut(this);
            }
        }
    }
	
    public void MoveTo(Vector3 pos, float time)
    {
        // With no duration, or while the object is inactive and a coroutine cannot start, the tile
        // jumps straight to pos.
        if (time > 0 && this.gameObject.active)
        {
            StartCoroutine(move(pos, time));
        }
        else
            transform.localPosition = pos;
    }
    IEnumerator move(Vector3 endPos, float time)
    {
        float val = 0;
        float smoothval = 0;
        float bTime = Time.time;
        
        Vector3 begPos = transform.localPosition;
        // Each frame sets val to the elapsed time and lerps from the captured start by val / time.
        // Vector3.Lerp clamps its factor to 1, so the last pass lands exactly on endPos: with time
        // 0.3 and a last frame at 0.32 s, the factor 1.07 is clamped to 1.
        while (val < time)
        {
            val = Time.time - bTime;
            smoothval = val / time;
            transform.localPosition = Vector3.Lerp(begPos, endPos, smoothval);
            // Yielding a plain value such as 2 resumes the loop on the next frame.
            yield return 2;
        }
    }

    public void MoveTo(Vector3 pos, Vector3 scale, float time)
    {
        if (time > 0 && this.gameObject.active)
        {
            StartCoroutine(moveScale(pos,scale, time));
        }
        else
        {
            transform.localPosition = pos;
            transform.localScale = scale;
        }
    }
    IEnumerator moveScale(Vector3 endPos,Vector3 endScale, float time)
    {
        float val = 0;
        float smoothval = 0;
        float bTime = Time.time;

        Vector3 begPos = transform.localPosition;
        Vector3 begScale = transform.localScale;

        while (val < time)
        {
            val = Time.time - bTime;
            smoothval = val / time;
            // Unlike move, each step lerps from the current position and scale rather than from
            // the start, so every frame covers part of the remaining distance. Once val reaches
            // time, the factor clamps to 1 and both values land on their targets.
            transform.localPosition = Vector3.Lerp(transform.localPosition, endPos, smoothval);
            transform.localScale = Vector3.Lerp(transform.localScale, endScale, smoothval);
            yield return 2;
        }
    }

    public void MoveTo(Transform fromTrans, Transform toTrans, float time)
    {
        if (time > 0 && this.gameObject.active)
        {
            StartCoroutine(moveTrans(fromTrans, toTrans, time));
        }
        else
        {
            transform.position = toTrans.position;
            transform.rotation = toTrans.rotation;
            transform.localScale = toTrans.localScale;
        }
    }
    IEnumerator moveTrans(Transform fromTrans, Transform toTrans, float time)
    {
        float val = 0;
        float smoothval = 0;
        float bTime = Time.time;
        
        // Both transforms are sampled once, so moving either one during the animation does not
        // change the path. Position and rotation are in world space; scale is local.
        Vector3 fpos = fromTrans.position;
        Vector3 tpos = toTrans.position;

        Vector3 fscale = fromTrans.localScale;
        Vector3 tscale = toTrans.localScale;

        Quaternion fqua = fromTrans.rotation;
        Quaternion tquat = toTrans.rotation;

        while (val < time)
        {
            val = Time.time - bTime;
            smoothval = val / time;
            transform.position = Vector3.Lerp(fpos, tpos, smoothval);
            transform.rotation = Quaternion.Slerp(fqua, tquat, smoothval);
            transform.localScale = Vector3.Lerp(fscale, tscale, smoothval);
            yield return 2;
        }
    }


    //欺骗 的麻将牌飞过来的动画
    public void PlayQiPaiAni(Majiang target,float time = 0.3f)
    {
        // Visible = true activates the object first, so the activeSelf check below fails only when
        // time is 0 or less. In that case the tile stays shown at the target's pose.
        Visible = true;
        transform.position = target.transform.position;
        transform.rotation = target.transform.rotation;
        
        if (time > 0 && this.gameObject.activeSelf)
        {
            StartCoroutine(qiPaiMjAni( time));
        }
    }

    IEnumerator qiPaiMjAni(float time)
    {
        float val = 0;
        float smoothval = 0;
        float bTime = Time.time;
        Color32 oldcolor = PaiRender.material.color;



        Vector3 begPos = transform.localPosition;
        // The tile rises 0.04 along local y from where PlayQiPaiAni placed it, then hides itself
        // once time has elapsed.
        Vector3 endPos = new Vector3(begPos.x, begPos.y + 0.04f, begPos.z);


        while (val < time)
        {
            val = Time.time - bTime;
            smoothval = val / time;
            transform.localPosition = Vector3.Lerp(begPos, endPos, smoothval);


            yield return 2;
        }
     
        Visible = false;
    }

}
