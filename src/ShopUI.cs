/*
 * Wires each diamond pack button to a payment request with its own PurchaseID, and all of them
 * share one completion callback. On success the callback maps the PurchaseID back to a diamond
 * count and its button, credits the diamonds through UserInfoModel, and plays the collect effect
 * starting from that button's screen position. The close button only hides the UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopUI : BaseUI
{
    [SerializeField]
    private Button m_BtnClose;

    [SerializeField]
    private Button m_BtnDiamonds100;

    [SerializeField]
    private Button m_BtnDiamonds220;

    [SerializeField]
    private Button m_BtnDiamonds1200;

    [SerializeField]
    private Button m_BtnDiamonds3000;

    [SerializeField]
    private Button m_BtnDiamonds20000;
    // Use this for initialization
    void Start()
    {
        m_BtnClose.onClick.AddListener(delegate { HideUI(); });
        m_BtnDiamonds100.onClick.AddListener(delegate { PaymentManager.RequestPayment(PurchaseID.Diamond100, OnPaymentComplete); });
        m_BtnDiamonds220.onClick.AddListener(delegate { PaymentManager.RequestPayment(PurchaseID.Diamond220, OnPaymentComplete); });
        m_BtnDiamonds1200.onClick.AddListener(delegate { PaymentManager.RequestPayment(PurchaseID.Diamond1200, OnPaymentComplete); });
        m_BtnDiamonds3000.onClick.AddListener(delegate { PaymentManager.RequestPayment(PurchaseID.Diamond3000, OnPaymentComplete); });
        m_BtnDiamonds20000.onClick.AddListener(delegate { PaymentManager.RequestPayment(PurchaseID.Diamond20000, OnPaymentComplete); });
    }

    /// <summary>
    /// Any result other than Success changes nothing.
    /// </summary>
    private void OnPaymentComplete(PurchaseID purchase, PurchaseResult result)
    {
        if (result == PurchaseResult.Success)
        {
            int diamondNum = 0;
            Vector3 btnPos = Vector3.zero;
            switch (purchase)
            {
                case PurchaseID.Diamond100:
                    diamondNum = 100;
                    btnPos = m_BtnDiamonds100.transform.position;
                    break;
                case PurchaseID.Diamond220:
                    diamondNum = 220;
                    btnPos = m_BtnDiamonds220.transform.position;
                    break;
                case PurchaseID.Diamond1200:
                    diamondNum = 1200;
                    btnPos = m_BtnDiamonds1200.transform.position;
                    break;
                case PurchaseID.Diamond3000:
                    diamondNum = 3000;
                    btnPos = m_BtnDiamonds3000.transform.position;
                    break;
                case PurchaseID.Diamond20000:
                    diamondNum = 20000;
                    btnPos = m_BtnDiamonds20000.transform.position;
                    break;
                // A PurchaseID without a case here grants no diamonds and plays no effect.
                default:
                    return;
            }
            UserInfoModel.Instance.AddDiamonds(diamondNum, true, false);
            // The button's world position is converted through the UI camera into a screen point.
            // For example, a Diamond220 purchase adds 220 diamonds and starts the effect over the
            // 220 button.
            Vector3 screenPoint = HESingleton<CameraManager>.Instance.WorldToScreenPointInUICamera(btnPos);
            HESingleton<CoinDiamondAniController>.Instance.PlayGetCoinDiamondEffect(screenPoint, false, diamondNum);
        }
    }
}
