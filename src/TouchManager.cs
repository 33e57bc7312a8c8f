/*
 * Turns raw touch input into hand-tile hover, selection, discard and drag-shadow behaviour, and
 * tracks MJ-tagged table tiles under the finger. Each frame Update runs ShowInGameTouchView, which
 * goes through three stages in order. Touch begin records the first UI object under the finger and
 * arms drag checking or a table raycast. The drag stage moves hover and the shadow tile. Touch end
 * decides whether a hand tile receives G_OnMouseDown. The stages share the private flags and tile
 * references below, so Init, TuoGuanReset and MultipleTouchReset clear them together.
 */
using UnityEngine;

public class TouchManager : MonoBehaviour
{
    /// <summary>
    /// Single instance exposed through Self; Awake keeps the first one and does not replace it with
    /// a later instance.
    /// </summary>
    private static TouchManager self = null;
    public Camera handsCamera;               //手牌摄像机
    /// <summary>
    /// Hidden except while a hand tile is dragged above the y threshold; it then takes the dragged
    /// tile's PaiVal and follows the finger in handsCamera's world space.
    /// </summary>
    public Majiang shadowMajiang;            //阴影麻将预制，因为点击时放大淡化了一行字所以先创建一个阴影作为形式
    /// <summary>
    /// Written only by OnFingerDrag when the shadow appears, and cleared by Init and
    /// MultipleTouchReset.
    /// </summary>
    private Majiang shadowMouseDownMJ;       //用来判断是否和鼠标按下选中的是同一个牌
    /// <summary>
    /// Set from the main-camera raycast when the finger starts or moves over an object tagged MJ,
    /// and cleared on release while table tracking is active.
    /// </summary>
    private Majiang lastDeskSelectedMJ;      //最近点击的一张牌---
    /// <summary>
    /// True from a touch that began on an MJ-tagged object until release; while true, each frame
    /// raycasts again and updates lastDeskSelectedMJ.
    /// </summary>
    private bool beginCheckMove;             //开始检测麻将
    /// <summary>
    /// In drag mode, the tile picked by a first release or by showing the shadow; the next release
    /// on the same tile, or a release off the hand with the shadow shown, sends it G_OnMouseDown.
    /// </summary>
    private Majiang lastSelectedHandMJ = null; //最近接触离开的牌

    /// <summary>
    /// Armed at touch begin only when GameRun.Self.IsTuoGuan is false, no replay runs, Desk.Me.IsOb
    /// is false and the deal animation has ended; it gates both the drag stage and the release
    /// handling.
    /// </summary>
    private bool beginCheckTouchDrag;
    private bool IsGetFirstFrameHoverObj;       //判断是否获取到了第一帧的时候触碰到的对象
    /// <summary>
    /// Compared each drag frame with the currently hovered UI object; the first difference marks
    /// the touch as moved.
    /// </summary>
    private GameObject firstFrameHoverObj;      //第一帧的时候触碰到的对象
    /// <summary>
    /// The hand tile under the finger during a press, entered with G_OnMouseEnter and released with
    /// G_OnMouseExit when the finger leaves it.
    /// </summary>
    private Majiang lastPressDownMJ = null;    //最近在拖动时候选中的牌---
    /// <summary>
    /// Once true it stays true until release or a reset; before that, leaving a tile releases it at
    /// once, afterwards in drag mode the tile stays in lastPressDownMJ so the shadow can carry it.
    /// </summary>
    private bool beforeUpHasMove = false;       //是否已经发生了拖动

    public static TouchManager Self
    {
        get { return self; }
    }

    void Awake()
    {
        // Only the first instance is kept, so a second copy leaves Self pointing at the first.
        if (null == self)
        {
            self = this;
        }
    }

    void Start()
    {
        // Sets the shadow up as a 2D tile with isLaizi and isCanting cleared, hidden until a drag
        // shows it.
        shadowMajiang.isLaizi = false;
        shadowMajiang.To2D = true;
        shadowMajiang.Visible = false;
        shadowMajiang.isCanting = false;

        // Tile back colour comes from the saved preference, with index 0 when none is stored.
        SetShadowMajiangColor(PlayerPrefs.GetInt("gahhmajiang_Pai", 0));
    }

