/*
 * Checks Controller's saved values, and the stored form behind KTPlayerPrefs, in the car selection
 * scene, each test starting from the empty save that Session leaves.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The saved game: Controller's values over KTPlayerPrefs' stored form.
/// </summary>
public class SavedGameTests : Session
{
	public SavedGameTests() : base(Scenes.CarSelection)
	{
	}

	[Fact]
	public void TotalMoneyOnlyGrowsWhileSpendingClampsAvailableMoneyAtZero()
	{
		// Total money counts every credit and never drops. Available money stops at 0 when 500 is
		// spent from 200.
		Controller.UpdateMoney(300);
		Controller.DeductMoney(100);
		Assert.Equal((300, 200), (Controller.GetTotalMoney(), Controller.GetAvailableMoney()));
		Controller.DeductMoney(500);
		Assert.Equal((300, 0), (Controller.GetTotalMoney(), Controller.GetAvailableMoney()));
	}

	[Fact]
	public void IntsAndLongsAreStoredAsHashDollarValueUnderHashedKeys()
	{
		// The key is the name's hash followed by the name. The value is the value's hash, then $,
		// then the value. An int's hash is the int itself, so 250 is stored as 250$250.
		KTPlayerPrefs.SetInt("cash", 250);
		Assert.Equal("250$250", PlayerPrefs.GetString("cash".GetHashCode() + "cash"));
		// A long outside the int range has a hash that differs from its digits, and it still reads
		// back whole.
		KTPlayerPrefs.SetLong("time", 5000000000);
		Assert.Equal(5000000000L.GetHashCode() + "$5000000000", PlayerPrefs.GetString("time".GetHashCode() + "time"));
		Assert.Equal(5000000000, KTPlayerPrefs.GetLong("time"));

		// A stored value without its hash part reads as 0, as does a key that was never set.
		PlayerPrefs.SetString("cash".GetHashCode() + "cash", "250");
		Assert.Equal(0, KTPlayerPrefs.GetInt("cash"));
		Assert.Equal(0, KTPlayerPrefs.GetInt("never set"));
	}

	[Fact]
	public void RecordsUnlocksAndPickupMarksAreKeptPerCar()
	{
		// The jump record, the unlock, collected loot and hit rockets are each kept under the
		// current car number, so car 6 sees none of car 5's.
		Controller.carNumber = 5;
		Controller.UpdateRecordJump(40);
		Controller.UnlockCar();
		Controller.CollectLoot(1, 500);
		Controller.HitRocket(2);
		Controller.carNumber = 6;
		Assert.Equal(0, Controller.GetRecordJump());
		Assert.False(Controller.IsCarUnlocked() || Controller.IsLootCollected(1, 500) || Controller.IsRocketHit(2));
		Controller.carNumber = 5;
		Assert.Equal(40, Controller.GetRecordJump());
		Assert.True(Controller.IsCarUnlocked() && Controller.IsLootCollected(1, 500) && Controller.IsRocketHit(2));
	}

	[Fact]
	public void RepairClipAndStartingPointCycleAndNotificationFlagsToggle()
	{
		// Each read moves the index on: the repair clip cycles over two values and the starting
		// point over three.
		Assert.Equal(new[] { 0, 1, 0 }, new[] { Controller.GetRepairClipIndex(), Controller.GetRepairClipIndex(), Controller.GetRepairClipIndex() });
		Assert.Equal(new[] { 0, 1, 2, 0 }, new[] { Controller.GetStartingPoint(), Controller.GetStartingPoint(), Controller.GetStartingPoint(), Controller.GetStartingPoint() });
		Controller.NotificationScheduled(3);
		Assert.True(Controller.IsNotificationScheduled(3));
		Controller.NotificationUnScheduled(3);
		Assert.False(Controller.IsNotificationScheduled(3));
	}
}
