/*
 * Checks that gas-cap balances, rider purchases and highway unlocks are charged correctly and
 * kept. Each test reaches the menu with Title.ToMenu, then acts through CharacterManager.i or
 * Session commands and reads results from PlayerPrefs and the screen text.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules under the store and the picker: the wallet, rider unlocks, highway unlocks
/// and billing.</summary>
public class ProgressTests
{
	[Fact]
	public void WalletNeverGoesBelowZeroAndRidersAreChargedOnceAndKept()
	{
		Title.ToMenu();
		CharacterManager wallet = CharacterManager.i;
		wallet.GiveGasCaps(6000);
		// 6000 caps cannot buy rider 1003, so the unlock must leave it locked and the balance
		// unchanged.
		Assert.False(wallet.CanAffordCharacter(1003));
		wallet.UnlockCharacter(1003);
		Assert.False(wallet.SetCharacter(1003));
		Assert.Equal(6000, wallet.GasCaps);

		Assert.True(wallet.CanAffordCharacter(1001));
		wallet.UnlockCharacter(1001);
		wallet.UnlockCharacter(1001);
		// 6000 − 3500 shows rider 1001 cost 2500, and the second unlock charged nothing.
		Assert.Equal(3500, wallet.GasCaps);

		Title.Restart();
		// Restart replaces the manager, so the old reference is stale; what follows must come from
		// saved prefs.
		wallet = CharacterManager.i;
		Assert.Equal(3500, wallet.GasCaps);
		Assert.True(wallet.CharacterIsUnlocked(1001));
		Assert.False(wallet.CharacterIsUnlocked(1003));
		Assert.Contains("Gas Caps: 3,500", Session.Screen());
		// Spending 5000 of 3500 must leave the stored balance at zero.
		wallet.SpendCaps(5000);
		Assert.Equal(0, PlayerPrefs.GetInt("GasCaps"));
	}

	[Fact]
	public void LockedHighwayDeclinedOrUnaffordableIsRevertedAndCostsNothing()
	{
		Title.ToMenu(1000);
		Session.Run("tap Start Button", "wait 2", "tap Highway Icon 3", "wait 0.5", "tap Cancel Button", "wait 0.5");
		string picker = Session.Screen();
		Assert.DoesNotContain("Buy Highway", picker);
		Assert.Contains("Highway Name: Coastal Highway", picker);
		Assert.Equal(1001, HighwayManager.i.CurrentHighwayPrefab.id);

		Session.Run("tap Highway Icon 3", "wait 0.5", "tap Button 1", "wait 0.5");
		string screen = Session.Screen();
		Assert.Contains("Title: Buy Gas Caps", screen);
		Assert.Contains("Highway 3 locked", screen);
		Assert.Equal(1001, HighwayManager.i.CurrentHighwayPrefab.id);
		Assert.Equal(1000, PlayerPrefs.GetInt("GasCaps"));
		// The 1001 default lets a missing key pass too.
		Assert.Equal(1001, PlayerPrefs.GetInt("Highway", 1001));
		Assert.Equal("", PlayerPrefs.GetString("UnlockedHighways"));
	}

	[Fact]
	public void APaidGasCapPackGivesItsCaps()
	{
		Title.ToMenu();
		Session.Run("tap Store Button", "wait 2.5", "tap Get Gas Caps Button", "wait 0.5");
		GoogleIAB.testPurchaseSucceeds = true;
		try { Session.Run("tap Button 2", "wait 1"); }
		finally { GoogleIAB.testPurchaseSucceeds = false; }
		Assert.Equal(10000, PlayerPrefs.GetInt("GasCaps"));
		Assert.Contains("Store Gas Caps: 10,000", Session.Screen());
	}
}
