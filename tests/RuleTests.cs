/*
 * Checks payout rules, mystery symbols, the wheel's angle-to-prize mapping, gem exchange rounding,
 * amount abbreviation and the timers behind the bank and reward offers. The payline theory draws
 * each grid, runs 960 frames directly and measures how long the win dialog stays up from
 * Engine.dt. The timer tests seed timestamps with HoursAgo so each boundary is checked from both
 * sides.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests : Game {
	/// <summary>
	/// Each row gives a grid, the total coins it must pay, the line text shown in SlotInfo, and the
	/// Animator trigger of its dialog, or null for none.
	/// </summary>
	public static IEnumerable<object[]> Grids() {
		// A leading wild stands for the symbol after it: x4 of symbol 6 pays 5 x floor(25 x 0.3).
		yield return new object[] { new[,] { { 0, 1, 0, 1, 0 }, { 9, 6, 6, 6, 2 }, { 2, 3, 2, 3, 4 } }, 35, "x4 BALLOONS pays 35  ", null };
		// One line of a kind on every reel, worth less than three bets.
		yield return new object[] { new[,] { { 0, 1, 0, 1, 0 }, { 6, 6, 6, 6, 6 }, { 2, 3, 2, 3, 4 } }, 70, "x5 BALLOONS pays 70  ", "showSameKind" };
		// Five of symbol 8 is the jackpot: the spin's win times ten.
		yield return new object[] { new[,] { { 0, 1, 0, 1, 0 }, { 8, 8, 8, 8, 8 }, { 2, 3, 2, 3, 4 } }, 1400, "x5 FERRIS WHEEL pays 140  ", "showJackpot" };
		// Every one of the 33 lines wins: six bets or more is a huge win.
		yield return new object[] { new int[3, 5], 33 * 21, "x5 PINK COTTON CANDY pays 21  ", "showWin" };
	}

	[Theory]
	[MemberData(nameof(Grids))]
	public void LinesPayFromTheLeft(int[,] grid, long won, string info, string dialog) {
		Start();
		Enter();
		Draw(grid);
		long before = Coins;
		// The win dialog is up for as long as SlotManager waits before ShowHUD.
		int framesUp = 0;
		for (int frame = 0; frame < 16 * 60; frame++) {
			Engine.Frame();
			if (Shown("WinDialog")) framesUp++;
		}
		Assert.Equal(before + won, Coins);
		Assert.Equal(info, Text("SlotInfo"));
		Animator machine = Get<Animator>("Machine");
		// Only the first trigger starting with "show" is compared, so a plain win must fire none.
		Assert.Equal(dialog, machine.triggers.FirstOrDefault(t => t.StartsWith("show")));
		// The time up is frames shown times Engine.dt, compared to one decimal place: zero with no
		// dialog, 1.6 for a same-kind win and 3.8 for the others.
		Assert.Equal(dialog == null ? 0 : dialog == "showSameKind" ? 1.6 : 3.8, framesUp * Engine.dt, 1);
		if (dialog == "showWin") Assert.Equal("huge win", Get<HUDManager>("HUD").winDlgImg.sprite.name);
	}

	[Fact]
	public void MysterySymbolsAreRevealedBeforeLinesAreRead() {
		Start();
		Enter();
		Draw(new[,] { { 11, 11, 11, 11, 11 }, { 11, 11, 11, 11, 11 }, { 11, 11, 11, 11, 11 } });
		Do("wait 3");
		Reel[] reels = All<Reel>();
		// Each reel's three visible cells must hold a symbol other than 11 by the time the lines
		// are read.
		Assert.All(reels, r => Assert.All(Enumerable.Range(0, 3), row => Assert.NotEqual(11, r.ReturnSymbol(row).Id)));
		Assert.Contains("mystery reveal", reels[0].GetComponent<AudioSource>().played);
	}

	[Fact]
	public void GemExchangeRoundsToWholeUnitsOfTheHigherTier() {
		Start();
		Do("tap Exchange");
		Do("type Offered 30000");
		// 30,000 coins is 1.2 rubies at 25,000 each, so the ask rounds up to 2 and the offer grows
		// to 50,000 to match.
		Assert.Equal("2", Get<InputField>("Asked").text);
		Assert.Equal("50,000", Get<InputField>("Offered").text);
		Do("tap OfferUp");
		// One tier up the rate is ten to one: asking 15 needs 1.5, which rounds up to 2 offered,
		// and the ask becomes 20.
		Do("type Asked 15");
		Assert.Equal("2", Get<InputField>("Offered").text);
		Assert.Equal("20", Get<InputField>("Asked").text);
	}

	[Fact]
	public void AmountsAreAbbreviated() {
		Assert.Equal("1.5M", MenuManager.AbbreviateAmount(1500000));
		// Whole millions or thousands drop the decimal, and amounts below 1,000 are left as they
		// are.
		Assert.Equal("1M", MenuManager.AbbreviateAmount(1000000));
		Assert.Equal("2.5K", MenuManager.AbbreviateAmount(2500));
		Assert.Equal("999", MenuManager.AbbreviateAmount(999));
	}

	[Fact]
	public void BankStopsAtItsCap() {
		Start(prefs: ("LastRetrievedMoney", HoursAgo(4999.5 / 60)));
		// 4,999.5 minutes shows 49,990 because only whole minutes count; 31 seconds completes the
		// 5,000th minute and reaches the 50,000 cap, where the amount stays.
		Assert.Equal("49,990", Text("BankAmount"));
		Assert.Equal("bank filling", Get<Image>("BankStatus").sprite.name);
		Do("wait 31");
		Assert.Equal("50,000", Text("BankAmount"));
		Assert.Equal("bank full", Get<Image>("BankStatus").sprite.name);
		Do("wait 60");
		Assert.Equal("50,000", Text("BankAmount"));
	}

	[Fact]
	public void AdOfferComesBackThreeHoursAfterTheLast() {
		Start(prefs: new (string, object)[] { ("usedStoreOffer", 2), ("LastRetrievedFromStore", HoursAgo(1)) });
		Do("tap Store");
		// One hour after the last claim, 1:59 of the three hours remain; past three hours the
		// offer is back, and with ads off only NoAd shows.
		Assert.StartsWith("Next reward in\n1:59:", Text("AdTimeLeft"));
		Assert.False(Shown("WatchAd"));
		Start(prefs: new (string, object)[] { ("usedStoreOffer", 2), ("LastRetrievedFromStore", HoursAgo(3.01)) });
		Do("tap Store");
		Assert.True(Shown("WatchAd"));
		Start(ads: false);
		Do("tap Store");
		Assert.True(Shown("NoAd"));
	}

	[Fact]
	public void FacebookOfferComesBackADayAfterTheLast() {
		Start(fbUser: "Ada Lovelace", prefs: ("LastRetrievedFb", HoursAgo(23)));
		Do("tap FbLogin");
		Do("tap Store");
		// Twenty-three hours after the last claim less than an hour is left, and past 24 hours the
		// invite offer returns.
		Assert.StartsWith("Next reward in\n0:59:", Text("FbTimeLeft"));
		Start(fbUser: "Ada Lovelace", prefs: ("LastRetrievedFb", HoursAgo(24.01)));
		Do("tap FbLogin");
		Do("tap Store");
		Assert.True(Shown("InviteOffer"));
	}

	[Fact]
	public void DailyAdNeedsTwentyHoursAndAnAd() {
		Start(prefs: ("LastRetrievedFromMenu", HoursAgo(19.9)));
		// The daily ad needs more than twenty hours since the last claim, and it does not show
		// when ads are off.
		Assert.False(Shown("DailyAd"));
		Start(prefs: ("LastRetrievedFromMenu", HoursAgo(20.1)));
		Assert.True(Shown("DailyAd"));
		Start(ads: false);
		Assert.False(Shown("DailyAd"));
	}

	[Fact]
	public void WheelPrizeIsReadFromItsAngle() {
		Start();
		Enter();
		Draw(new[,] { { 0, 1, 0, 1, 0 }, { 10, 10, 10, 2, 3 }, { 2, 3, 2, 3, 4 } });
		Do("wait 4");
		WheelManager wheel = All<WheelManager>()[0];
		WheelScreenManager screen = All<WheelScreenManager>()[0];
		// Past the first 3.05 degrees each slice is 360/27 wide: 20 degrees is the second, 5 sapphires.
		wheel.transform.localRotation = Quaternion.Euler(0, 0, 20f);
		// WheelStopped is called straight after the angle is set, so the prize comes from that
		// angle alone, with no spin.
		screen.WheelStopped();
		Do("wait 5");
		Assert.Equal(5, Player.PlayerCurrency(Currency.sapphires));
		// Below 3.05 degrees is the last slice, 100,000 coins.
		long coins = Coins;
		wheel.transform.localRotation = Quaternion.Euler(0, 0, 1f);
		screen.WheelStopped();
		Do("wait 5");
		Assert.Equal(coins + 100000, Coins);
	}
}
