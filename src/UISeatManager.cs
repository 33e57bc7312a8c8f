/*
 * Drives four seat buttons, their highlight children and an invite button, and turns a camera root
 * so the local seat faces front. Awake finds these by child name, wires click handlers and
 * subscribes to Desk.event_Desk, which OnDestroy removes. Desk event 2 hides everything and event
 * 3 refreshes seats; clicking a seat sends its list index through MessageLogic.SendOffline_2_107.
 * UpdateFreeView starts a coroutine that steps the camera yaw until it is within 10 degrees of a
 * target, then snaps it there; ResetSeatRotation stops it and restores zero rotation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class UISeatManager : MonoBehaviour
{
        /// <summary>
        /// List position is the seat index: OnClick sends it, and UpdateSeat pairs it with
        /// Desk.Players[i] and SeatsLight[i].
        /// </summary>
        private List<GameObject> Seats = new List<GameObject>();
        private GameObject[] SeatsLight = new GameObject[4];
        public byte nowplayerId = 0;
        private byte nextplayerId = 0;
        public static UISeatManager Self { get; private set; }
        /// <summary>
        /// Multiplied by 0.03 per coroutine step, this moves mY 5.4 degrees each frame regardless
        /// of frame time.
        /// </summary>
        private float SpeedY = 180.0f;
        float YDirection = 1.0f;
        private GameObject m_MainCameraRoot;

        bool NeedChange = false;
        /// <summary>
        /// Accumulated target yaw in degrees; reset to 0 at each UpdateFreeView.
        /// </summary>
        float mY;
        /// <summary>
        /// Used as Time.deltaTime * Damping in the Lerp; at 60 fps that closes about half the
        /// remaining gap per frame.
        /// </summary>
        public float Damping = 30;
        public Quaternion mRotation;
        Quaternion DirRotation;
        /// <summary>
        /// Yaw offsets per seat: seat 1 is -90, seat 2 is 180 and seat 3 is 90 degrees.
        /// </summary>
        private Quaternion RotationPlayer0 = Quaternion.Euler(0, 0, 0);
        private Quaternion RotationPlayer1 = Quaternion.Euler(0, -90, 0);
        private Quaternion RotationPlayer2 = Quaternion.Euler(0, 180, 0);
        private Quaternion RotationPlayer3 = Quaternion.Euler(0, 90, 0);

        GameObject btnWeiXin;
        GameObject btnWeiXinRoot;

        void Awake()
        {
                Self = this;
                // GameObject.Find returns null when the path is absent, so Awake throws if this
                // object is not in the scene.
                m_MainCameraRoot = GameObject.Find("Cam/handcameraRoot").gameObject;
                for (int i = 0; i < 4; i++)
                {
                        // Children must be named seat0 to seat3, each with a child named light.
                        GameObject tmpSeat = transform.FindChild("seat" + i).gameObject;
                        SeatsLight[i] = tmpSeat.transform.FindChild("light").gameObject;
                        SeatsLight[i].SetActive(false);
                        UIEventListener.Get(tmpSeat).onClick = OnClick;
                        Seats.Add(tmpSeat);
                }
                btnWeiXinRoot = transform.FindChild("root").gameObject;
                btnWeiXin = transform.FindChild("root/BtnWeiXin").gameObject;
                UIEventListener.Get(btnWeiXin).onClick = btnWeiXinOnClick;
                // Paired with the removal in OnDestroy so events stop reaching a destroyed
                // manager.
                Desk.event_Desk += OnDeskChange;
                ShowBtnWeiXin(false);
                HideSeat();
        }

        void OnDestroy()
        {
                Desk.event_Desk -= OnDeskChange;
        }

        /// <summary>
        /// Clearing NeedChange does not stop a running coroutine; at its next step the loop exits
        /// and the camera snaps to DirRotation.
        /// </summary>
        public void Init()
        {
                NeedChange = false;
                ShowBtnWeiXin(false);
                HideSeat();
        }

        void btnWeiXinOnClick(GameObject go)
        {
                SoundHelper.Self.PlayButtonVolume();
                string cont = "房号:{0}({1}局) {2}支付，底分:{3}，三缺一，就等你了！";
                // Fills in the table key, total rounds, who pays (the room owner when PayType is
                // 1, otherwise all four players) and the base rate.
                string wxContxt = string.Format(cont, Desk.TableKey, GameRun.Self.TotalJuShu, (Desk.PayType == 1 ? "房主" : "4人"), Desk.BaseRate);
                GameBridge.Instance.InviteWeChatFriends(wxContxt, Room.currRoomInfo.MJPlayType, Desk.TableKey);
        }

        void OnDeskChange(int type, string errDesc)
        {
                Debug.Log("OnDeskChange type  :  " + type);
                // Other event types are ignored.
                switch (type)
                {
                        case 2:
                                ShowBtnWeiXin(false);
                                HideSeat();
                                break;
                        case 3:
                                UpdateSeat();
                                break;
                }
        }

        void OnClick(GameObject go)
        {
                SoundHelper.Self.PlayButtonVolume();
                // 255 marks a sender that is not one of the seats, so that click sends nothing.
                byte tmpId = 255;
                for (byte i = 0; i < Seats.Count; i++)
                {
                        if (Seats[i] == go)
                        {
                                tmpId = i;
                                break;
                        }
                }
                if (tmpId == 255)
                {
                        return;
                }
                MessageLogic.SendOffline_2_107(tmpId);
        }

        /// <summary>
        /// Seat 0 needs no turn, so it returns after hiding seats.
        /// </summary>
        public void UpdateFreeView(byte mySiteId)
        {
                HideSeat();
                if (mySiteId == 0)
                {
                        return;
                }
                nowplayerId = 0;
                nextplayerId = 0;
                mY = 0;
                UIUserInfo.Self.ResetUserInfoUI();
                switch (mySiteId)
                {
                        case 1:
                                nextplayerId = 1;
                                YDirection = -1.0f;
                                // The target is the seat offset applied to the camera's current
                                // rotation, so it is relative to where the camera points now.
                                DirRotation = RotationPlayer1 * m_MainCameraRoot.transform.rotation;
                                break;
                        case 2:
                                nextplayerId = 2;
                                YDirection = 1.0f;
                                DirRotation = RotationPlayer2 * m_MainCameraRoot.transform.rotation;
                                break;
                        case 3:
                                nextplayerId = 3;
                                YDirection = 1.0f;
                                DirRotation = RotationPlayer3 * m_MainCameraRoot.transform.rotation;
                                break;
                }
                NeedChange = true;
                // Kept in UpdateViewIE; ResetSeatRotation stops it through StopAllCoroutines.
                UpdateViewIE = UpdateView();
                StartCoroutine(UpdateViewIE);
        }

        IEnumerator UpdateViewIE;
        IEnumerator UpdateView()
        {
                while (NeedChange)
                {
                        Vector3 angle = DirRotation.eulerAngles;
                        // eulerAngles yields values from 0 to 360 and the difference is not
                        // wrapped, so 355 against 5 counts as 350.
                        if (Mathf.Abs(angle.y - m_MainCameraRoot.transform.localRotation.eulerAngles.y) > 10)
                        {
                                mY = mY + YDirection * SpeedY * 0.03f;
                                mRotation = Quaternion.Euler(0, mY, 0);
                                m_MainCameraRoot.transform.rotation = Quaternion.Lerp(m_MainCameraRoot.transform.rotation, mRotation, Time.deltaTime * Damping);
                                // Any non-instruction value resumes the coroutine on the next
                                // frame.
                                yield return 1;
                        }
                        else
                        {
                                break;
                        }
                }
                // Snapping removes the last error of up to 10 degrees and syncs mY with the final
                // yaw.
                NeedChange = false;
                mY = DirRotation.eulerAngles.y;
                m_MainCameraRoot.transform.rotation = DirRotation;
        }

        public void ResetSeatRotation()
        {
                NeedChange = false;
                // Stops every coroutine on this component, not only the camera turn.
                StopAllCoroutines();
                m_MainCameraRoot.transform.rotation = RotationPlayer0;
        }

        public void UpdateSeat()
        {
                // 判断是不是观看
                if (!Desk.Me.IsOb)
                {
                        if (Desk.Me.Siteid < 4 && btnWeiXinRoot.activeSelf == false)
                        {
                                ShowBtnWeiXin(true);
                        }
                        return;
                }
                // 观战需要被占位的empty的座位了  当场上玩家少于2人的时候不扣除。
                int count = 0;
                // Counts enabled entries among the first four in Desk.Players.
                for (int i = 0; i < 4; i++)//scene上对的是4个position
                {
                        if (Desk.Players[i].Enable)
                        {
                                count++;
                        }
                }
                if (count >= 2)
                {
                        for (int i = 0; i < Seats.Count; i++)
                        {
                                // A seat button shows only where its player entry is not enabled,
                                // and highlights show only when at least two entries are enabled.
                                Seats[i].SetActive(!Desk.Players[i].Enable);
                                SeatsLight[i].SetActive(Desk.Players[i].Enable == false);
                        }
                }
                else
                {
                        for (int i = 0; i < Seats.Count; i++)
                        {
                                Seats[i].SetActive(!Desk.Players[i].Enable);
                                SeatsLight[i].SetActive(false);
                        }
                }
                // Spectators also get the invite button, subject to the match check in
                // ShowBtnWeiXin.
                if (btnWeiXinRoot.activeSelf == false)
                {
                        ShowBtnWeiXin(true);
                }
        }

        public void ShowBtnWeiXin(bool show)
        {
                // In a match, requests to show are ignored but hiding still applies.
                if (Room.currRoomInfo.IsInMatch == 1)
                {//比赛场中
                        if (show == true)
                        {
                                return;
                        }
                }
                btnWeiXinRoot.SetActive(show);
        }

        /// <summary>
        /// Turns off every seat and every highlight.
        /// </summary>
        public void HideSeat()
        {
                for (int i = 0; i < Seats.Count; i++)
                {
                        Seats[i].SetActive(false);
                        SeatsLight[i].SetActive(false);
                }
        }
}
