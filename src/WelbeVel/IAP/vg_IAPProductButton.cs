using UnityEngine;

namespace WelbeVel.IAP
{
  /// <summary>
  /// A shop button for one product; its UI button calls BuyProduct.
  /// </summary>
  public class vg_IAPProductButton : MonoBehaviour
  {
    public string productId;

    private vg_IAPManagers.IAPProduct product;

    protected virtual void Awake()
    {
      product = new vg_IAPManagers.IAPProduct { productId = productId, onPurchased = ProductPurchase };
    }

    public void BuyProduct()
    {
      vg_IAPManagers.instance.BuyProduct(product);
    }

    /// <summary>
    /// Called once the product is bought.
    /// </summary>
    protected virtual void ProductPurchase(vg_IAPManagers.IAPProduct product)
    {
      Debug.Log("Product bought: " + product.productId);
    }
  }
}
