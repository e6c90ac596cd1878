/*
 * Confirmation panel whose OK button closes it and resumes sailing, but only when no pirate attack
 * is in progress and the main ship's status is still sailing.
 */
using UnityEngine;
using UnityEngine.UI;


public class MermaidCallbackUI : BaseUI
{
    [SerializeField]
    private Button m_BtnOK;

	private void Start()
	{
        m_BtnOK.onClick.AddListener(() =>
        {
            HideUI();
            RestartSail();
        });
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
