/*
 * Offers the mermaid's blessing: the player can cancel, watch an ad, or accept without an ad when
 * the skill manager allows it. The ad callback and the no-ad button both end in HandleVideoResult.
 * On a finished result it halves the remaining route distance, ends any storm and opens the
 * callback panel. Cancelling, or an ad that does not finish, resumes sailing instead.
 */
using UnityEngine;
using UnityEngine.UI;


public class MermaidConfirmUI : BaseUI
{
    [SerializeField]
    private Button m_BtnCancel;

	[SerializeField]
	private Button m_BtnVideo;

	[SerializeField]
	private Button m_BtnAccept;
	


	private void Start()
	{
        m_BtnCancel.onClick.AddListener(() =>
        {
            HideUI();
            RestartSail();
        });

		m_BtnVideo.onClick.AddListener(() =>
		{
            HideUINow();
			AdManager.Instance.ShowAdVideo(HandleVideoResult, DCVideoAdsFrom.Mermaid);
		});

		m_BtnAccept.onClick.AddListener(() => 
		{
			HideUI();
			HESingleton<SkillManager>.Instance.UseMermaidNoVideo();
			HandleVideoResult(ShowResult.Finished);
		});
	}

    private void Update()
    {
        // Checked every frame, so the video button can only be clicked while an ad is ready to
        // play.
        m_BtnVideo.interactable = AdManager.Instance.IsVideoReady();
    }


	protected override void BeforeShowUI(params object[] args)
	{
		ChangeUIOpenType(EUIOpenType.FROM_CENTER);
		
		// Exactly one of the video and accept buttons is shown, depending on whether a use without
		// a video is available.
		if (HESingleton<SkillManager>.Instance.CanMermaidEffectWithoutVideo())
		{
            VoyageTools.SetGameObjectActive(m_BtnVideo.gameObject, false);
            VoyageTools.SetGameObjectActive(m_BtnAccept.gameObject,  true);
		}
		else
		{
            VoyageTools.SetGameObjectActive(m_BtnVideo.gameObject, true);
            VoyageTools.SetGameObjectActive(m_BtnAccept.gameObject, false);
		}
	}


    protected override void AfterShowUI(params object[] args)
    {
        DCManager.ShowVideoAdsBtn(DCVideoAdsFrom.Mermaid);
    }

	private void HandleVideoResult(ShowResult result)
	{

		var mainShipInfo = MainShipModel.Instance.MainShipInfo;
		// If the ship is no longer sailing, the result is dropped, so neither the blessing nor a
		// sail restart happens.
		if (mainShipInfo.Status != EShipStatus.SAILING)
			return;

		if (result == ShowResult.Finished)
		{
			// Halves the distance left on the route; for example, 800 remaining becomes 400.
			mainShipInfo.CurrentRoute.RemainDistance /= 2;
			MainShipModel.Instance.EventEffected(EEvent.MERMAID_EVENT);
			SailingIncidentManager.Instance.EndIncidentEvent(EEvent.STORM_EVENT);
            LogModel.Instance.AddLog(ELogType.MERMAID_BLESS, ELogCategory.ON_LINE);

            UIManager.Instance.ShowUI(EUIType.MERMAID_CALLBACK_UI);
			HESingleton<AudioManager>.Instance.PlaySound(NormalSoundType.MermaidSuccess);
        }
		else
		{
			RestartSail();
		}
		
	}


	private void RestartSail()
	{
        bool onEvent = SailingIncidentManager.Instance.IsInIncidentProgress(EEvent.PIRATE_ATTACK_EVENT);
        if (onEvent)
            return;

		var mainShipInfo = MainShipModel.Instance.MainShipInfo;
		if (mainShipInfo.Status != EShipStatus.SAILING)
			return;

        MainShipModel.Instance.RestartSail();
	}

}
