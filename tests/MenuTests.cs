/*
 * Loads the car selection scene and checks the menu's stats panel, the rewarded video with its
 * popup, and sharing. Each test writes its values through Controller first, then shows the panel
 * and reads its labels.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Session
{
	MenuScene menu;

	/// <summary>
	/// Because this scene is not gameplay, Begin leaves the gameplay fields unset, and menu holds
	/// the scene's parts.
	/// </summary>
	public MenuTests() : base(Scenes.CarSelection)
	{
		menu = Scenes.Menu;
	}

	[Fact]
	public void TotalStatsShowsTotalsInMetresOrKilometresAndBestsOverAllCars()
	{
		// Totals show in km only above 1000 m: 2345 shows as 2.3 km, 1000 stays 1000 m, and 1001
		// becomes 1.0 km.
		Controller.UpdateTotalDistance(2345);
		Controller.UpdateTotalJump(1000);
		Controller.UpdateTotalDrift(1001);
		// Records set under cars 22 and 3 both show as bests, whatever car is current.
		Controller.carNumber = 22;
		Controller.UpdateRecordJump(250);
		Controller.carNumber = 3;
		Controller.UpdateRecordDrift(40);
		Controller.UpdateMoney(500);
		// Cash earned keeps the full 500, while cash available drops to 300.
		Controller.DeductMoney(200);

		menu.stats.Show(true);
		Assert.Equal("Distance Travelled: 2.3 km", menu.stats.totalDistanceText.text);
		Assert.Equal("Total Jump: 1000 m", menu.stats.totalJumpText.text);
		Assert.Equal("Total Drift: 1.0 km", menu.stats.totalDriftText.text);
		Assert.Equal("Best Jump: 250 m", menu.stats.bestJumpText.text);
		Assert.Equal("Best Drift: 40 m", menu.stats.bestDriftText.text);
		Assert.Equal("Cash Earned: $500", menu.stats.cashEarnedText.text);
		Assert.Equal("Cash Available: $300", menu.stats.cashAvailableText.text);
		Assert.True(menu.stats.Showing());

		menu.stats.Show(false);
		Assert.False(menu.stats.Showing());
	}

	[Fact]
	public void RewardedVideoPaysAndThePopupButtonHidesThePopup()
	{
		// A ready video pays 800 at once and updates the cash label. Its button stays hidden until
		// the popup closes.
		menu.purchases.WatchVideoPressed();
		Assert.Equal(800, Controller.GetAvailableMoney());
		Assert.Equal("$ 800", menu.carSelection.cashLabel.text);
		Assert.Equal("Video Completed, You Earned $800.", menu.popup.msgText.text);
		Assert.False(menu.purchases.watchVideoButton.activeSelf);

		menu.popup.Button1Pressed();
		Assert.False(menu.popup.IsVisible());
		Assert.True(menu.purchases.watchVideoButton.activeSelf);
	}

	[Fact]
	public void NoVideoReadyShowsNotAvailableAndPaysNothing()
	{
		// With no ad ready, nothing is paid, but the popup still shows and the button is hidden.
		AdManager.adsReady = false;
		menu.purchases.WatchVideoPressed();
		Assert.True(menu.popup.IsVisible());
		Assert.Equal("Video Not Available, Try Again Later", menu.popup.msgText.text);
		Assert.False(menu.purchases.watchVideoButton.activeSelf);
		Assert.Equal(0, Controller.GetAvailableMoney());
	}

	[Fact]
	public void ShareDoesNothingOffIos()
	{
		Assert.Null(Record.Exception(() => menu.share.ShowView("Look at my jump")));
	}
}