    /// <summary>
    /// Returns every touch flag and tracked tile to idle, clears ISelected and isCanting on each
    /// hand tile, then re-sorts the hand through SortHandsPai(0, false, 0).
    /// </summary>
    public void Init()
    {
        shadowMajiang.Visible = false;
        shadowMouseDownMJ = null;

        beginCheckTouchDrag = false;
        IsGetFirstFrameHoverObj = false;
        firstFrameHoverObj = null;
        lastSelectedHandMJ = null;
        lastPressDownMJ = null;
        beforeUpHasMove = false;

        beginCheckMove = false;
        lastDeskSelectedMJ = null;
        for (int i = 0; i < GameRun.Self.playerHandsPai.MyPaiArr.Count; i++)
        {
            Majiang mj = GameRun.Self.playerHandsPai.MyPaiArr[i];
            mj.ISelected = false;
            mj.isCanting = false;
        }
        GameRun.Self.playerHandsPai.SortHandsPai(0, false, 0);
    }

    public void SetShadowMajiangColor(int index)
    {
        shadowMajiang.BackColorIndex = index; 
    }
    /// <summary>
    /// Releases whichever tiles are hovered or picked, restores hand positions and clears drag
    /// state; table-tile tracking (beginCheckMove, lastDeskSelectedMJ) is left as it is.
    /// </summary>
    public void TuoGuanReset() {
        if (lastSelectedHandMJ !=null) 
        {
            lastSelectedHandMJ.G_OnMouseExit();
            ExitResetHandPaiPos(lastSelectedHandMJ);
            lastSelectedHandMJ = null;
        }
        if (lastPressDownMJ != null) {
            lastPressDownMJ.G_OnMouseExit();
            ExitResetHandPaiPos(lastPressDownMJ);
            lastPressDownMJ = null;
        }

        shadowMajiang.Visible = false;
        beginCheckTouchDrag = false;
        beforeUpHasMove = false;

        IsGetFirstFrameHoverObj = false;
        firstFrameHoverObj = null;

    }
    
    /// <summary>
    /// With more than one finger down and a table tile, the shadow or a picked hand tile active,
    /// clears all touch state and returns true; with one finger, or nothing active, it changes
    /// nothing and returns false.
    /// </summary>
    private bool MultipleTouchReset()
    {
        bool hasReset = false;
        if (Input.touchCount > 1)
        {
            if (lastDeskSelectedMJ != null || shadowMajiang.Visible || lastSelectedHandMJ!=null)
            {
                hasReset = true;
                beginCheckMove = false;
                lastDeskSelectedMJ = null;

                beginCheckTouchDrag = false;
                shadowMajiang.Visible = false;
                shadowMouseDownMJ = null;
                beforeUpHasMove = false;

                IsGetFirstFrameHoverObj = false;
                firstFrameHoverObj = null;

                // Only G_OnMouseExit here; hand positions are restored in the next block through
                // ResetPaiPos when a picked tile exists.
                if (lastPressDownMJ != null)
                {
                    lastPressDownMJ.G_OnMouseExit();
                    lastPressDownMJ = null;
                }

                if (lastSelectedHandMJ != null)
                {
                    lastSelectedHandMJ.ISelected = false;

                    // 重置位置
                    ExitResetHandPaiPos(lastSelectedHandMJ);

                    lastSelectedHandMJ = null;
                }
            }
        }

        return hasReset;
    }

    /// <summary>
    /// Ignores its argument and restores the whole hand through ResetPaiPos(0), so every earlier
    /// EnterResetHandPaiPos shift is undone at once.
    /// </summary>
    void ExitResetHandPaiPos(Majiang mj) {
        GameRun.Self.playerHandsPai.ResetPaiPos(0);
    }

    /// <summary>
    /// Opens a gap at a hovered tile: the tile moves 0.003 right in local x, then each visible hand
    /// tile to its right moves 0.006. Example: a tile at x 0.100 goes to 0.103, a neighbour at
    /// 0.120 goes to 0.126, and one at 0.080 stays. The tile itself is not moved again because its
    /// x is not less than its own.
    /// </summary>
    void EnterResetHandPaiPos(Majiang mj) {
        if (mj != null) {
            Vector3 localPos = mj.transform.localPosition;
            mj.transform.localPosition = new Vector3(localPos.x + 0.003f, localPos.y , localPos.z);

            for (int j = 0; j < GameRun.Self.playerHandsPai.MyPaiArr.Count; j++)
            {
                Majiang temp = GameRun.Self.playerHandsPai.MyPaiArr[j];
                if (temp.Visible )
                {
                    Vector3 selPos = mj.transform.localPosition;
                    Vector3 tempPos = temp.transform.localPosition;

                    if (selPos.x < tempPos.x)
                        temp.transform.localPosition = new Vector3(tempPos.x + 0.006f, temp.transform.localPosition.y, temp.transform.localPosition.z);
                }
            }
        }
    }
    
    
    /// <summary>
    /// Touch handling runs only while the game view is current and no replay is playing; during a
    /// replay this does nothing.
    /// </summary>
    void Update()
    {
        if (MessageLogic.CurrView != CurrGameView.Game) return;

        if (!ReplayCtrl.Self.IsReplay)
        {
            ShowInGameTouchView();
        }
    }

