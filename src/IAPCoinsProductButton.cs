/*
 * A buy button for a coin pack. Awake shows the pack's coin count, and when the base class reports
 * a purchase, it opens a message menu and adds the coins to GameData, whose totalCoins setter
 * stores them.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.IAP;
using WelbeVel.Menus;

public class IAPCoinsProductButton : vg_IAPProductButton
{

	#region non-unity varibles
	[MenuName]
	public int productPurchaseMessage;
	public int coins;
	public Text coinsText;
	#endregion
	#region unity calls/methods

	protected override void Awake()
	{
		base.Awake();

		if (coinsText != null)
		{
			coinsText.text = coins.ToString();
		}
	}
	
	protected override void ProductPurchase(vg_IAPManagers.IAPProduct product)
	{
		// The opened menu must carry a MessageMenu component; its text is replaced with the reward
		// line.
		var m = MenuManager.instance.OpenMenu(productPurchaseMessage, false).menu.GetComponent<MessageMenu>();
		m.text.text = "You have received " + coins + " rewind";
		
		
		GameData.instance.totalCoins += coins;

	}
	#endregion
}
