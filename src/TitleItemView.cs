/*
 * One row of the title list. SetData shows the title name and award skill, then picks a state. An
 * earned title (hasCrown) gets a normal icon and either the claim button or the received marker,
 * depending on hasAward. Any other title gets a grey icon, a lock and the player's reputation
 * against the amount needed. A click on the award button is forwarded through OnClick with the row
 * itself, so the list can read TitleId and disable the button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TitleItemView : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake; null before that.
    /// </summary>
    public RectTransform RectTransform { get; private set; }
    [SerializeField] private Text m_TextName;
    [SerializeField] private Image m_IconTitle;
    [SerializeField] private Image m_IconAward;
    [SerializeField] private Text m_TextAwardName;
    [SerializeField] private Text m_TextAwardDesc;
    [SerializeField] private Text m_TextReputation;
    [SerializeField] private Button m_BtnAward;
    [SerializeField] private GameObject m_ObjLock;
    [SerializeField] private GameObject m_ObjReputation;
    [SerializeField] private GameObject m_ObjAwardReceived;

    /// <summary>
    /// Created on first read. OnBtnClick checks the field, so nothing fires if no one ever read
    /// OnClick.
    /// </summary>
    public ClickEvent OnClick {
        get {
            if (m_OnClick == null) {
                m_OnClick = new ClickEvent();
            }
            return m_OnClick;
        }
    }

    private ClickEvent m_OnClick;
    private int m_TitleId;

    public int TitleId {
        get { return m_TitleId; }
    }

    private void Awake() {
        RectTransform = transform as RectTransform;
        m_BtnAward.onClick.AddListener(OnBtnClick);
    }

    public void SetData(UserTitleInfo data) {
        m_TitleId = data.TitleId;
        m_TextName.text = data.Name; //称号头衔，如：探险家
        m_IconAward.sprite = data.AwardSkillIcon;
        m_TextAwardName.text = data.AwardSkillName;
        m_TextAwardDesc.text = data.AwardSkillDesc;
        if (data.hasCrown) {
            UIManager.Instance.ConvertImageToNormal(m_IconTitle);
            m_ObjLock.SetActive(false);
            m_ObjReputation.SetActive(false);
            if (data.hasAward) {
                //领取过
                m_BtnAward.gameObject.SetActive(false);
                m_ObjAwardReceived.SetActive(true);
            } else {
                m_BtnAward.gameObject.SetActive(true);
                // Re-enables a button that DisableBtn turned off while a claim popup was open.
                m_BtnAward.interactable = true;
                m_ObjAwardReceived.SetActive(false);
            }
        } else {
            UIManager.Instance.ConvertImageToGrey(m_IconTitle);
            m_BtnAward.gameObject.SetActive(false);
            m_ObjAwardReceived.SetActive(false);
            m_ObjLock.SetActive(true);
            m_ObjReputation.SetActive(true);
            // With 350 reputation and 500 needed this shows "350/500".
            m_TextReputation.text = UserInfoModel.Instance.UserInfo.Reputation + "/" + data.ReputationNeed;
        }
    }

    public float GetItemHeight() {
        // The list uses this height to stack rows.
        return RectTransform.sizeDelta.y;
    }

    public void DisableBtn() {
        m_BtnAward.interactable = false;
    }

    public void EnableBtn() {
        m_BtnAward.interactable = true;
    }

    private void OnBtnClick() {
        if (m_OnClick != null) {
            m_OnClick.Invoke(this);
        }
    }

    /// <summary>
    /// Concrete subclass of the generic UnityEvent carrying the clicked row.
    /// </summary>
    public class ClickEvent : UnityEvent<TitleItemView> { }
}