    /// <summary>
    /// Stage order matters: the begin stage arms the flags the drag stage reads in the same frame,
    /// and the end stage reads what drag left in lastPressDownMJ and lastSelectedHandMJ before
    /// clearing it.
    /// </summary>
    void ShowInGameTouchView()
    {
        if (IsTouchBegin())
        {
            // Drops stale state when a second finger lands, before this touch is processed.
            MultipleTouchReset();

            GameObject hoverObject = UICamera.hoveredObject;

            //本次对象选中和检测对象逻辑较拙劣但不影响运行效率
            if (!GameRun.Self.IsTuoGuan && !ReplayCtrl.Self.IsReplay && !Desk.Me.IsOb && GameRun.Self.FaHandPaiAniEnd)
            {
                //剔除第一帧的时候碰到按钮的情况，如果碰到直接返回
                if (!IsGetFirstFrameHoverObj)
                {
                    // Recorded once per press; later begins keep the first value until release or
                    // a reset clears the flag.
                    IsGetFirstFrameHoverObj = true;
                    firstFrameHoverObj = hoverObject;
                }
                beginCheckTouchDrag = true;
            }

            // A touch that starts over any UI object skips the table raycast; drag checking above
            // is already armed.
            if (hoverObject != null)
            {
                return;
            }

            // Main-camera raycast; only objects tagged MJ start table tracking.
            Ray rayTouch = Camera.main.ScreenPointToRay(GetCurrTouchPos());
            RaycastHit info;
            if (Physics.Raycast(rayTouch, out info))
            {
                GameObject rayObj = info.collider.gameObject;
                if (rayObj.tag == "MJ")
                {
                    lastDeskSelectedMJ = rayObj.GetComponent<Majiang>();
                    beginCheckMove = true;
                }
            }
        }

        if (beginCheckTouchDrag)
        {
            GameObject hoverObject = UICamera.hoveredObject;
            //判断是否发生了移动====处理需优化
            if (firstFrameHoverObj != hoverObject && !beforeUpHasMove)
            {
                beforeUpHasMove = true;
            }

            if (hoverObject != null)
            {
                // On a hand tile, the previous pressed tile is released only if it is still
                // selected and differs, then the new tile is entered if it is not already
                // selected.
                if (hoverObject.tag == "MyPai")
                {
                    Majiang hoverMJ = hoverObject.GetComponent<Majiang>();
                    if (lastPressDownMJ != null && lastPressDownMJ.ISelected && lastPressDownMJ != hoverMJ)
                    {
                        lastPressDownMJ.G_OnMouseExit();

                        // Positions are reset or shifted only for tiles whose EventsEnable is set.
                        if (lastPressDownMJ.EventsEnable)
                            ExitResetHandPaiPos(lastPressDownMJ);
                    }

                    if (!hoverMJ.ISelected)
                    {
                        hoverMJ.G_OnMouseEnter();

                        if (hoverMJ.EventsEnable)
                            EnterResetHandPaiPos(hoverMJ);

                        lastPressDownMJ = hoverMJ;
                    }
                }
                else
                {// 点击状态下从本次对象滑动到任何对象上还原上一个对象状态
                    if (lastPressDownMJ != null)
                    {
                        // In click mode, or before any movement, leaving the tile releases it; in
                        // drag mode after movement it stays in lastPressDownMJ so the shadow can
                        // still use it.
                        if (MessageLogic.isClickChuPai || !beforeUpHasMove)
                        { 
                            lastPressDownMJ.G_OnMouseExit();
                            ExitResetHandPaiPos(lastPressDownMJ);
                            lastPressDownMJ = null;
                        }
                    }
                }
            }
            else
            {
                if (lastPressDownMJ != null)
                {
                    if (MessageLogic.isClickChuPai || !beforeUpHasMove)
                    {
                        lastPressDownMJ.G_OnMouseExit();
                        ExitResetHandPaiPos(lastPressDownMJ);
                        lastPressDownMJ = null;
                    }
                }
            }

            // Shadow logic runs only in drag mode (isClickChuPai false) after movement. Example
            // with the 104 threshold: a finger at y 150 over a pressed enabled tile shows the
            // shadow, and sliding back to y 100 hides it and forgets the picked tile.
            if (!MessageLogic.isClickChuPai && beforeUpHasMove)
            {
                //转换为 现实坐标
                float mouseY = GetCurrTouchPos().y;
                if (shadowMajiang.Visible)
                {
             
                    // The Vector2 touch position becomes a Vector3 with z 0 for the conversion
                    // through handsCamera.
                    shadowMajiang.transform.position = handsCamera.ScreenToWorldPoint(GetCurrTouchPos());
                    if (mouseY <= 104f)
                    {
                        shadowMajiang.Visible = false;
                        lastSelectedHandMJ = null;
                    }
                }
                else
                {
                    //判断是否满足阴影牌显示的条件
                    if (mouseY > 104f && lastPressDownMJ != null && lastPressDownMJ.EventsEnable)
                    {
                        shadowMajiang.PaiVal = lastPressDownMJ.PaiVal;
                        // Picking the tile here makes a later release away from the hand treat it
                        // as the dragged tile.
                        lastSelectedHandMJ = lastPressDownMJ;

                        shadowMajiang.transform.position = handsCamera.ScreenToWorldPoint(GetCurrTouchPos());
                        shadowMajiang.Visible = true;
                    }
                }
            }
        }
     
        // Table tracking follows the finger each frame; moving off MJ-tagged objects or hitting
        // nothing clears lastDeskSelectedMJ, but tracking continues until release.
        if (beginCheckMove)
        {
            Ray rayTouch = Camera.main.ScreenPointToRay(GetCurrTouchPos());
            RaycastHit info;
            if (Physics.Raycast(rayTouch, out info))
            {
                GameObject rayObj = info.collider.gameObject;
                if (rayObj.tag == "MJ")
                {
                    lastDeskSelectedMJ = rayObj.GetComponent<Majiang>();
                }
                else 
                { 
                    lastDeskSelectedMJ = null; 
                }
            }
            else 
            { 
                lastDeskSelectedMJ = null; 
            }
        }

        if (IsTouchEnd())
        {
            if (beginCheckTouchDrag)
            {
                GameObject hoverObject = UICamera.hoveredObject;
                // On release over a hand tile, nothing is sent unless the hand reports CanChupai.
                if (hoverObject != null && hoverObject.tag == "MyPai")
                {
                    if (GameRun.Self.playerHandsPai.CanChupai)
                    {
                        // Click mode: one release on the hovered tile sends G_OnMouseDown at once.
                        if (MessageLogic.isClickChuPai)
                        {
                         
                            lastSelectedHandMJ = lastPressDownMJ;
                            if (lastSelectedHandMJ != null)
                            {
                                lastSelectedHandMJ.G_OnMouseDown();
                                lastSelectedHandMJ = null;
                            }
                        }
                        else
                        { 
                            // Drag mode without the shadow takes two taps: the first release
                            // remembers the tile, a release on another tile switches to that one,
                            // and a second release on the same tile sends G_OnMouseDown.
                            if (lastSelectedHandMJ != null)
                            {

                                if (lastSelectedHandMJ != lastPressDownMJ)
                                {
                                    lastSelectedHandMJ = lastPressDownMJ;
                                }
                                else
                                {//相同

                                    lastSelectedHandMJ.G_OnMouseDown();

                                    // If the tile is still selected after G_OnMouseDown, it is
                                    // released and the hand re-laid, so no tile stays raised.
                                    if (lastSelectedHandMJ.ISelected)
                                    {
                                        lastSelectedHandMJ.G_OnMouseExit();
                                        ExitResetHandPaiPos(lastSelectedHandMJ);
                                    }
                                    lastSelectedHandMJ = null;

                                }
                            }
                            else
                            {
                                lastSelectedHandMJ = lastPressDownMJ;
                            }
                        }
                    }

                }
                else
                {
                    // A release off the hand while the shadow is shown sends G_OnMouseDown to the
                    // dragged tile, if the hand can discard.
                    if (shadowMajiang.Visible)
                    {
                        if (GameRun.Self.playerHandsPai.CanChupai)
                        {
                            lastSelectedHandMJ.G_OnMouseDown();
                           
                        }
                    }

                    // After that, every tracked tile is released and the hand positions restored,
                    // whatever the outcome.
                    if (lastSelectedHandMJ != null)
                    {
                        lastSelectedHandMJ.G_OnMouseExit();
                        ExitResetHandPaiPos(lastSelectedHandMJ);
                        lastSelectedHandMJ = null;
                    }

                    if (lastPressDownMJ != null)
                    {
                        lastPressDownMJ.G_OnMouseExit();
                        ExitResetHandPaiPos(lastPressDownMJ);
                        lastPressDownMJ = null;
                    }
                }

                // Drag state is cleared on each release, so the next press starts from scratch.
                shadowMajiang.Visible = false;
                
                beginCheckTouchDrag = false;
                beforeUpHasMove = false;
                IsGetFirstFrameHoverObj = false;
                firstFrameHoverObj = null;
            }
            if (beginCheckMove)
            {
                if (lastDeskSelectedMJ != null)
                {
                    lastDeskSelectedMJ = null;
                }
                beginCheckMove = false;
            }
        }
    }


