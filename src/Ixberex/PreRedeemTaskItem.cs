/*
 * Shows one task row and handles its button. UpdateItem with arguments binds a remote task
 * definition to the player's progress record. RefreshItemInfo then derives one of four states and
 * sets the button image and label, or starts a per-second countdown during cooldown. A click
 * checks the state again and then starts the task, grants draw chances or shows a message.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex {
    public class PreRedeemTaskItem : MonoBehaviour {
        private enum TaskState {
            UnComplete,
            CountDown,
            Reward,
            End,
        }

        [SerializeField] private Button m_BtnOk = null;
        [SerializeField] private Text m_TxtBtn = null;
        [SerializeField] private Text m_TxtBtnCD = null;
        [SerializeField] private Text m_TxtDesc = null;
        [SerializeField] private GameObject m_ObjBar = null;
        private Image m_ImgBtnBg = null;  // 按钮上底图片

        private PreRedeemRcTask m_PreRedeemRcTask;
        private SydaTia.Game.RedeemTaskItemData m_RedeemTaskItemData;
        private SydaTia.Game.PreRedeemPanel m_Panel = null;
        /// <summary>
        /// Id of the running countdown timer, or -1 when none is running; CancelCD relies on this
        /// value.
        /// </summary>
        private int m_CDTimer = -1;

        public PreRedeemRcTask RcTask { get { return m_PreRedeemRcTask; } }

        public void UpdateItem(SydaTia.Game.PreRedeemPanel panel, PreRedeemRcTask data, int index) {
            m_Panel = panel;

            m_PreRedeemRcTask = data;
            // Progress is looked up by both the task id key and the task type.
            m_RedeemTaskItemData = SydaTia.Game.PreRedeemDataMgr.GetPreRedeemTaskData().GetRedeemTaskItemData(m_PreRedeemRcTask.m_IdKey, m_PreRedeemRcTask.m_IdTaskType);

            m_ImgBtnBg = m_BtnOk.GetComponent<Image>();


            // This overload adds the listener on every call, while the parameterless UpdateItem
            // only refreshes.
            m_BtnOk.onClick.AddListener(OnClickBtnOk);

            m_ObjBar.SetActive(index != 0);

            m_TxtDesc.text = string.Format(m_PreRedeemRcTask.m_Desc, m_PreRedeemRcTask.m_TimesTarget, m_PreRedeemRcTask.m_RewardSum, m_PreRedeemRcTask.m_TimesCanReceive);

            RefreshItemInfo();
        }

        public void UpdateItem() {
            RefreshItemInfo();
        }

        void RefreshItemInfo() {
            // 更新CD
            CancelCD();
            // CancelCD runs first so a refresh never leaves two countdowns running; the state is
            // then read fresh from the progress record.
            TaskState curTaskState = GetTaskState();

            string imgPath = "";
            switch (curTaskState) {
                case TaskState.UnComplete: {
                        imgPath = m_Panel.RCPicture.task_item_un_complete;
                        m_TxtBtn.text = m_RedeemTaskItemData.GetConf().btnName1;
                        break;
                    }
                case TaskState.Reward: {
                        imgPath = m_Panel.RCPicture.task_item_reward;
                        m_TxtBtn.text = m_RedeemTaskItemData.GetConf().btnName2;
                        break;
                    }
                case TaskState.CountDown: {
                        // For an offset of 5 seconds the text starts at 5 and counts down each
                        // tick. At 0, SetCDShow refreshes the row. With an offset of 0 or less,
                        // the first call already refreshes and no timer is posted.
                        int curOffset = m_RedeemTaskItemData.GetCDOffset();
                        SetCDShow(curOffset);
                        // Each tick shows curOffset minus the tick count.
                        if (curOffset > 0)
                            m_CDTimer = Timer.S.Post2Really(tick => {
                                SetCDShow(curOffset - tick);
                            }, 1, curOffset);
                        imgPath = m_Panel.RCPicture.task_item_countdown;
                        break;
                    }
                case TaskState.End: {
                        imgPath = m_Panel.RCPicture.task_item_end;
                        m_TxtBtn.text = m_RedeemTaskItemData.GetConf().btnName3;
                        break;
                    }
            }
            // In countdown the label is hidden and the countdown text is shown instead, which is
            // why m_TxtBtn is not set for that state.
            m_Panel.SetImage(m_ImgBtnBg, imgPath, true);
            m_TxtBtn.gameObject.SetActive(curTaskState != TaskState.CountDown);
            m_TxtBtnCD.gameObject.SetActive(curTaskState == TaskState.CountDown);
        }

        // A destroyed row, as on a TaskCreat rebuild, stops its countdown.
        void OnDestroy() {
            CancelCD();
        }

        void CancelCD() {
            if (m_CDTimer != -1) {
                Timer.S.Cancel(m_CDTimer);
                m_CDTimer = -1;
            }
        }

        void SetCDShow(int value) {
            m_TxtBtnCD.text = SydaTia.Game.HttpTime.S.FormatTime(value);
            // Reaching zero calls RefreshItemInfo, which cancels this timer and picks the state
            // again.
            if (value <= 0) {
                RefreshItemInfo();
            }
        }

        void OnClickBtnOk() {
            switch (GetTaskState()) {
                case TaskState.UnComplete: {
                        GoComplete();
                        break;
                    }
                case TaskState.Reward: {
                        // Claiming records one receipt and adds m_RewardSum draw chances to the
                        // wheel; this handler does not redraw the row itself.
                        m_RedeemTaskItemData.AddReceiveTimes();
                        SydaTia.Game.PreRedeemDataMgr.GetPreRedeemWheelData().AddSurplusTimes(m_PreRedeemRcTask.m_RewardSum);
                        FloatMessage.S.ShowMsg(string.Format("恭喜您获得{0}次抽奖机会", m_PreRedeemRcTask.m_RewardSum));
                        break;
                    }
                case TaskState.CountDown: {
                        FloatMessage.S.ShowMsg("请稍后再来～～～");
                        break;
                    }
                case TaskState.End: {
                        FloatMessage.S.ShowMsg("该任务今天已完成～～～");
                        break;
                    }
            }
        }

        /// <summary>
        /// Checks run in priority order. Hitting the daily receive limit gives End even when
        /// progress is complete; otherwise reaching the target allows a claim; otherwise a target
        /// timestamp still in the future means cooldown. For example, a limit of 3 with 3 received
        /// gives End.
        /// </summary>
        TaskState GetTaskState() {
            TaskState curTaskState = TaskState.End;
            if (m_RedeemTaskItemData.m_TimesCurReceive >= m_PreRedeemRcTask.m_TimesCanReceive) {
                curTaskState = TaskState.End;
            }
            else if (m_RedeemTaskItemData.m_TimesCurTarget >= m_PreRedeemRcTask.m_TimesTarget) {
                curTaskState = TaskState.Reward;
            }
            else if (long.Parse(m_RedeemTaskItemData.m_TargetTimeStamp) > long.Parse(SydaTia.Game.HttpTime.S.TimeStamp())) {
                curTaskState = TaskState.CountDown;
            }
            else {
                curTaskState = TaskState.UnComplete;
            }
            return curTaskState;
        }

        void GoComplete() {
            // Only video tasks act here: an ad that reports success sends TaskTargetSumAdd with
            // the task type, and a failed ad changes nothing.
            if (m_PreRedeemRcTask.m_IdTaskType == (int)SydaTia.Game.PreRedeemTaskType.Video) {
                CustomExtensions.PlayAd("preredeem_task", ok => { if (ok) EventSystem.S.Send(SydaTia.Game.PreRedeemEventId.TaskTargetSumAdd, (SydaTia.Game.PreRedeemTaskType)m_PreRedeemRcTask.m_IdTaskType); }, "Reward0", "PreRedeemTask");
            }
        }
    }
}
