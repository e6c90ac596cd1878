/*
 * Drives one tutorial step on a full-screen mask: EnterStage loads the config, dialog lines and
 * target, then after an optional delay tints the mask and types each line one character at a time.
 * Taps on the mask finish the current line or start the next. After the last line the arrow points
 * at the target's centre, the target is passed to the mask, and when closeTap is positive the step
 * ends after that many taps via OutStage, which raises the close callbacks. Update counts down the
 * delay, the typing interval and the skip-button timer, and keeps the arrow on a moving target.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Voyage.Tutorial
{
    public class TutorialView : MonoBehaviour
    {
        private static readonly float Dialog_Enter_Time = 0.6f;
        /// <summary>
        /// Seconds between typed characters; also the wait set when a tap starts the next line.
        /// </summary>
        private static readonly float Dialog_OneText_Time = 0.04f;
        /// <summary>
        /// Seconds after the dialog ends before the skip button appears.
        /// </summary>
        private static readonly float Skip_Time = 5f;

        [SerializeField]
        private GameObject m_Arrow;
        [SerializeField]
        private GameObject m_Dialog;
        [SerializeField]
        private Text m_DialogText;
        [SerializeField]
        private HighLightMask m_Mask;
        [SerializeField]
        private Color m_MaskColor;
        [SerializeField]
        private Button m_SkipButton;

        [Space]
        [SerializeField]
        private RectTransform m_BubbleTopFrom;
        [SerializeField]
        private RectTransform m_BubbleTopTo;
        [SerializeField]
        private RectTransform m_BubbleBottomFrom;
        [SerializeField]
        private RectTransform m_BubbleBottomTo;

        [SerializeField]
        private RectTransform m_Center;

        private TutorialInfo m_Config;

        private string[] m_DialogTextStrs;
        /// <summary>
        /// Line being typed and characters shown so far; m_DialogNextTextRemainTime counts down to
        /// the next character and is zero when not typing.
        /// </summary>
        private int m_DialogTextIndex;
        private int m_DialogTextLength;
        private float m_DialogNextTextRemainTime;

        private Button m_Button;
        private RectTransform m_TargetTransform;
        /// <summary>
        /// Taps still needed to close, loaded from closeTap once the dialog ends.
        /// </summary>
        private int m_RemainTapCount;
        /// <summary>
        /// Target world position when the arrow was last placed; Update compares against it to
        /// detect movement.
        /// </summary>
        private Vector3 m_TargetPosition;
        private UnityAction m_OnClose;
        private UnityAction m_OnSkip;

        /// <summary>
        /// Pending delay before StartView; while it is positive Update advances it instead of
        /// typing.
        /// </summary>
        private float m_RemainShowTime;
        /// <summary>
        /// Set by PlayHandRLAnimation; stops Update from following the target so the animation
        /// keeps its place.
        /// </summary>
        private bool m_ArrowFlipper;

        private float m_RemainShowSkipTime;

        public bool IsInStage()
        {
            return gameObject.activeInHierarchy;
        }

        public void OutStage()
        {
            if (IsInStage())
            {
                gameObject.SetActive(false);
                // Close callbacks run only when the view was active, so OutStage on a hidden view
                // does nothing.
                if (m_OnClose != null)
                    m_OnClose();
            }
        }

        public void EnterStage(TutorialInfo config, string[] dialogStrs, RectTransform target, float delay)
        {
            // A second EnterStage while shown is ignored entirely.
            if (!IsInStage())
            {
                Reset();

                m_Config = config;

                gameObject.SetActive(true);

                m_TargetTransform = target;

                // Explicit lines win; otherwise dialogTextKey is split on commas, e.g. a,b gives
                // two translated lines; with neither, m_DialogTextStrs stays null and the step
                // goes straight to the arrow.
                if (dialogStrs != null && dialogStrs.Length > 0)
                {
                    m_DialogTextStrs = dialogStrs;
                }
                else if (!string.IsNullOrEmpty(config.dialogTextKey))
                {
                    string[] keys = config.dialogTextKey.Split(',');
                    m_DialogTextStrs = new string[keys.Length];
                    for (int i = 0; i < keys.Length; i++)
                    {
                        m_DialogTextStrs[i] = HESingleton<Localizatron>.Instance.Translate(keys[i]);
                    }
                }

                // A nonzero delay defers StartView to Update; zero starts it now.
                if (delay != 0f)
                {
                    m_RemainShowTime = delay;
                }
                else
                {
                    StartView();
                }
            }
        }

        public void RegisterClose(UnityAction closeCall)
        {
            if (m_OnClose == null)
                m_OnClose = closeCall;
            else
                m_OnClose += closeCall;
        }

        public void UnRegisterClose(UnityAction closeCall)
        {
            if (m_OnClose != null)
                m_OnClose -= closeCall;
        }

        public void RegisterSkip(UnityAction skipCall)
        {
            if (m_OnSkip == null)
                m_OnSkip = skipCall;
            else
                m_OnSkip += skipCall;
        }

        public void UnRegisterSkip(UnityAction skipCall)
        {
            if (m_OnSkip != null)
                m_OnSkip -= skipCall;
        }

        public void PlayHandRLAnimation()
        {
            m_ArrowFlipper = true;
            if (m_Arrow.gameObject.activeSelf && m_TargetTransform)
            {
                UpdateArrowPosition();
                m_Arrow.GetComponent<Animator>().Play("GuideHandRL");
            }
        }

        public void ClearRemainTime()
        {
            // Has effect only while a delay is pending; it drops the rest of the delay and starts
            // at once.
            if (m_RemainShowTime != 0)
            {
                m_RemainShowTime = 0;
                StartView();
            }
        }


        private void Awake()
        {
            // The mask object doubles as the tap button; its interactable flag gates when taps
            // count.
            m_Button = m_Mask.GetComponent<Button>();

            m_Button.onClick.AddListener(OnTap);
            m_SkipButton.onClick.AddListener(OnSkipAll);
        }

        private void Reset()
        {
            m_Config = null;

            m_DialogTextStrs = null;
            m_DialogTextIndex = 0;
            m_DialogTextLength = 0;
            m_DialogNextTextRemainTime = 0;
            m_TargetTransform = null;
            m_TargetPosition = Vector3.zero;
            m_RemainTapCount = 0;
            m_RemainShowTime = 0;

            // Taps stay ignored until the dialog bubble has arrived.
            m_Button.interactable = false;

            m_Arrow.SetActive(false);
            m_Dialog.SetActive(false);

            m_Mask.ClearRectTransform();

            m_ArrowFlipper = false;

            m_RemainShowSkipTime = 0;
            m_SkipButton.gameObject.SetActive(false);
        }

        private void Update()
        {
            // On the frame this countdown reaches zero the skip button appears and the rest of
            // Update waits a frame.
            if (m_RemainShowSkipTime > 0)
            {
                m_RemainShowSkipTime -= Time.deltaTime;
                if (m_RemainShowSkipTime <= 0)
                {
                    m_RemainShowSkipTime = 0;
                    m_SkipButton.gameObject.SetActive(true);
                    return;
                }
            }

            // Only one of delay, typing and arrow tracking advances per frame, in that order.
            if (m_RemainShowTime > 0)
            {
                m_RemainShowTime -= Time.deltaTime;
                if (m_RemainShowTime <= 0)
                {
                    m_RemainShowTime = 0;
                    StartView();
                }
            }
            else if (m_DialogNextTextRemainTime > 0)
            {
                m_DialogNextTextRemainTime -= Time.deltaTime;
                if (m_DialogNextTextRemainTime <= 0)
                {
                    ShowDialogText();
                }
            }
            else if (!m_ArrowFlipper)
            {
                // Moves the arrow only when the target's world position changed since it was last
                // placed.
                if (m_Arrow.activeInHierarchy
                    && m_TargetTransform != null
                    && Vector3.SqrMagnitude(m_TargetTransform.position - m_TargetPosition) != 0)
                {
                    UpdateArrowPosition();
                }
            }
        }

        private void OnTap()
        {
            // A tap while typing shows the whole line at once; a tap between lines schedules the
            // next after one character interval; after all lines, taps count down closeTap, and do
            // nothing when it is zero.
            if (m_DialogNextTextRemainTime > 0)
            {
                OneDialogTextComplete();
            }
            else if (m_DialogTextStrs != null && m_DialogTextIndex < m_DialogTextStrs.Length)
            {
                m_DialogNextTextRemainTime = Dialog_OneText_Time;
            }
            else if (m_Config.closeTap > 0)
            {
                m_RemainTapCount--;
                if (m_RemainTapCount <= 0)
                {
                    OutStage();
                }
            }
        }

        /// <summary>
        /// Deactivates directly rather than through OutStage, so the close callbacks do not fire.
        /// </summary>
        private void OnSkipAll()
        {
            if (m_OnSkip != null)
                m_OnSkip();

            gameObject.SetActive(false);
        }

        private void StartView()
        {
            // The mask tints only when highlighting a real target.
            if (m_Config.needHighlight && m_TargetTransform != null)
            {
                m_Mask.DOColor(m_MaskColor, 0.2f);
            }

            ShowDialogView();
        }

        private void ShowDialogView()
        {
            if (m_DialogTextStrs == null)
            {
                ShowArrowAndHole();
            }
            else
            {
                // Measures each line in the text component and sizes the text and bubble for the
                // tallest, plus 60 units of padding, so the bubble does not resize between lines.
                float maxHeight = 0;
                for (int i = 0; i < m_DialogTextStrs.Length; i++)
                {
                    m_DialogText.text = m_DialogTextStrs[i];
                    maxHeight = Mathf.Max(maxHeight, m_DialogText.preferredHeight);
                }

                var textRect = m_DialogText.GetComponent<RectTransform>();
                textRect.sizeDelta = new Vector2(textRect.sizeDelta.x, maxHeight);

                var dialogRect = m_Dialog.GetComponent<RectTransform>();
                dialogRect.sizeDelta = new Vector2(dialogRect.sizeDelta.x, maxHeight + 60f);

                // Cleared so the last measured line is not shown before typing starts.
                m_DialogText.text = string.Empty;

                m_DialogTextIndex = 0;
                m_DialogTextLength = 0;

                // A location other than Top or Bottom leaves the bubble where it is and starts
                // typing at once.
                if (m_Config.dialogLocation == TutorialInfo.Location.Top)
                {
                    // Jumps to the From marker and slides horizontally to the To marker; y comes
                    // from From and z is kept.
                    m_Dialog.transform.position = new Vector3(m_BubbleTopFrom.position.x, m_BubbleTopFrom.position.y, m_Dialog.transform.position.z);

                    m_Dialog.transform.DOMoveX(m_BubbleTopTo.position.x, Dialog_Enter_Time).OnComplete(OnDialogEntered);
                }
                else if (m_Config.dialogLocation == TutorialInfo.Location.Bottom)
                {
                    m_Dialog.transform.position = new Vector3(m_BubbleBottomFrom.position.x, m_BubbleBottomFrom.position.y, m_Dialog.transform.position.z);

                    m_Dialog.transform.DOMoveX(m_BubbleBottomTo.position.x, Dialog_Enter_Time).OnComplete(OnDialogEntered);
                }
                else
                {
                    OnDialogEntered();
                }

                m_Dialog.SetActive(true);
            }
        }

        private void OnDialogEntered()
        {
            // Taps are enabled only once the bubble is in place.
            m_Button.interactable = true;

            ShowDialogText();
        }

        private void ShowDialogText()
        {
            // Shows the first m_DialogTextLength characters, starting from zero; for Hi! this
            // shows nothing, H, Hi, then the full line.
            m_DialogText.text = m_DialogTextStrs[m_DialogTextIndex].Substring(0, m_DialogTextLength);
            m_DialogTextLength++;

            // The final character is never typed; OneDialogTextComplete jumps to the full line
            // once the length reaches the total, at once for an empty line.
            if (m_DialogTextLength >= m_DialogTextStrs[m_DialogTextIndex].Length)
            {
                OneDialogTextComplete();
            }
            else
            {
                m_DialogNextTextRemainTime = Dialog_OneText_Time;
            }
        }

        private void OneDialogTextComplete()
        {
            // Counters reset; with lines left the next one waits for a tap, since the countdown is
            // now zero.
            m_DialogText.text = m_DialogTextStrs[m_DialogTextIndex];

            m_DialogNextTextRemainTime = 0;
            m_DialogTextLength = 0;
            m_DialogTextIndex++;

            if (m_DialogTextIndex >= m_DialogTextStrs.Length)
            {
                AllDialogTextComplete();
            }
        }

        private void AllDialogTextComplete()
        {
            // WaitForEnd turns taps back on only when closeTap is positive.
            m_Button.interactable = false;

            ShowArrowAndHole();
        }

        private void ShowArrowAndHole()
        {
            // Top shows the arrow as is, Bottom mirrors it vertically, any other value leaves it
            // hidden.
            switch (m_Config.arrowDir)
            {
                case TutorialInfo.Location.Top:
                    {
                        m_Arrow.SetActive(true);
                        m_Arrow.transform.localScale = new Vector3(1, 1, 1);
                    }
                    break;
                case TutorialInfo.Location.Bottom:
                    {
                        m_Arrow.SetActive(true);
                        m_Arrow.transform.localScale = new Vector3(1, -1, 1);
                    }
                    break;
                default:
                    //no arrow
                    break;
            }

            // Order: the hand animation first, then the screen centre when there is no target,
            // then the target's centre.
            if (m_ArrowFlipper)
            {
                PlayHandRLAnimation();
            }
            else if (m_TargetTransform == null)
            {
                m_Arrow.transform.position = new Vector3(m_Center.position.x, m_Center.position.y, m_Arrow.transform.position.z);
            }
            else if (m_Arrow.activeInHierarchy)
            {
                UpdateArrowPosition();
            }

            // The mask gets the target only when it should be highlighted or let clicks through.
            if (m_TargetTransform != null)
            {
                if (m_Config.needHighlight || m_Config.needRaycast)
                    m_Mask.SetRectTransform(m_TargetTransform, m_Config.needHighlight, m_Config.needRaycast);
            }

            WaitForEnd();
        }

        /// <summary>
        /// With closeTap zero, taps stay disabled and the step ends only through OutStage or
        /// skipping.
        /// </summary>
        private void WaitForEnd()
        {
            if (m_Config.closeTap > 0)
            {
                m_Button.interactable = true;
                m_RemainTapCount = m_Config.closeTap;
            }

            // The skip button appears five seconds after the dialog ends.
            m_RemainShowSkipTime = Skip_Time;
        }

        private void UpdateArrowPosition()
        {
            // Averages the four world corners to get the target's visual centre, which can differ
            // from its pivot position.
            Vector3[] corners = new Vector3[4];
            m_TargetTransform.GetWorldCorners(corners);
            Vector3 position = corners[0] + corners[1] + corners[2] + corners[3];
            position /= 4f;

            m_Arrow.transform.position = new Vector3(position.x, position.y, m_Arrow.transform.position.z);
            // Records the pivot position, not the centre, for the movement check in Update.
            m_TargetPosition = m_TargetTransform.position;
        }
    }
}
