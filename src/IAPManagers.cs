/*
 * Extends the IAP manager. A failed purchase opens a message menu showing the error text. A
 * completed purchase turns ads off for whatever product is passed and saves that choice.
 */
using UnityEngine;
using WelbeVel.IAP;
using UnityEngine.SceneManagement;
using WelbeVel.Menus;
using WelbeVel;

public class IAPManagers : vg_IAPManagers
{
	#region non-unity varibles
	
	[MenuName]
	public int failPurchaseMenu;
	
	#endregion

	protected override void FailPurchaseProduct(string errorMessage, IAPProduct product)
	{		base.FailPurchaseProduct(errorMessage, product);
		var m = MenuManager.instance.OpenMenu(failPurchaseMenu, false, true ).menu.GetComponent<MessageMenu>();
		m.text.text = errorMessage;
	}
	protected override void ProductPurchase(IAPProduct product)
	{

		base.ProductPurchase(product);
			GameData.instance.noAds = true;
			LoadingScreen.instance.EnableAd = false;
			
			// Save is needed because noAds is set directly here, and only Save writes it to
			// PlayerPrefs.
			GameData.instance.Save();
		

	}
}
