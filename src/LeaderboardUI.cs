/*
 * Shows score rankings in three tabs (friends, country and global), fetched from App42 once
 * Facebook login has settled. StartShowLeaderboard starts a once-per-second poll of
 * ShowLeaderboard, which shows the login frame or the spinner until the status passes LOGINING. It
 * then sends one request for the current tab and stops the poll. m_WaitingDataFromApp42 blocks tab
 * switches while that request is pending, and OnSuccess turns the scores into RankCell rows.
 */
using UnityEngine;
using UnityEngine.UI;
using com.shephertz.app42.paas.sdk.csharp.game;
using Facebook.Unity;
using System.Collections.Generic;
using com.shephertz.app42.paas.sdk.csharp;



public class LeaderboardUI : BaseUI
{
    [SerializeField] private Button m_BtnConnectFB;
    [SerializeField] private Button m_BtnFriendRank;
    [SerializeField] private Button m_BtnCountryRank;
    [SerializeField] private Button m_BtnGlobalRank;
    [SerializeField] private Button m_BtnClose;
    [SerializeField] private RectTransform m_RankItemPrefab;
    [SerializeField] private RectTransform m_RankListContent;

    [SerializeField] private GameObject m_LoginFrame;
    [SerializeField] private GameObject m_RankListFrame;
    [SerializeField] private GameObject m_Loading;

    [SerializeField] private ScrollRect m_RankListScroll;

    /// <summary>
    /// Keeps its default value until a tab is pressed. It is not reset when the screen opens, so
    /// reopening fetches the last tab again.
    /// </summary>
    private RankType m_CurrentRankType;
    /// <summary>
    /// Set when a request is sent and cleared by either callback or by BeforeShowUI. While it is
    /// true, the tab buttons ignore presses.
    /// </summary>
    private bool m_WaitingDataFromApp42;

    void Start()
    {
        m_BtnConnectFB.onClick.AddListener(() =>
        {
            BtnConnectFBClick();
        });

        m_BtnClose.onClick.AddListener(() =>
        {
            HideUI();
        });

        // A press on the tab already shown, or any press while a request is pending, is ignored,
        // so at most one tab request is sent per poll cycle.
        m_BtnFriendRank.onClick.AddListener(() =>
        {
            if (m_CurrentRankType == RankType.RANK_FOR_FRIEND || m_WaitingDataFromApp42)
                return;
            m_CurrentRankType = RankType.RANK_FOR_FRIEND;
            ChangeBtn();
            StartShowLeaderboard();
        });

        m_BtnCountryRank.onClick.AddListener(() =>
        {
            if (m_CurrentRankType == RankType.RANK_FOR_COUNTRY || m_WaitingDataFromApp42)
                return;
            m_CurrentRankType = RankType.RANK_FOR_COUNTRY;
            ChangeBtn();
            StartShowLeaderboard();
        });

        m_BtnGlobalRank.onClick.AddListener(() =>
        {
            if (m_CurrentRankType == RankType.RANK_FOR_GLOBAL || m_WaitingDataFromApp42)
                return;
            m_CurrentRankType = RankType.RANK_FOR_GLOBAL;
            ChangeBtn();
            StartShowLeaderboard();
        });

    }

    protected override void BeforeShowUI(params object[] args)
    {
        StartShowLeaderboard();
        // Clearing the flag on every show unlocks the tabs even if an earlier request never
        // answered.
        m_WaitingDataFromApp42 = false;
        ChangeBtn();
    }

    private void ShowLoading()
    {
        m_Loading.SetActive(true);
    }

    private void HideLoading()
    {
        m_Loading.SetActive(false);
    }

    /// <summary>
    /// When logged in this logs out and stops polling. Otherwise it starts login and polls until
    /// the status leaves the logging-in range.
    /// </summary>
    private void BtnConnectFBClick()
    {
        if (NetStatusManager.Instance.FBIsLoggedIn())
        {
            NetStatusManager.Instance.FBLogout();
            m_LoginFrame.SetActive(true);
            StopShowLeaderboard();
        }
        else
        {
            NetStatusManager.Instance.LoginFacebook();
            StartShowLeaderboard();
        }
    }

    private void StopShowLeaderboard()
    {
        CancelInvoke("ShowLeaderboard");
    }

    private void StartShowLeaderboard()
    {
        // Keeps a second repeating invoke from being stacked by repeated clicks or shows.
        if(IsInvoking("ShowLeaderboard"))
            return;
        InvokeRepeating("ShowLeaderboard", 0, 1);
    }

