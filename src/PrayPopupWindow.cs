/*
 * Runs the "pray" popup that grants double income, either after a rewarded video or straight
 * through the hire button. It has two layouts chosen by the first show argument. The offer layout
 * has a cancel button and a video button, with different text and height depending on whether a
 * double-income deadline is already set. The confirm layout shows only the success text and an OK
 * button. A finished hire sets a new deadline and reopens this same window with true, which
 * switches it to the confirm layout. Both the OK button and closing the confirm layout notify the
 * tutorial.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class PrayPopupWindow : BaseUI
{
  [SerializeField] private Text m_TextWindowTitle;
  [SerializeField] private Button m_BtnClose;
  [SerializeField] private Button m_BtnCancel;
  [SerializeField] private Button m_BtnVideo;
  [SerializeField] private Button m_BtnOk;
  [SerializeField] private Button m_BtnHire;
  [SerializeField] private Text m_TextDesc;
  [SerializeField] private Text m_TextEffect;
  [SerializeField] private Text m_TextEmploySuccess;
  [SerializeField] private Image m_NPCIcon;
  /// <summary>
  /// True while the confirm layout is shown, set by ParseParams from the first show argument.
  /// </summary>
  private bool m_VideoShowConfirm;

  /// <summary>
  /// Unlike the other accessors here, this one does not check the button for null.
  /// </summary>
  public RectTransform BtnHire { get { return m_BtnHire.GetComponent<RectTransform>(); } }

  private void Start()
  {
    m_BtnCancel.onClick.AddListener(
      () =>
      {
        HideUI();
      }
      );
    m_BtnOk.onClick.AddListener(
      () =>
      {
        HideUI();
        
        // OK exists only in the confirm layout, so the tutorial is always told that the hire has
        // finished.
        Voyage.Tutorial.TutorialManager.OnDoubleIncomeCloseAfterHire();
      }
      );
    m_BtnClose.onClick.AddListener(
      () =>
      {
        HideUI();
        if (m_VideoShowConfirm)
        {
          // Closing from the offer layout does not notify the tutorial; only closing the confirm
          // layout does.
          Voyage.Tutorial.TutorialManager.OnDoubleIncomeCloseAfterHire();
        }
      }
      );
    m_BtnVideo.onClick.AddListener(
      () =>
      {
        // The window is hidden before the ad plays. A finished video reopens it through
        // HandleVideoShowResult.
        HideUINow();
        AdManager.Instance.ShowAdVideo(HandleVideoShowResult, DCVideoAdsFrom.Pray);
      }
      );
    
    m_BtnHire.onClick.AddListener(
      () =>
      {
        HideUINow();
        // Skips the ad entirely by reporting a finished video.
        HandleVideoShowResult(ShowResult.Finished);
      }
      );
  }
  private void Update()
  {
    // Only while the hire button is hidden: the video button is enabled only when an ad is ready,
    // and is re-checked every frame.
    if (!m_BtnHire.gameObject.activeSelf)
    {
      m_BtnVideo.interactable = AdManager.Instance.IsVideoReady();
    }
  }
  protected override void BeforeShowUI(params object[] args)
  {
    ParseParams(args);
    if (m_VideoShowConfirm)
    {
      m_TextEmploySuccess.gameObject.SetActive(true);
      m_BtnCancel.gameObject.SetActive(false);
      m_BtnVideo.gameObject.SetActive(false);
      m_BtnHire.gameObject.SetActive(false);
      m_BtnOk.gameObject.SetActive(true);
      m_TextEffect.gameObject.SetActive(false);
      m_TextDesc.gameObject.SetActive(false);
      m_TextWindowTitle.transform.parent.gameObject.SetActive(false);
      m_NPCIcon.gameObject.SetActive(false);
      // The hour count is the skill's double-income seconds divided by 3600, e.g. 7200 seconds
      // shows 2.
      m_TextEmploySuccess.text = HESingleton<Localizatron>.Instance.Translate("pray_success", "hour", (HESingleton<SkillManager>.Instance.GetDoubleIncomeSeconds() / 3600).ToString());
      // Heights by layout: 500 for confirm, 700 for the first-time offer and 600 when a deadline
      // already exists.
      gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(720, 500);
    }
    else
    {
      m_BtnCancel.gameObject.SetActive(true);
      m_BtnVideo.gameObject.SetActive(true);
      m_TextEmploySuccess.gameObject.SetActive(false);
      m_TextWindowTitle.transform.parent.gameObject.SetActive(true);
      m_TextDesc.gameObject.SetActive(true);
      m_NPCIcon.gameObject.SetActive(true);
      m_BtnOk.gameObject.SetActive(false);
      m_BtnHire.gameObject.SetActive(false);
      var deadline = UserInfoModel.Instance.UserInfo.DoubleIncomeDeadline;
      // A deadline of 0 selects the first-time offer text and effect line. Any other value uses
      // the deadline wording and hides the effect line.
      if (deadline == 0)
      {
        m_TextDesc.text = HESingleton<Localizatron>.Instance.Translate("pray_desc", "hour", (HESingleton<SkillManager>.Instance.GetDoubleIncomeSeconds() / 3600).ToString());
        m_BtnCancel.transform.Find("Text").GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("cruel_rejected");
        m_BtnVideo.transform.Find("Text").GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("pray_look_ad");
        m_TextEffect.gameObject.SetActive(true);
        m_TextEffect.text = HESingleton<Localizatron>.Instance.Translate("pray_effect", "hour", (HESingleton<SkillManager>.Instance.GetDoubleIncomeSeconds() / 3600).ToString());
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(720, 700);
        m_TextWindowTitle.text = HESingleton<Localizatron>.Instance.Translate("pray_window_title");
      } else
      {
        m_TextEffect.gameObject.SetActive(false);
        m_TextDesc.text = HESingleton<Localizatron>.Instance.Translate("pray_desc_duration_deadline", "hour", (HESingleton<SkillManager>.Instance.GetDoubleIncomeSeconds() / 3600).ToString());
        m_BtnCancel.transform.Find("Text").GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("keyCancel2");
        m_BtnVideo.transform.Find("Text").GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("keyOK");
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(720, 600);
        m_TextWindowTitle.text = HESingleton<Localizatron>.Instance.Translate("pray_window_title2");
      }
    }
  }
  protected override void AfterShowUI(params object[] args)
  {
    DCManager.ShowVideoAdsBtn(DCVideoAdsFrom.Pray);
    Voyage.Tutorial.TutorialManager.OnPrayPopupShow();
  }
  private void ParseParams(params object[] args)
  {
    // Defaults to the offer layout. Also, bool.TryParse leaves the flag false for any string that
    // is not "true" or "false" in some letter case.
    m_VideoShowConfirm = false;
    if (args.Length > 0)
    {
      try
      {
        // ShowUI(true) passes a boxed bool whose ToString is "True", which parses to true.
        bool.TryParse(args[0].ToString(), out m_VideoShowConfirm);
      } catch (Exception e)
      {
        m_VideoShowConfirm = false;
        Debug.LogError(e.Message);
      }
    }
  }
  private void HandleVideoShowResult(ShowResult result)
  {
    switch (result)
    {
      case ShowResult.Finished:
        // Successful Hire NPC
        long deadline = HEUtils.GetTimeStamp() + (HESingleton<SkillManager>.Instance.GetDoubleIncomeSeconds() * 1000);
        UserInfoModel.Instance.SetDoubleIncomeDeadline(deadline);
        // Reopens this window with true, so the next BeforeShowUI builds the confirm layout.
        ShowUI(true);
        HESingleton<AudioManager>.Instance.PlaySound(NormalSoundType.Pray);
        break;
      // Skipped and failed videos grant nothing, and the window stays hidden.
      case ShowResult.Skipped:
        break;
      case ShowResult.Failed:
        break;
    }
  }
  public void HireWithoutVideo()
  {
    // In the confirm layout this does nothing. Otherwise the hire button replaces the video
    // button, and Update then stops changing the video button.
    if (!m_VideoShowConfirm)
    {
      m_BtnVideo.gameObject.SetActive(false);
      m_BtnHire.gameObject.SetActive(true);
    }
  }
  public bool IsOpen()
  {
    return gameObject.activeInHierarchy;
  }
}
