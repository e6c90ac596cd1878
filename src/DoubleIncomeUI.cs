/*
 * Panel for the double-income boost: its video button opens a confirm popup, and each fixed step
 * it shows the remaining boost time as text and as a frame fill. Showing the panel hides that
 * popup first.
 */
using UnityEngine;
using UnityEngine.UI;

public class DoubleIncomeUI : BaseUI
{
    [SerializeField]
    private PrayPopupWindow m_PrayConfirmWindow;
    [SerializeField]
    private Button m_BtnVideo;
    [SerializeField]
    private Text m_TextTimer;
    [SerializeField]
    private Image m_ImgFrame;

    public PrayPopupWindow PrayPopupWindow
    {
        get
        {
            return m_PrayConfirmWindow;
        }
    }

    public RectTransform BtnVideo
    {
        get
        {
            return m_BtnVideo.GetComponent<RectTransform>();
        }
    }

    void Start ()
    {
        m_BtnVideo.onClick.AddListener(() =>
        {
            m_PrayConfirmWindow.ShowUI();
        });

        // Tells the tutorial manager the panel has appeared, once per Start.
        Voyage.Tutorial.TutorialManager.OnDoubleIncomeShow();
    }

    void FixedUpdate()
    {
        long deadline = UserInfoModel.Instance.UserInfo.DoubleIncomeDeadline;
        // Zero means no active boost; both timer visuals are hidden.
        if (deadline == 0)
        {
            m_TextTimer.gameObject.SetActive(false);
            m_ImgFrame.gameObject.SetActive(false);
            return;
        }
        long timestamp = HEUtils.GetTimeStamp(false);
        // An expired deadline is reset to zero in the user model, so later steps take the zero
        // branch.
        if (deadline < timestamp)
        {
            UserInfoModel.Instance.SetDoubleIncomeDeadline(0);
            m_TextTimer.gameObject.SetActive(false);
            m_ImgFrame.gameObject.SetActive(false);
            return;
        }
        m_TextTimer.gameObject.SetActive(true);
        m_ImgFrame.gameObject.SetActive(true);
        long remainTime = deadline - timestamp;
        m_TextTimer.text = HEUtils.GetSecondFormatString(remainTime);
        // The deadline and timestamp are in milliseconds, so the full duration is scaled by 1000;
        // 2 hours left of 4 gives a half-filled frame.
        m_ImgFrame.fillAmount = remainTime / ((float)Const.DOUBLE_INCOME_CONTINUE_SECONDS * 1000);
    }

    protected override void BeforeShowUI(params object[] args)
    {
        // Closes a confirm popup left open from an earlier showing.
        m_PrayConfirmWindow.HideUI();
    }
}
