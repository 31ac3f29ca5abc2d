/*
 * A buy button for a money pack. Awake shows the amount, and when the base class reports a
 * purchase, it opens a message menu and credits the money to GameData.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.IAP;
using WelbeVel.Menus;

public class IAPMoneyProductButton : vg_IAPProductButton
{
	#region non-unity varibles
	[MenuName]
	public int productPurchaseMessage;
	public int money;
	public Text moneyText;
	#endregion
	#region unity calls/methods

	protected override void Awake()
	{
		base.Awake();

		if (moneyText != null)
		{
			moneyText.text = money.ToString();
		}
	}
	
	protected override void ProductPurchase(vg_IAPManagers.IAPProduct product)
	{
		var m = MenuManager.instance.OpenMenu(productPurchaseMessage, false).menu.GetComponent<MessageMenu>();
		m.text.text = "You have received $" + money;
		
		// AddMoney clamps the total at zero and writes it to PlayerPrefs itself.
		GameData.instance.AddMoney(money);

	}
	#endregion
}
