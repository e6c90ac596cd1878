/*
 * Every frame, tracks the main ship's speed-up count while it is sailing or under pirate attack,
 * and shows a gauge whose pointer turns to a matching angle. The first reading after a reset only
 * sets the pointer, without showing the panel. Later changes scale the panel in, rotate the
 * pointer and then shrink the panel away.
 */
using UnityEngine;
using DG.Tweening;

public class SpeedPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Panel;

	[SerializeField]
	private GameObject m_Pointer;

	[SerializeField]
	private GameObject m_Bubble;

    private static float m_MaxSpeedUps = 5;
    private float m_Angle = 0;

    /// <summary>
    /// -1 means there has been no reading since the ship last left the sailing states.
    /// </summary>
    private float m_CurrentSpeedUps = -1;

	#region mono

	private void Update()
	{
        MainShipInfo mainShipInfo = MainShipModel.Instance.MainShipInfo;
        if (mainShipInfo.Status != EShipStatus.SAILING
            && mainShipInfo.Status != EShipStatus.SAIL_PIRATE_ATTACK)
        {
            m_CurrentSpeedUps = -1;
            HideSpeedPanel();
            m_Pointer.GetComponent<Transform>().eulerAngles = new Vector3(0, 0, 90);
			  return;
        }

        float speedUps = mainShipInfo.GetSpeedUps(0);
        if (speedUps == m_CurrentSpeedUps)
            return;

        m_Angle = CalculateAngle(speedUps);

        if (m_CurrentSpeedUps == -1)
        {
            m_Pointer.GetComponent<Transform>().eulerAngles = new Vector3(0f, 0f, m_Angle);
            m_CurrentSpeedUps = speedUps;
            HideSpeedPanel();
        }
        else
        {
            m_CurrentSpeedUps = speedUps;

            SpeedPanelShowAnimation();
        }
	}

    #endregion
    private void SpeedPanelShowAnimation()
    {
        ShowSpeedPanel();
        gameObject.transform.DOKill(false);
        gameObject.transform.localScale = Vector3.zero;

        gameObject.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutQuart)
        .OnComplete(() =>
        {
            // m_Angle is read when the scale-in finishes, so any newer value set in the meantime
            // is the one used.
            m_Pointer.transform.DORotate(new Vector3(0, 0, m_Angle), 1.0f)
            .OnComplete(() =>
            {
                gameObject.transform.DOScale(Vector3.zero, 0.5f)
                .SetEase(Ease.InQuart)
                .SetDelay(1.0f);
            });
        });
    }

    private void HideSpeedPanel()
    {
        m_Panel.SetActive(false);
        m_Pointer.SetActive(false);
	    m_Bubble.SetActive(false);
    }

    private void ShowSpeedPanel()
    {
        m_Panel.SetActive(true);
        m_Pointer.SetActive(true);
        m_Bubble.SetActive(true);
    }

    private float CalculateAngle(float speedUps)
    {
        // With 5 as the maximum, each speed-up is worth 180/6 = 30 degrees, so 0 gives 90, 3 gives
        // 0 and 5 gives -60.
        return  90 - (180/(m_MaxSpeedUps + 1))*speedUps;
    }
}
