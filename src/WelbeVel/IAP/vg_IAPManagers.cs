/*
 * Starts purchases with the billing service and sends the answer on. On success the product's own
 * onPurchased callback runs first and then this manager's ProductPurchase. On failure,
 * FailPurchaseProduct logs the reason. Awake stores the latest manager in a static field, which
 * product buttons use to reach it.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace WelbeVel.IAP
{
  /// <summary>
  /// Buys products through the billing service and reports the answer to itself and to the product's
  /// button.
  /// </summary>
  public class vg_IAPManagers : MonoBehaviour
  {
    public class IAPProduct
    {
      public string productId;
      public Action<IAPProduct> onPurchased;
    }

    public static vg_IAPManagers instance;

    private void Awake()
    {
      instance = this;
    }

    public void BuyProduct(IAPProduct product)
    {
      StoreController.InitiatePurchase(product.productId, delegate
      {
        product.onPurchased(product);
        ProductPurchase(product);
      }, delegate (PurchaseFailureReason reason)
      {
        FailPurchaseProduct("The purchase failed: " + reason, product);
      });
    }

    protected virtual void FailPurchaseProduct(string errorMessage, IAPProduct product)
    {
      Debug.LogWarning(product.productId + ": " + errorMessage);
    }

    protected virtual void ProductPurchase(IAPProduct product)
    {
      Debug.Log("Purchased " + product.productId);
    }
  }
}
