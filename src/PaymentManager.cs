using System;
using Billing;

/// <summary>
/// The in-app purchases, paid through the store.
/// </summary>
public static class PaymentManager
{
    public static void RequestPayment(PurchaseID purchaseId, Action<PurchaseID, PurchaseResult> callback)
    {
        Store.Purchase(purchaseId.ToString(), paid =>
        {
            callback(purchaseId, paid ? PurchaseResult.Success : PurchaseResult.Failed);
        });
    }
}
