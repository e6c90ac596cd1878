// Stand-in for the app store's billing that the game's PaymentManager calls: a purchase answers unpaid at the next frame tick; only a test that sets TestPays makes it pay.
using System;
using UnityEngine;

namespace Billing
{
    public static class Store
    {
        public static bool TestPays;

        public static void Purchase(string productId, Action<bool> onDone)
        {
            bool paid = TestPays;
            Debug.Log("Store: purchase of " + productId + (paid ? " paid" : " not paid"));
            NextFrame.Post(() => onDone(paid));
        }
    }
}