    /// <summary>
    /// Begin stage alone, matching the begin branch of ShowInGameTouchView apart from the two
    /// Debug.Log calls.
    /// </summary>
    void OnFingerDown()
    {
        if (IsTouchBegin())
        {
            MultipleTouchReset();

            GameObject hoverObject = UICamera.hoveredObject;

            Debug.Log("OnFingerDown:isGetFirst="+ IsGetFirstFrameHoverObj+",hoverObject="+ hoverObject);

            if (!GameRun.Self.IsTuoGuan && !ReplayCtrl.Self.IsReplay && !Desk.Me.IsOb && GameRun.Self.FaHandPaiAniEnd)
            {
                //剔除第一帧的时候碰到按钮的情况，如果碰到直接返回
                if (!IsGetFirstFrameHoverObj)
                {
                    IsGetFirstFrameHoverObj = true;
                    firstFrameHoverObj = hoverObject;
                }
                beginCheckTouchDrag = true;

            }

            Debug.Log("OnFingerDown->beginCheckTouchDrag:" + beginCheckTouchDrag + ",fingerCount="+Input.touchCount);

            if (hoverObject != null)
            {
                return;
            }

            Ray rayTouch = Camera.main.ScreenPointToRay(GetCurrTouchPos());
            RaycastHit info;
            if (Physics.Raycast(rayTouch, out info))
            {
                GameObject rayObj = info.collider.gameObject;
                if (rayObj.tag == "MJ")
                {
                    lastDeskSelectedMJ = rayObj.GetComponent<Majiang>();
                    beginCheckMove = true;
                }
                
            }
        }
    }

