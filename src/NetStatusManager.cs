using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using com.shephertz.app42.paas.sdk.csharp;

/// <summary>
/// The player's way online: the Facebook login, its link to App42, the Facebook profile and the
/// App42 score id, in the order of ENetStatus; then the score sync and the push registration.
/// At start it asks App42 whether the app needs an update, and a login kept by Facebook goes online again.
/// </summary>
public class NetStatusManager : HESingleton<NetStatusManager>, App42CallBack
{
    private ENetStatus m_NetStatus = ENetStatus.LOGIN_FB_FAILED;
    private bool m_App42Linked;

    public ENetStatus NetStatus
    {
        get
        {
            return m_NetStatus;
        }
    }

    /// <summary>
    /// Raised when the whole login is done (SCOREID_CHECKED).
    /// </summary>
    public event Action OnFacebookLoginSuccess;

    void Start()
    {
        App42Manager.Instance.GetConfigVerisonInfo(new GetConfigVersionCallback());
        if (FB.IsLoggedIn)
        {
            // A login kept from an earlier start goes online as a new one does.
            m_NetStatus = ENetStatus.LOGINING;
            App42Manager.Instance.LinkFBAccount(this);
        }
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            App42Manager.Instance.SyncPlayerCash();
        }
    }

    public bool FBIsLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    public bool App42Linked()
    {
        return m_App42Linked;
    }

    public void LoginFacebook()
    {
        m_NetStatus = ENetStatus.LOGINING;
        FB.LogInWithReadPermissions(new List<string>() { "public_profile", "user_friends" }, OnFBLoginResult);
    }

    public void FBLogout()
    {
        FB.LogOut();
        m_NetStatus = ENetStatus.LOGIN_FB_FAILED;
        m_App42Linked = false;
        LocalFriendInviteManager.Instance.ClearAllRequest();
    }

    private void OnFBLoginResult(ILoginResult result)
    {
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            m_NetStatus = ENetStatus.LOGIN_FB_FAILED;
            return;
        }
        App42Manager.Instance.LinkFBAccount(this);
    }

    /// <summary>
    /// The Facebook account is linked to App42.
    /// </summary>
    public void OnSuccess(object response)
    {
        m_App42Linked = true;
        App42Manager.Instance.GetFBProfile(new GetFBProfileCallback(OnFBProfileLoaded, OnException));
    }

    public void OnException(Exception ex)
    {
        Debug.LogWarning("Login failed: " + ex.Message);
        m_App42Linked = false;
        m_NetStatus = ENetStatus.LOGIN_FB_FAILED;
    }

    private void OnFBProfileLoaded()
    {
        App42Manager.Instance.GetUserScoreId(new SaveScoreCallback(OnScoreIdChecked));
    }

    private void OnScoreIdChecked()
    {
        m_NetStatus = ENetStatus.SCOREID_CHECKED;
        App42Manager.Instance.SyncPlayerCash();
        App42Manager.Instance.RegisterForPushRemoteNotifications();
        if (OnFacebookLoginSuccess != null)
        {
            OnFacebookLoginSuccess();
        }
    }
}
