/*
 * Drives the store screen through host commands and checks both the printed screen and the saved
 * PlayerPrefs values. Each test enters through OpenStore, which builds a fresh data folder with an
 * optional gas cap balance and then taps into the store, so no test sees another's purchases.
 * Commands are followed by waits so transitions finish before Session.Screen is read.
 */
using UnityEngine;
using Xunit;

public class StoreTests
{
	/// <summary>
	/// The 2.5 second wait lets the store transition complete; with gasCaps of zero the wallet is
	/// just the empty fresh folder.
	/// </summary>
	static void OpenStore(int gasCaps = 0)
	{
		Title.ToMenu(gasCaps);
		Session.Run("tap Store Button", "wait 2.5");
	}

	[Fact]
	public void StoreBrowsesCategoriesAndRidersAndPreviewsSkins()
	{
		OpenStore();
		string screen = Session.Screen();
		Assert.Contains("Category Name: - Street Riders -", screen);
		Assert.Contains("Rider Name Text: Rusty", screen);
		Assert.DoesNotContain("Start Button", screen);

		// One tap on the rider button and two on the bike button step each skin index up from 0,
		// so body index 1 shows the texture named 2 and bike index 2 the one named 3: saved
		// indices count from zero while texture names count from one.
		Session.Run("tap Customize Rider Button", "wait 0.3", "tap Customize Bike Button", "wait 0.3", "tap Customize Bike Button", "wait 0.3");
		AnimatedMotorcycle bike = TitleManager.i.AnimatedMotorcycle;
		Assert.Equal("Rusty Body 2", bike.bikerRenderer.material.mainTexture.name);
		Assert.Equal("Rusty Bike 3", bike.bikeRenderer.material.mainTexture.name);
		Assert.Equal(1, PlayerPrefs.GetInt("BodySkin-1000"));
		Assert.Equal(2, PlayerPrefs.GetInt("BikeSkin-1000"));

		Session.Run("tap Next Category Button", "wait 0.5", "tap Rider Icon 2", "wait 0.5");
		screen = Session.Screen();
		Assert.Contains("Category Name: - Legends -", screen);
		Assert.Contains("Rider Name Text: Duke", screen);
		Assert.Contains("Unlock Cost: 25,000", screen);
		// Viewing a locked rider must not change the saved selection, which keeps its default of
		// 1000.
		Assert.Equal(1000, PlayerPrefs.GetInt("SelectedCharacter", 1000));

		Session.Run("tap Settings Button", "wait 0.5");
		Assert.Contains("Title: Settings", Session.Screen());
		// Back needs a 3 second wait to reach the main menu with the store gone.
		Session.Run("tap Done Button", "wait 0.5", "tap Back Button", "wait 3");
		screen = Session.Screen();
		Assert.DoesNotContain("Title: Settings", screen);
		Assert.DoesNotContain("Category Name", screen);
		Assert.Contains("Start Button: Start", screen);
	}

	[Fact]
	public void RiderIsUnlockedForGasCapsAfterAConfirmAndRidesNext()
	{
		OpenStore(3000);
		// The first Legends rider costs more than the 3000 caps, so the shortage dialog appears,
		// and cancelling leaves the wallet untouched.
		Session.Run("tap Next Category Button", "wait 0.5", "tap Rider Icon 1", "wait 0.5", "tap Unlock Button", "wait 0.5");
		string screen = Session.Screen();
		Assert.Contains("Title: Not Enough Gas Caps", screen);
		Session.Run("tap Cancel Button", "wait 0.5");
		Assert.Equal(3000, PlayerPrefs.GetInt("GasCaps"));

		Session.Run("tap Previous Category Button", "wait 0.5", "tap Rider Icon 2", "wait 0.5", "tap Unlock Button", "wait 0.5");
		Assert.Contains("unlock this rider for 2,500", Session.Screen().Replace("\n", " "));
		// Confirming takes 3000 - 2500 = 500 caps and selects the new rider, saved as 1001.
		Session.Run("tap Button 1", "wait 0.5");
		screen = Session.Screen();
		Assert.Contains("Store Gas Caps: 500", screen);
		Assert.DoesNotContain("Unlock Now", screen);
		Assert.Equal(500, PlayerPrefs.GetInt("GasCaps"));
		Assert.Equal(1001, PlayerPrefs.GetInt("SelectedCharacter"));

		// Switching between owned riders only changes the selection; the balance stays at 500, so
		// no second charge is made.
		Session.Run("tap Rider Icon 1", "wait 0.5");
		Assert.Equal(1000, PlayerPrefs.GetInt("SelectedCharacter"));
		Session.Run("tap Rider Icon 2", "wait 0.5");
		Assert.Equal(1001, PlayerPrefs.GetInt("SelectedCharacter"));
		Assert.Equal(500, PlayerPrefs.GetInt("GasCaps"));
	}

	[Fact]
	public void BoostsAreBoughtForGasCapsOrAVideo()
	{
		OpenStore(600);
		// The fresh folder holds 3 boosts, since buying 10 brings the total to 13, and 600 - 500
		// leaves 100 caps.
		Session.Run("tap Boost Tanks Button", "wait 0.5", "tap Boost Icon 2", "wait 0.5");
		Assert.Contains("Would you like to get 10 boosts for 500 Gas Caps?", Session.Screen());
		Session.Run("tap Button 1", "wait 0.5");
		Assert.Contains("Store Boost Tanks: 13", Session.Screen());
		Assert.Equal(13, PlayerPrefs.GetInt("Boosts"));
		Assert.Equal(100, PlayerPrefs.GetInt("GasCaps"));

		// With 100 caps the 5,000 pack only opens the shortage dialog.
		Session.Run("tap Boost Icon 3", "wait 0.5");
		Assert.Contains("don't have the 5,000 gas caps", Session.Screen().Replace("\n", " "));
		Session.Run("tap Cancel Button", "wait 0.5");

		// The video reward adds 2 boosts (13 to 15) without spending caps; the 2 second wait
		// covers the reward flow.
		Session.Run("tap Boost Icon 1", "wait 2");
		Assert.Contains("Title: Boost Reward", Session.Screen());
		Assert.Equal(15, PlayerPrefs.GetInt("Boosts"));
		Assert.Equal(100, PlayerPrefs.GetInt("GasCaps"));
	}

	[Fact]
	public void GasCapPacksGoThroughBillingWhichTakesNoPaymentAndOffersAreShown()
	{
		OpenStore();
		Session.Run("tap Get Gas Caps Button", "wait 0.5");
		Assert.Contains("Button 1: 1,000 Caps for $0.99", Session.Screen());
		// The purchase is only logged: the dialog closes but the balance stays 0, so billing
		// credits nothing in this run.
		string log = Title.Logged("tap Button 1", "wait 1");
		Assert.Contains("[billing] purchase of 1k_gas_caps", log);
		Assert.DoesNotContain("Buy Gas Caps", Session.Screen());
		Assert.Equal(0, PlayerPrefs.GetInt("GasCaps"));
		Assert.Contains("Store Gas Caps: 0", Session.Screen());

		Session.Run("tap Get Gas Caps Button", "wait 0.5");
		// The offers button writes the offer wall log line and closes the gas cap dialog.
		log = Title.Logged("tap Offers Button", "wait 0.5");
		Assert.Contains("[offers] showing the offer wall", log);
		Assert.DoesNotContain("Free Gas Caps", Session.Screen());
	}
}
