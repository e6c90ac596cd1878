/*
 * Offers two ways to unlock an NPC captain: inviting Facebook friends or paying diamonds.
 * BeforeShowUI loads the NPC from the id in the first argument and fills the cost texts;
 * LoginButtonShow then shows either the invite button or the Facebook login button. While the
 * panel is enabled it listens for Facebook login success and swaps those buttons when it arrives.
 * A press-and-hold tip is wired to pointer events in Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Facebook.Unity;
using Voyage;
using Voyage.Tutorial;
using System.Collections.Generic;

public class InviteFriendUnlockNPCUI : BaseUI
{
    [SerializeField]
    private Button m_BtnInvite;
    [SerializeField]
    private Button m_BtnLoginFB;
    [SerializeField]
    private Button m_BtnClose;
    [SerializeField]
    private Button m_BtnCostDiamond;
    [SerializeField]
    private Text m_TextCostDiamondTip;
    [SerializeField]
    private Text m_TextDiamondCost;
    [SerializeField]
    private Text m_TextDiamondGetTip;
    [SerializeField]
    private EventTrigger m_EventTrigger;
    [SerializeField]
    private GameObject m_ObjTip;

    /// <summary>
    /// Set in BeforeShowUI and read by both unlock paths, so it always refers to the NPC the panel
    /// was last shown for.
    /// </summary>
    private NPC m_NPC;

    void Awake()
    {
        // The tip stays visible only while the pointer is held down over the trigger; releasing it
        // or moving the pointer off hides it again.
        EventTrigger.TriggerEvent evtFingerDown = new EventTrigger.TriggerEvent();
        evtFingerDown.AddListener(OnFingerDown);

        EventTrigger.TriggerEvent evtFingerUp = new EventTrigger.TriggerEvent();
        evtFingerUp.AddListener(OnFingerUp);

        EventTrigger.TriggerEvent evtFingerOut = new EventTrigger.TriggerEvent();
        evtFingerOut.AddListener(OnFingerOut);

        m_EventTrigger.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.PointerDown, callback = evtFingerDown });
        m_EventTrigger.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.PointerUp, callback = evtFingerUp });
        m_EventTrigger.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.PointerExit, callback = evtFingerOut });

    }

    void OnEnable()
    {
        // Subscribed in OnEnable and removed in OnDisable, so a login finishing while the panel is
        // hidden does not reach this component.
        HESingleton<NetStatusManager>.Instance.OnFacebookLoginSuccess += FBLoginSuccessCallback; 

    }
    void OnDisable()
    {
        HESingleton<NetStatusManager>.Instance.OnFacebookLoginSuccess -= FBLoginSuccessCallback;
    }

    // Use this for initialization
    private void Start()
    {
        m_BtnLoginFB.onClick.AddListener(LoginFacebook);
        m_BtnInvite.onClick.AddListener(InviteFBFriendUnlockCaptain);
        m_BtnCostDiamond.onClick.AddListener(CostDiamondUnlockCaptain);
        m_BtnClose.onClick.AddListener(() =>
        {
            HideUI();
        });
    }

    private void OnFingerDown(BaseEventData evtData)
    {
        m_ObjTip.SetActive(true);
    }

    private void OnFingerUp(BaseEventData evtData)
    {
        m_ObjTip.SetActive(false);
    }

    private void OnFingerOut(BaseEventData evtData)
    {
        m_ObjTip.SetActive(false);
    }

    private void LoginFacebook()
    {
        // The tutorial is notified before the login request starts.
        TutorialManager.OnLoginFacebookInInviteUI();
        HESingleton<NetStatusManager>.Instance.LoginFacebook();
    }

    private void InviteFBFriendUnlockCaptain()
    {
        string title = HESingleton<Localizatron>.Instance.Translate("facebook_request_friend_unlock_npc_title");
        string message = HESingleton<Localizatron>.Instance.Translate("facebook_request_friend_unlock_npc_message", new string[] { "role", "name" }, new string[] { m_NPC.RoleDescription, m_NPC.Name });
        FBManager.Instance.AppRequest(message, title,
            null,
            delegate (IAppRequestResult result)
            {
                // A cancelled or failed request leaves the panel open and sends nothing.
                if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
                {
                    return;
                }

                int npcId = m_NPC.id;
                // Every friend returned in result.To gets its own unlock request; the ids are also
                // collected so a single push message can go to all of them.
                var friendIdEnumerator = result.To.GetEnumerator();
                List<string> friendIds = new List<string>();
                while (friendIdEnumerator.MoveNext())
                {
                    QueryHelper.RequestFriendUnlockNPC(friendIdEnumerator.Current, npcId);
                    friendIds.Add(friendIdEnumerator.Current);
                }
                // Skips the push when the request returned no recipients, but the panel still
                // closes and the tutorial is still told the invite succeeded.
                if(friendIds.Count > 0)
                {
                    HESingleton<App42Manager>.Instance.PushMessageToUser(PushMessageType.REQUEST_FRIEND_UNLOCK_NPC , friendIds,npcId);
                }
                  
                HideUI();
                TutorialManager.OnInviteFriendSuccess();
            }
        );
    }

    private void CostDiamondUnlockCaptain()
    {
        int diamondsCost = m_NPC.diamondUnlockCost;
        long selfHaveDiamonds = UserInfoModel.Instance.UserInfo.Diamonds;
        // The int cost is compared against the long diamond balance. With a cost of 50 and 30
        // diamonds, the shop opens and this panel stays open.
        if (diamondsCost > selfHaveDiamonds)
        {
            UIManager.Instance.ShowUI(EUIType.SHOP_UI);
            return;
        }
        // Diamonds are subtracted before the sailor unlock is requested, and the panel closes only
        // after both steps.
        UserInfoModel.Instance.SubtractDiamonds(diamondsCost, DCUseDiamondFrom.UnlockCaptain, true);
        SailorModel.Instance.CostDiamondUnlockSailor(m_NPC.id);
        HideUI();
    }

    private void FBLoginSuccessCallback()
    {
        LoginButtonShow();
    }

    protected override void BeforeShowUI(params object[] args)
    {
        // int.Parse throws on a missing or non-numeric id, unlike GoodsInfoUI, which logs and
        // returns.
        int npcId = int.Parse(args[0].ToString());
        m_NPC = ConfigLoader.Instance.NpcConfig.GetNPCConfig(npcId);
        m_TextDiamondCost.text = m_NPC.diamondUnlockCost.ToString();
        m_TextCostDiamondTip.text = HESingleton<Localizatron>.Instance.Translate(
            "requestfriendui_message02",
           "num",
            m_NPC.diamondUnlockCost.ToString());
        LoginButtonShow();
    }

    protected override void AfterShowUI(params object[] args)
    {
        base.AfterShowUI(args);
        FixIconPosition(m_TextCostDiamondTip);
        FixIconPosition(m_TextDiamondGetTip);
    }

    private void FixIconPosition(Text txt)
    {
        // The final text is unchanged, but setting a different string in between makes the Text
        // register a change and rebuild once the panel is shown.
        txt.text += " ";
        txt.text = txt.text.Trim();
    }

    private void LoginButtonShow()
    {
        // Exactly one of the two buttons is visible, chosen by the current Facebook login state.
        bool isFBLogin = HESingleton<NetStatusManager>.Instance.FBIsLoggedIn();
        m_BtnInvite.gameObject.SetActive(isFBLogin);
        m_BtnLoginFB.gameObject.SetActive(!isFBLogin);
    }

    public RectTransform GetLoginBtnRectTransform()
    {
        return m_BtnLoginFB.GetComponent<RectTransform>();
    }
}
