/*
 * Covers the fuel meter and its pop-up: refills paid in diamonds, by the billing store or by a
 * video, the meter's timed delivery, and a retry that spends a unit. Open sets the meter's units
 * and shows the pop-up through CharacterPopUp.ShowFuelPopUp. It then runs 60 frames and reads the
 * FuelPopUp back from the current pop-up, so it needs a Blackboard from TestHost. Saved results
 * are checked by reloading the Blackboard with Load.
 */
using System;
using UnityEngine;
using Xunit;

public class FuelTests
{
	static FuelPopUp Open(Blackboard _board, int _units)
	{
		_board.gasMeter.units = _units;
		CharacterPopUp.ShowFuelPopUp(_board.gasMeter, () => {});
		Engine.Frames(60);
		// The casts throw InvalidCastException if the current pop-up is not a CharacterPopUp
		// holding a FuelPopUp.
		return (FuelPopUp)((CharacterPopUp)TRN2PopUpManager.Instance.Current).menu;
	}

	static string CurrentText()
	{
		return ((CharacterPopUp)TRN2PopUpManager.Instance.Current).text.text;
	}

	[Fact]
	public void DiamondRefillFillsTakesThePriceAndSavesOrOpensTheCoinsPopUp()
	{
		TestHost.Reset();
		Blackboard board = TestHost.NewBlackboard();
		board.saveGame.money2 = 25;
		PopUpTests.Tap(Open(board, 1).refillDiamondButton);
		board.Load();
		// From 25 diamonds and 1 unit, the reload shows a full tank of 5 units and 15 diamonds, so
		// the refill costs 10.
		Assert.Equal(5, board.gasMeter.GetNumUnits());
		Assert.Equal(15, board.saveGame.money2);

		// With 9 diamonds, one short of that price, the pop-up says so and neither the units nor
		// the diamonds change.
		board.saveGame.money2 = 9;
		PopUpTests.Tap(Open(board, 1).refillDiamondButton);
		Assert.Equal("You don't have enough diamonds.", CurrentText());
		Assert.Equal(1, board.gasMeter.GetNumUnits());
		Assert.Equal(9, board.saveGame.money2);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void UnpaidIAPRefillShowsTheErrorAndLeavesTheTank()
	{
		TestHost.Reset();
		Blackboard board = TestHost.NewBlackboard();
		// refillCostByIAP makes the refill a store purchase, and the product's price string must
		// appear on the button.
		board.gameParams.refillCostByIAP = true;
		BillingStore.AddProduct("refill", "Refill", "$0.99");
		FuelPopUp menu = Open(board, 2);
		Assert.Contains("$0.99", menu.refillIAPButton.GetComponentInChildren<BravoText>().text);
		PopUpTests.Tap(menu.refillIAPButton);
		Engine.Frames(60);
		// Nothing in the test completes the payment, so the pop-up shows the store's error and the
		// tank keeps its 2 units.
		Assert.Equal("Payment was not completed", CurrentText());
		Assert.Equal(2, board.gasMeter.GetNumUnits());
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void CompletedVideoAddsOneSavedUnit()
	{
		TestHost.Reset();
		Blackboard board = TestHost.NewBlackboard();
		PopUpTests.Tap(Open(board, 2).refillVideo);
		Engine.Frames(60);
		board.Load();
		// A completed video adds exactly one unit, from 2 to 3, and closes the pop-up.
		Assert.Equal(3, board.gasMeter.GetNumUnits());
		Assert.Null(TRN2PopUpManager.Instance.Current);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void MeterDeliversOneUnitPerIntervalAndReportsTheWaits()
	{
		DateTime now = new DateTime(2020, 1, 1);
		// The clock is replaced by one the test moves by hand, and the finally block puts the UTC
		// clock back for later tests.
		GasMeter.clock = () => now;
		try
		{
			GasMeter m = new GasMeter();
			m.Consume();
			m.Consume();
			m.Consume();
			// Three Consume calls take a new meter down to 2, so it starts at 5.
			Assert.Equal(2, m.GetNumUnits());
			now = now.AddMinutes(30);
			// These numbers fit one unit every 20 minutes counted from the first Consume. After 30
			// minutes one unit has arrived and the next is 10 minutes away, and 10 + 20 = 30
			// minutes remain until full.
			Assert.Equal(3, m.GetNumUnits());
			Assert.Equal(TimeSpan.FromMinutes(10), m.TimeUntilNextDelivery());
			Assert.Equal(TimeSpan.FromMinutes(30), m.TimeUntilFull());
			now = now.AddHours(5);
			// Five hours later the meter stops at its cap of 5 and reports no time left.
			Assert.Equal(5, m.GetNumUnits());
			Assert.Equal(TimeSpan.Zero, m.TimeUntilFull());
		}
		finally
		{
			GasMeter.clock = () => DateTime.UtcNow;
		}
	}

	[Fact]
	public void RetryCostsAUnitAndReloadsOrOpensTheFuelPopUp()
	{
		TestHost.Reset();
		Blackboard board = TestHost.NewBlackboard();
		// A level is loaded first so the retry has one to reload, and loadedLevels records both
		// loads.
		Application.LoadLevel("race_f1");
		GameObject go = new GameObject("race");
		// The object stays inactive, so the test calls OnRetryClicked on a RaceState whose object
		// was never activated.
		go.SetActive(false);
		RaceState race = go.AddComponent<RaceState>();
		board.gasMeter.units = 1;
		race.OnRetryClicked();
		Assert.Equal(0, board.gasMeter.GetNumUnits());
		Assert.Equal(new[] { "race_f1", "race_f1" }, Application.loadedLevels);

		// With 0 units the second retry loads nothing and opens the fuel pop-up instead.
		race.OnRetryClicked();
		Assert.Equal(2, Application.loadedLevels.Count);
		Assert.IsType<FuelPopUp>(((CharacterPopUp)TRN2PopUpManager.Instance.Current).menu);
		Assert.Empty(Engine.exceptions);
	}
}
