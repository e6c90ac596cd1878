/*
 * Settings panel with music, sound and notification switches, a store rating link, FB login and a
 * one-time FB login diamond award. Each switch click flips the stored flag in GameDataManager,
 * updates AudioManager where audio is involved, and redraws the button through LocalToggle with a
 * localized label. ShowFBLoginFrameBtn decides which of the login and award buttons are visible,
 * based on the login state and whether the award was accepted. It runs on show, after logout,
 * after login success and after the award is claimed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingUI : BaseUI
{
    [SerializeField]
    private Button m_BtnClose;

    [SerializeField]
    private Button m_BtnMusic;

    [SerializeField]
    private Button m_BtnSound;

    [SerializeField]
    private Button m_BtnNotifition;

    [SerializeField]
    private Button m_BtnLike;

    [SerializeField]
    private Button m_BtnLoginFB;

    [SerializeField]
    private Button m_BtnAcceptAward;

    [SerializeField]
    private Text m_TextLoginFBTip;


    /// <summary>
    /// Diamond count granted by the award button, also inserted into the login tip as its num
    /// parameter.
    /// </summary>
    public static readonly int LOGIN_FB_DIAMOND_AWARD = 100;

    public RectTransform BtnAccetpAward
    {
        get
        {
            return m_BtnAcceptAward.GetComponent<RectTransform>();
        }
    }

    private void Start()
    {
        m_BtnClose.onClick.AddListener(() =>
            {
                HideUI();
            });
        m_BtnMusic.onClick.AddListener(() =>
            {
                // Reads the stored flag, writes the opposite, then applies it: turning on
                // refreshes music and environment audio, while turning off stops only music.
                bool musicOn = GameDataManager.Instance.MusicOn();
                bool toggle = !musicOn;
                GameDataManager.Instance.SetMusicOn(toggle);
                if (toggle)
                {
                    HESingleton<AudioManager>.Instance.UpdateMusicAndEnvironment();
                }
                else
                {
                    HESingleton<AudioManager>.Instance.StopMusic();
                }
                ShowMusicToggle();
            });
        m_BtnSound.onClick.AddListener(() =>
        {
            bool soundOn = GameDataManager.Instance.SoundOn();
            bool toggle = !soundOn;
            GameDataManager.Instance.SetSoundOn(toggle);
            // Turning sound on also goes through UpdateMusicAndEnvironment, while turning it off
            // stops both sound effects and environment audio.
            if (toggle)
            {
                HESingleton<AudioManager>.Instance.UpdateMusicAndEnvironment();
            }
            else
            {
                HESingleton<AudioManager>.Instance.StopSound();
                HESingleton<AudioManager>.Instance.StopEnvironment();
            }
            ShowSoundToggle();
        });
        m_BtnNotifition.onClick.AddListener(() =>
            {
                bool notifyOn = GameDataManager.Instance.NotifyOn();
                GameDataManager.Instance.SetNotifyOn(!notifyOn);
                ShowNotifyToggle();
            });
        m_BtnLike.onClick.AddListener(() =>
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.beltedor.pixelvoyage#details-reviews");
            });
        m_BtnLoginFB.onClick.AddListener(() =>
            {
                if (HESingleton<NetStatusManager>.Instance.FBIsLoggedIn())
                {
                    HESingleton<NetStatusManager>.Instance.FBLogout();
                    ShowFBLoginFrameBtn();
                }
                else
                {
                    // Removing before adding leaves at most one FBLoginSuccess subscription from
                    // this pattern, however often the button is pressed.
                    HESingleton<NetStatusManager>.Instance.OnFacebookLoginSuccess -= FBLoginSuccess;
                    HESingleton<NetStatusManager>.Instance.OnFacebookLoginSuccess += FBLoginSuccess;
                    HESingleton<NetStatusManager>.Instance.LoginFacebook();
                }
            });
        m_BtnAcceptAward.onClick.AddListener(() =>
            {
                // Grants the award, then redraws so the accept button hides, and plays the diamond
                // effect starting from the tip's Image, converted to screen space through the UI
                // camera.
                UserInfoModel.Instance.AcceptFBLoginAward(LOGIN_FB_DIAMOND_AWARD);
                ShowFBLoginFrameBtn();
                RectTransform imageRectTransform = m_TextLoginFBTip.transform.Find("Image").GetComponent<RectTransform>();
                Vector3 screenPoint = HESingleton<CameraManager>.Instance.WorldToScreenPointInUICamera(imageRectTransform.position);
                HESingleton<CoinDiamondAniController>.Instance.PlayGetCoinDiamondEffect(screenPoint, false, LOGIN_FB_DIAMOND_AWARD);
            });
    }


    private void FBLoginSuccess()
    {
        ShowFBLoginFrameBtn();
    }


    protected override void BeforeShowUI(params object[] args)
    {
        ShowMusicToggle();
        ShowSoundToggle();
        ShowNotifyToggle();
        ShowFBLoginFrameBtn();
    }


    protected override void AfterShowUI(params object[] args)
    {
        // Runs after showing, once ShowFBLoginFrameBtn has set the tip text.
        base.AfterShowUI(args);
        FixIconPosition(m_TextLoginFBTip);
    }


    private void ShowMusicToggle()
    {
        bool on = GameDataManager.Instance.MusicOn();
        string text = on ? HESingleton<Localizatron>.Instance.Translate("settingui_open_music") : HESingleton<Localizatron>.Instance.Translate("settingui_close_music");
        m_BtnMusic.GetComponent<LocalToggle>().Toggle(on, text);
    }


    private void ShowSoundToggle()
    {
        bool on = GameDataManager.Instance.SoundOn();
        string text = on ? HESingleton<Localizatron>.Instance.Translate("settingui_open_sound") : HESingleton<Localizatron>.Instance.Translate("settingui_close_sound");
        m_BtnSound.GetComponent<LocalToggle>().Toggle(on, text);
    }


    private void ShowNotifyToggle()
    {
        bool on = GameDataManager.Instance.NotifyOn();
        string text = on ? HESingleton<Localizatron>.Instance.Translate("settingui_open_notification") : HESingleton<Localizatron>.Instance.Translate("settingui_close_notification");
        m_BtnNotifition.GetComponent<LocalToggle>().Toggle(on, text);
    }


    private void ShowFBLoginFrameBtn()
    {
        // Three states: logged in with the award taken shows the logout button; logged in without
        // it shows the accept button and the award tip; logged out shows the login button and the
        // same award tip.
        if (HESingleton<NetStatusManager>.Instance.FBIsLoggedIn())
        {
            if (UserInfoModel.Instance.UserInfo.AcceptedLoginFBAward)
            {
                m_BtnLoginFB.gameObject.SetActive(true);
                m_BtnAcceptAward.gameObject.SetActive(false);
                m_BtnLoginFB.transform.Find("Text").GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("keyLogout");
                m_TextLoginFBTip.text = HESingleton<Localizatron>.Instance.Translate("keyTipLogoutFacebook");
            }
            else
            {
                // Only the accept button is switched on here; the login button keeps whatever
                // visibility it already had.
                m_BtnAcceptAward.gameObject.SetActive(true);
                m_TextLoginFBTip.text = HESingleton<Localizatron>.Instance.Translate("keyTipLoginFacebook", "num", LOGIN_FB_DIAMOND_AWARD.ToString());
            }
        }
        else
        {
            m_BtnLoginFB.gameObject.SetActive(true);
            m_BtnAcceptAward.gameObject.SetActive(false);
            m_BtnLoginFB.transform.Find("Text").GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("keyLogin");
            m_TextLoginFBTip.text = HESingleton<Localizatron>.Instance.Translate("keyTipLoginFacebook", "num", LOGIN_FB_DIAMOND_AWARD.ToString());
        }
    }


    private void FixIconPosition(Text txt)
    {
        // The net result is the original text without surrounding whitespace, reached through two
        // assignments.
        txt.text = txt.text + ' ';  //  让蓝色部分位于整体的中间
        txt.text = txt.text.Trim();     //  去除整体两边的空格
    }
}