    private void ShowLeaderboard()
    {
        ENetStatus status = NetStatusManager.Instance.NetStatus;

        //not login
        if (status <= ENetStatus.LOGIN_FB_FAILED)
        {
            m_RankListFrame.SetActive(false);
            m_LoginFrame.SetActive(true);
            HideLoading();
        }
        //logining
        else if (status <= ENetStatus.LOGINING)
        {
            m_RankListFrame.SetActive(false);
            m_LoginFrame.SetActive(false);
            ShowLoading();
        }
        else
        {
            VoyageTools.ClearChildrenImmediate(m_RankListContent);
            m_RankListFrame.SetActive(false);
            m_LoginFrame.SetActive(false);
            ShowLoading();

            // The country tab asks GetTopRankers for 1000 entries, while the global tab asks for
            // 50 and the friend tab for 50 Facebook friends. All three report back to this
            // object's OnSuccess or OnException.
            if (m_CurrentRankType == RankType.RANK_FOR_GLOBAL)
            {
                App42Manager.Instance.GetTopRankers(50, 0, false, this);
            }else if(m_CurrentRankType == RankType.RANK_FOR_COUNTRY)
            {
                App42Manager.Instance.GetTopRankers(1000, 0, true, this);
            }else if(m_CurrentRankType == RankType.RANK_FOR_FRIEND)
            {
                App42Manager.Instance.GetFacebookFriendTopRank(50, this);
            }
            m_WaitingDataFromApp42 = true;
            StopShowLeaderboard();
        }
    }

    public override void OnSuccess(System.Object response)
    {
        HideLoading();
        m_WaitingDataFromApp42 = false;

        m_RankListFrame.gameObject.SetActive(true);
        VoyageTools.ClearChildrenImmediate(m_RankListContent);
        Game game = (Game)response;


        // index counts rows actually shown, not scores. A score without a usable profile is
        // skipped without using up a rank. For example, if the second score has no profile, the
        // third score is shown as rank 2. The break caps the list at 50 rows even when 1000 scores
        // arrive.
        int index = 1;
        for (int i = 0; i < game.GetScoreList().Count; ++i)
        {
            if (index > 50)
            {
                break;
            }

            Game.Score score = game.GetScoreList()[i];
            App42UserProfile profile = GetProfileFromScoreInfo(score);
            if (profile == null)
            {
                continue;
            }
            RectTransform item = Instantiate(m_RankItemPrefab);
            item.GetComponent<RankCell>().SetData(profile, index++, score.GetValue());

            item.SetParent(m_RankListContent, false);
        }
        // A value of 1 scrolls the ScrollRect back to the top of the new list.
        m_RankListScroll.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// Prefers the score's Facebook profile. Otherwise it parses the first attached JSON document
    /// as an App42UserProfile, and it returns null when there are neither.
    /// </summary>
    private App42UserProfile GetProfileFromScoreInfo(Game.Score score)
    {
        Game.Score.FacebookProfile fbInfo = score.GetFacebookProfile();
        if (fbInfo != null)
        {
            return new App42UserProfile()
            {
                id = fbInfo.GetId(),
                name = fbInfo.GetName(),
                picture = fbInfo.GetPicture()
            };
        }

        IList<MetaResponse.JSONDocument> jsonList = score.GetJsonDocList();
        if (jsonList.Count == 0)
        {
            return null;
        }
        return JsonUtility.FromJson<App42UserProfile>(jsonList[0].GetJsonDoc());
    }

    /// <summary>
    /// On failure the list is hidden and the tabs are unlocked, but no retry is scheduled and the
    /// login frame stays as it was.
    /// </summary>
    public override void OnException(System.Exception ex)
    {
        HideLoading();
        m_WaitingDataFromApp42 = false;
        m_RankListFrame.SetActive(false);
    }

    /// <summary>
    /// Each tab shows ImageSelectedBg when it matches m_CurrentRankType and ImageUnSelectedBg
    /// otherwise. If no tab matches, all three show as unselected.
    /// </summary>
    private void ChangeBtn()
    {
        m_BtnFriendRank.transform.Find("ImageSelectedBg").gameObject.SetActive(m_CurrentRankType == RankType.RANK_FOR_FRIEND);
        m_BtnFriendRank.transform.Find("ImageUnSelectedBg").gameObject.SetActive(m_CurrentRankType != RankType.RANK_FOR_FRIEND);

        m_BtnGlobalRank.transform.Find("ImageSelectedBg").gameObject.SetActive(m_CurrentRankType == RankType.RANK_FOR_GLOBAL);
        m_BtnGlobalRank.transform.Find("ImageUnSelectedBg").gameObject.SetActive(m_CurrentRankType != RankType.RANK_FOR_GLOBAL);

        m_BtnCountryRank.transform.Find("ImageSelectedBg").gameObject.SetActive(m_CurrentRankType == RankType.RANK_FOR_COUNTRY);
        m_BtnCountryRank.transform.Find("ImageUnSelectedBg").gameObject.SetActive(m_CurrentRankType != RankType.RANK_FOR_COUNTRY);
    }
}