    /// <summary>
    /// Drag-stage variant: hover enter and exit are sent without moving hand tiles or checking
    /// selection. The shadow appears above y 90 for any pressed tile, with no click-mode or
    /// EventsEnable check, and the tile goes into shadowMouseDownMJ instead of lastSelectedHandMJ.
    /// Once shown here, the shadow only follows the finger and is not hidden when y drops.
    /// </summary>
    void OnFingerDrag()
    {
        if (beginCheckTouchDrag)
        {
            GameObject hoverObject = UICamera.hoveredObject;
            //判断是否发生了移动====处理需优化
            Debug.Log("OnFingerDrag:firstFrameHoverObj="+ firstFrameHoverObj+",currHoverObj="+hoverObject+",beforeUpMove="+ beforeUpHasMove);

            if (firstFrameHoverObj != hoverObject && !beforeUpHasMove)
            {
                beforeUpHasMove = true;
            }


            if (hoverObject != null)
            {
                if (hoverObject.tag == "MyPai")
                {
                    Majiang hoverMJ = hoverObject.GetComponent<Majiang>();

                    if (lastPressDownMJ != null && lastPressDownMJ != hoverMJ)
                    {
                        lastPressDownMJ.G_OnMouseExit();
                    }

                    hoverMJ.G_OnMouseEnter();

                    lastPressDownMJ = hoverMJ;
                   
                }
                else
                {// 点击状态下从本次对象滑动到任何对象上还原上一个对象状态
                    if (lastPressDownMJ != null)
                    {
                        lastPressDownMJ.G_OnMouseExit();
                    }
                }
            }
            else
            {
                if (lastPressDownMJ != null)
                {
                    lastPressDownMJ.G_OnMouseExit();
                }
            }

            //另：满足Y位置之后才能触发阴影显示和滑动
            if (beforeUpHasMove)
            {
           
                float mouseY = GetCurrTouchPos().y;

                if (shadowMajiang.Visible)
                {
                    //转为现实坐标
                    shadowMajiang.transform.position = handsCamera.ScreenToWorldPoint(GetCurrTouchPos());
                
                }
                else
                {
                    //判断是否满足阴影牌显示的条件
                    if (mouseY > 90f && lastPressDownMJ != null)
                    {
                        shadowMajiang.PaiVal = lastPressDownMJ.PaiVal;
                        shadowMouseDownMJ = lastPressDownMJ;

                        //转为现实坐标
                        shadowMajiang.transform.position = handsCamera.ScreenToWorldPoint(GetCurrTouchPos());

                        shadowMajiang.Visible = true;
                    }
                }
            }
        }

        if (beginCheckMove)
        {
            Ray rayTouch = Camera.main.ScreenPointToRay(GetCurrTouchPos());
            RaycastHit info;
            if (Physics.Raycast(rayTouch, out info))
            {
                GameObject rayObj = info.collider.gameObject;
                if (rayObj.tag == "MJ")
                {
                    lastDeskSelectedMJ = rayObj.GetComponent<Majiang>();
                }
                else { lastDeskSelectedMJ = null; }
            }
            else
            {
                lastDeskSelectedMJ = null;
            }
        }
    }


