/*
 * Buys the coin, money and no-ads products through their button components, then checks what
 * GameData and the loading screen's ad flag end up with. By default the store declines payment:
 * the failure text shows and nothing is credited. StoreController.AnswerPaid makes later purchases
 * succeed.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>In-app purchases through the billing stand-in.</summary>
public class PurchaseTests : GameTest
{
    static string Message(string menu) => Get<Text>(menu).text;

    [Fact]
    public void TheButtonsShowTheirAmountsAndAnUnpaidPurchaseCreditsNothing()
    {
        Run("wait 2.5");
        // The buttons show the pack sizes, 10 coins and 5000 money.
        Assert.Equal(("10", "5000"), (Get<Text>("CoinsButton").text, Get<Text>("MoneyButton").text));
        Run("call CoinsButton IAPCoinsProductButton.BuyProduct");
        Assert.True(Obj("PurchaseFailed").activeSelf);
        Assert.Equal("The purchase failed: PaymentDeclined", Message("PurchaseFailed"));
        // Declined money and no-ads purchases leave the three values at their starting 10, 0 and
        // false, with ads still enabled.
        Run("call MoneyButton IAPMoneyProductButton.BuyProduct", "call NoAdsButton vg_IAPProductButton.BuyProduct");
        Assert.Equal((10, 0, false), (GameData.instance.totalCoins, GameData.instance.totalmoney, GameData.instance.noAds));
        Assert.True(LoadingScreen.instance.EnableAd);
    }

    [Fact]
    public void APaidPurchaseCreditsThePackAndTurnsAdsOff()
    {
        Run("wait 2.5");
        StoreController.AnswerPaid();
        // A paid coin pack adds 10 to the starting 10, turns ads off, and stores noAds as 1.
        Run("call CoinsButton IAPCoinsProductButton.BuyProduct");
        Assert.Equal("You have received 10 rewind", Message("Purchased"));
        Assert.Equal(20, GameData.instance.totalCoins);
        Assert.True(GameData.instance.noAds);
        Assert.False(LoadingScreen.instance.EnableAd);
        Assert.Equal(1, PlayerPrefs.GetInt("noAds"));
        Run("call MoneyButton IAPMoneyProductButton.BuyProduct");
        // The money pack credits 5000 and names the amount with a dollar sign.
        Assert.Equal("You have received $5000", Message("Purchased"));
        Assert.Equal(5000, GameData.instance.totalmoney);
    }
}
