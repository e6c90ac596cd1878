using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks whether to watch a video for an award. OK plays the video: a finished video calls the OK
/// listeners, any other result the cancel listeners, as the cancel button does. Listeners are
/// dropped once one side is called.
/// </summary>
public class VideoOkCancelPopWindow : BaseUI
{
    [SerializeField] private Text m_TextContent;
    [SerializeField] private Button m_BtnOk;
    [SerializeField] private Text m_TextOk;
    [SerializeField] private Button m_BtnCancel;
    [SerializeField] private Text m_TextCancel;

    private DCVideoAdsFrom m_VideoAdsFrom;
    private Action m_OkListener;
    private Action m_CancelListener;

    private void Start()
    {
        m_BtnOk.onClick.AddListener(() =>
        {
            HideUINow();
            AdManager.Instance.ShowAdVideo(HandleVideoResult, m_VideoAdsFrom);
        });
        m_BtnCancel.onClick.AddListener(() =>
        {
            HideUI();
            Answer(false);
        });
    }

    /// <summary>
    /// Checked every frame, because ad availability can change while the popup is open.
    /// </summary>
    private void Update()
    {
        m_BtnOk.interactable = AdManager.Instance.IsVideoReady();
    }

    protected override void AfterShowUI(params object[] args)
    {
        DCManager.ShowVideoAdsBtn(m_VideoAdsFrom);
    }

    public void SetVideoAdsFrom(DCVideoAdsFrom from)
    {
        m_VideoAdsFrom = from;
    }

    public void DisplayContent(string contentKey, string cancelKey, string okKey)
    {
        m_TextContent.text = HESingleton<Localizatron>.Instance.Translate(contentKey);
        m_TextCancel.text = HESingleton<Localizatron>.Instance.Translate(cancelKey);
        m_TextOk.text = HESingleton<Localizatron>.Instance.Translate(okKey);
    }

    public void AddOkListener(Action listener)
    {
        m_OkListener += listener;
    }

    public void AddCancelListener(Action listener)
    {
        m_CancelListener += listener;
    }

    private void HandleVideoResult(ShowResult result)
    {
        Answer(result == ShowResult.Finished);
    }

    private void Answer(bool ok)
    {
        Action listener = ok ? m_OkListener : m_CancelListener;
        m_OkListener = null;
        m_CancelListener = null;
        if (listener != null)
        {
            listener();
        }
    }
}
