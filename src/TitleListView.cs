/*
 * Title rank screen. On the first show it builds one TitleItemView per configured title except the
 * internal one, and fills the current title and next-title reputation. It keeps the panel
 * off-screen until FixContentHeight has stacked the items at end of frame. Later enables refresh
 * the same items in place. An award click disables that item's button, opens a popup, plays a
 * sound and logs. The popup's share or accept button grants the award, share also posts through
 * FBManager, and the view is then refreshed. Pressing the event trigger shows a tip until the
 * pointer is released or leaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TitleListView : BaseUI {
    [SerializeField] private GameObject m_ItemPrefab;
    [SerializeField] private RectTransform m_Content;
    [SerializeField] private Text m_TextTitleName;
    [SerializeField] private Text m_TextReputation;
    [SerializeField] private Text m_TextNextReputation;
    [SerializeField] private GameObject m_ObjNext;
    [SerializeField] private EventTrigger m_EventTrigger;
    [SerializeField] private GameObject m_ObjTip;
    /// <summary>
    /// Set only after items are built; stays false while TitleConfig is missing, so the next show
    /// tries again.
    /// </summary>
    private bool m_InitView;
    private bool m_ContentHeightFixed;
    /// <summary>
    /// Title whose award popup is open; 0 means none, and popup taps are then ignored.
    /// </summary>
    private int m_AwardTitleId;
    private List<TitleItemView> m_ItemList = new List<TitleItemView>();

    private void Awake() {
        EventTrigger.TriggerEvent downEvent = new EventTrigger.TriggerEvent();
        downEvent.AddListener(OnFingerDown);

        EventTrigger.TriggerEvent upEvent = new EventTrigger.TriggerEvent();
        upEvent.AddListener(OnFingerUp);

        EventTrigger.TriggerEvent exitEvent = new EventTrigger.TriggerEvent();
        exitEvent.AddListener(OnFingerOut);

        m_EventTrigger.triggers.Add(new EventTrigger.Entry {
            callback = downEvent,
            eventID = EventTriggerType.PointerDown
        });
        
        m_EventTrigger.triggers.Add(new EventTrigger.Entry {
            callback = upEvent,
            eventID = EventTriggerType.PointerUp
        });
        m_EventTrigger.triggers.Add(new EventTrigger.Entry {
            callback = exitEvent,
            eventID = EventTriggerType.PointerExit
        });
    }

    void OnEnable() {
        // An enable before the first init does nothing; the building happens in BeforeShowUI.
        if (m_InitView) {
            RefreshView();
        }
    }


    private void OnFingerDown(BaseEventData evtData) {
        m_ObjTip.SetActive(true);
    }

    private void OnFingerUp(BaseEventData evtData) {
        m_ObjTip.SetActive(false);
    }

    private void OnFingerOut(BaseEventData evtData) {
        m_ObjTip.SetActive(false);
    }

    private void Hide() {
        // Moving the panel away rather than deactivating it keeps it active, so the
        // FixContentHeight coroutine can still run.
        m_Transform.localPosition = Vector3.one * 9999;
    }

    private void Show() {
        m_Transform.localPosition = Vector3.zero;
    }

    protected override void BeforeShowUI(params object[] args) {
        if (!m_InitView) {
            InitView();
        }

        // Stays hidden until AfterShowUI either shows it or lets FixContentHeight do so.
        Hide();
    }

    protected override void AfterShowUI() {
        if (m_ContentHeightFixed) {
            Show();
        } else {
            StartCoroutine(FixContentHeight());
        }
    }

    private void InitView() {
        if (m_InitView) {
            return;
        }

        // Returning here leaves m_InitView false, so a later show retries.
        if (ConfigLoader.Instance.TitleConfig == null) {
            return;
        }

        InitItemList();
        RefreshCurrentTitle();

        m_InitView = true;
    }

    private void RefreshView() {
        if (!m_InitView) {
            return;
        }

        RefreshItemList();
        RefreshCurrentTitle();
    }

    private void InitItemList() {
        m_ItemList.Clear();
        VoyageTools.ClearChildren(m_Content);
        GameObject go = null;
        TitleItemView itemView = null;
        List<TitleInfo> cfgs = ConfigLoader.Instance.TitleConfig.ItemList;
        for (int i = 0; i < cfgs.Count; i++) {
            // The internal title is skipped here and in RefreshItemList; the two loops must skip the
            // same ids or the item indexes will no longer match.
            if (cfgs[i].titleId == UserInfoModel.INTERNAL_TITLE_ID) {
                continue;
            }

            go = GameObject.Instantiate(m_ItemPrefab);
            go.transform.SetParent(m_Content, false);
            itemView = go.GetComponent<TitleItemView>();
            itemView.SetData(UserInfoModel.Instance.GetTitleInfo(cfgs[i].titleId));
            m_ItemList.Add(itemView);
            itemView.OnClick.AddListener(OnAwardClick);
        }
    }

    private void RefreshItemList() {
        TitleItemView itemView = null;
        List<TitleInfo> cfgs = ConfigLoader.Instance.TitleConfig.ItemList;
        // Item index advances separately from i. With config ids [1, internal, 2], items 0 and 1
        // hold titles 1 and 2.
        int index = 0;
        int titleId;
        for (int i = 0; i < cfgs.Count; i++) {
            titleId = cfgs[i].titleId;
            if (titleId == UserInfoModel.INTERNAL_TITLE_ID) {
                //内部称号
                continue;
            }

            itemView = m_ItemList[index];
            itemView.SetData(UserInfoModel.Instance.GetTitleInfo(cfgs[i].titleId));
            index++;
        }
    }

    private void RefreshCurrentTitle() {
        UserTitleInfo currentTitle = UserInfoModel.Instance.GetCurrentTitle();
        m_TextTitleName.text = currentTitle.Name;
        m_TextReputation.text = UserInfoModel.Instance.UserInfo.Reputation.ToString();

        UserTitleInfo nextTitle = UserInfoModel.Instance.GetNextTitle();
        // A null next title means the current title is the last one, so the next-title block is
        // hidden.
        if (nextTitle == null) {
            m_ObjNext.SetActive(false);
        } else {
            m_ObjNext.SetActive(true);
            m_TextNextReputation.text = UserInfoModel.Instance.UserInfo.Reputation + "/" + nextTitle.ReputationNeed;
        }
    }

    private void OnAwardClick(TitleItemView itemView) {
        // Disabled so the award isn't requested twice while the popup is open. RefreshView after
        // the popup turns it back on through SetData if the award is still unclaimed.
        itemView.DisableBtn();
        m_AwardTitleId = itemView.TitleId;

        BaseUI ui = UIManager.Instance.ShowUI(EUIType.TITLE_AWARD_POP_WINDOW);
        if (ui != null) {
            UserTitleInfo userTitleInfo = UserInfoModel.Instance.GetTitleInfo(m_AwardTitleId);
            var simplePopWindow = ui as SimplePopWindow;
            simplePopWindow.AddBtnClickListener(OnPopWindowBtnTap);
            simplePopWindow.DisplayText(new [] {
                HESingleton<Localizatron>.Instance.Translate("title_queen", "title", userTitleInfo.Name),
                userTitleInfo.AwardSkillName + "\n" + userTitleInfo.AwardSkillDesc
            }, 0, true); //{0}头衔达成 获得基础技能{1}

            HESingleton<AudioManager>.Instance.PlaySound(NormalSoundType.GetSkill);
        }

        {
            Hashtable hashtable = new Hashtable();
            hashtable.Add("title", itemView.TitleId);
            hashtable.Add("skill", UserInfoModel.Instance.GetTitleInfo(itemView.TitleId).AwardSkillInfo.skillId);
            // Logged whether or not the popup opened.
            LogModel.Instance.AddLog(ELogType.RECEIVE_ARTIFACT, ELogCategory.ON_LINE, hashtable, 0);
        }
    }

    private void OnPopWindowBtnTap(string btnName) {
        if (m_AwardTitleId <= 0) {
            return;
        }

        // Both buttons grant the award; only BtnShare also posts a share.
        if ("BtnShare".Equals(btnName)) {
            UserInfoModel.Instance.GainTitleAward(m_AwardTitleId);

            UserTitleInfo userTitleInfo = UserInfoModel.Instance.GetTitleInfo(m_AwardTitleId);

            string shareTitle = HESingleton<Localizatron>.Instance.Translate("share_crown_title", new[] {
                "title",
                "skill"
            }, new[] {
                userTitleInfo.Name,
                userTitleInfo.AwardSkillName
            });
            string shareContent = HESingleton<Localizatron>.Instance.Translate("share_crown_content", "title", userTitleInfo.Name);
            FBManager.Instance.Share(shareTitle, shareContent, EShareImageType.Icon, null);
        } else if ("BtnAccept".Equals(btnName)) {
            UserInfoModel.Instance.GainTitleAward(m_AwardTitleId);
        }

        RefreshView();
        // Cleared after the refresh, so later taps from the popup are ignored.
        m_AwardTitleId = 0;
    }

    private IEnumerator FixContentHeight() {
        // Waits for end of frame so the new items have their layout sizes before stacking.
        yield return new WaitForEndOfFrame();

        float height = 0;

        //重排大小
        TitleItemView item = null;
        // Three items 200 high sit at y 0, -200 and -400, and the content becomes 600.
        for (int i = 0; i < m_ItemList.Count; i++) {
            item = m_ItemList[i];
            item.RectTransform.anchoredPosition = new Vector2(0, -height);
            var itemHeight = item.GetItemHeight();
            item.RectTransform.sizeDelta = new Vector2(item.RectTransform.sizeDelta.x, itemHeight);
            height += itemHeight;
        }

        m_Content.sizeDelta = new Vector2(m_Content.sizeDelta.x, height);
        // Fixed only once the items exist, so items built by a later init are still stacked.
        m_ContentHeightFixed = m_InitView;
        Show();
    }
}