    /// <summary>
    /// Replay variant that tracks only MJ-tagged table tiles under the finger and ignores hand
    /// tiles; a touch starting on UI does nothing.
    /// </summary>
    void ShowInReplayTouchView()
    {
        if (IsTouchBegin())
        {
            GameObject hoverObject = UICamera.hoveredObject;
            UnityEngine.Debug.Log("hoverObject:" + hoverObject);
            if (hoverObject != null)
            {
                return;
            }

            Ray rayTouch = Camera.main.ScreenPointToRay(GetCurrTouchPos());
            RaycastHit info;
            if (Physics.Raycast(rayTouch, out info))
            {
                GameObject rayObj = info.collider.gameObject;
                UnityEngine.Debug.Log("rayObj:" + rayObj.name);
                if (rayObj.tag == "MJ")
                {
                    lastDeskSelectedMJ = rayObj.GetComponent<Majiang>();
                    beginCheckMove = true;
                }

            }
        }

        if (beginCheckMove)
        {
            Ray rayTouch = Camera.main.ScreenPointToRay(GetCurrTouchPos());
            RaycastHit info;
            if (Physics.Raycast(rayTouch, out info))
            {
                GameObject rayObj = info.collider.gameObject;
                if (rayObj.tag == "MJ")
                {
                    lastDeskSelectedMJ = rayObj.GetComponent<Majiang>();
                }
                else { lastDeskSelectedMJ = null; }
            }
            else
            {
                lastDeskSelectedMJ = null;
            }
        }

        if (IsTouchEnd())
        {
            if (beginCheckMove)
            {
                if (lastDeskSelectedMJ != null)
                {
                    lastDeskSelectedMJ = null;
                }
                beginCheckMove = false;
            }
        }

    }

    /// <summary>
    /// Prefers the first touch in Moved phase, otherwise the last touch in the list, and returns
    /// (0,0) with no touches. Example: touch 0 stationary and touch 1 moved gives touch 1's
    /// position.
    /// </summary>
    Vector2 GetCurrTouchPos()
    {
        int cnt = Input.touchCount;
        if (cnt > 0)
        {
            for (int i = 0; i < cnt; i++)
            {
                Touch t = Input.GetTouch(i);
                if (t.phase == TouchPhase.Moved)
                {
                    return t.position;
                }
            }

            return Input.GetTouch(cnt - 1).position;
        }

        return Vector2.zero;
    }
    /// <summary>
    /// True when any current touch is in Began phase this frame.
    /// </summary>
    bool IsTouchBegin()
    {
        bool started = false;
        int cnt = Input.touchCount;
        for (int i = 0; i < cnt; i++)
        {
            Touch t = Input.GetTouch(i);
            if (t.phase == TouchPhase.Began)
            {
                started = true;
                break;
            }
        }

        return started;
    }
    /// <summary>
    /// True when any current touch is in Ended phase; cancelled touches do not count.
    /// </summary>
    bool IsTouchEnd()
    {
        bool ended = false;
        int cnt = Input.touchCount;
        for (int i = 0; i < cnt; i++)
        {
            Touch t = Input.GetTouch(i);
            if (t.phase == TouchPhase.Ended)
            {
                ended = true;
                break;
            }
        }

        return ended;
    }
}
