/*
 * Drives the in-app purchase manager through a booted game and checks the dialog or callback that
 * each store outcome leads to. UnityPurchasing.nextAnswer chooses how the store answers the next
 * purchase. The static store controller is cleared before every test and again mid-test, so the
 * manager can be reached before any store is ready.
 */
using System.Reflection;
using UnityEngine.Purchasing;
using Xunit;

public class PurchaseTests : GameTest
{
    /// <summary>The store's controller is static; each test's manager sets it up anew.</summary>
    public PurchaseTests()
    {
        forgetStore();
    }

    static void forgetStore()
    {
        // Reflection finds the private static field by name, so renaming the field makes GetField
        // return null and SetValue throw.
        typeof(UnityIAPManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    [Fact]
    public void AnUnpaidOrUnknownPurchaseShowsTheErrorDialog()
    {
        Program.Boot(99, 30);
        Tap("UnityIAPManager.BuyConsumable 1");
        Assert.Equal("The purchase failed.", Dialog());
        // Tapping OK first dismisses the earlier dialog, so the message checked next belongs to
        // product 9 alone.
        Tap("StateDialog.OkButtonEvent");
        Tap("UnityIAPManager.BuyConsumable 9");
        Assert.Equal("The purchase failed.", Dialog());
    }

    [Fact]
    public void APaidPurchaseRunsTheActionOnceAndACancelledOneSaysSo()
    {
        Program.Boot(99, 30);
        var iap = SingletonMonoBehaviour<UnityIAPManager>.Instance;
        var runs = 0;
        iap.action = () => runs++;
        UnityPurchasing.nextAnswer = StoreAnswer.Paid;
        iap.BuyConsumable("2");
        Assert.Equal(1, runs);
        // After one paid purchase the action has run exactly once and been cleared, and no dialog
        // is left open.
        Assert.Null(iap.action);
        Assert.Null(SingletonMonoBehaviour<StateDialog>.Instance);
        UnityPurchasing.nextAnswer = StoreAnswer.Cancelled;
        iap.BuyConsumable("2");
        Assert.Equal("The purchase was cancelled.", Dialog());
    }

    [Fact]
    public void RestoreIsNotSupportedOffApplePlatforms()
    {
        Program.Boot(99, 30);
        Tap("UnityIAPManager.RestorePurchases");
        Assert.Equal("Not supported on this platform.", Dialog());
    }

    [Fact]
    public void BuyingBeforeSetUpAndAFailedSetUpEachShowTheirDialog()
    {
        Program.Boot(99, 30);
        var iap = SingletonMonoBehaviour<UnityIAPManager>.Instance;
        forgetStore();
        iap.BuyConsumable("1");
        // With no store controller the purchase stops at the (1) message. Calling Initialize
        // directly afterwards ends in the (3) message instead.
        Assert.Equal("Failed to prepare shop.(1)", Dialog());
        Tap("StateDialog.OkButtonEvent");
        UnityPurchasing.Initialize(iap, ConfigurationBuilder.Instance(StandardPurchasingModule.Instance()));
        Assert.Equal("Failed to prepare shop.(3)", Dialog());
    }
}
