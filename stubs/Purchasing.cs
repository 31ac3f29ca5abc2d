// Stand-in for the billing service (Unity IAP, UnityEngine.Purchasing): every purchase is answered
// unpaid, that is failed, with a reason. Only a test's own call to AnswerPaid makes it answer paid.
using System;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { PaymentDeclined }

    public static class StoreController
    {
        internal static bool paid;

        /// <summary>For tests only: the store answers paid from now on.</summary>
        public static void AnswerPaid() => paid = true;

        public static void InitiatePurchase(string productId, Action onPaid, Action<PurchaseFailureReason> onFailed)
        {
            if (paid) onPaid(); else onFailed(PurchaseFailureReason.PaymentDeclined);
        }
    }
}
