/*
 * Drives a slot machine screen through the Game harness. Each test starts a session, sometimes
 * with saved prefs, enters a machine, and then issues tap, hold and wait commands through Do.
 * Results are read back through Text, Shown, Coins and the scene's components, and Draw forces a
 * reel grid so that payouts can be checked to the coin. Time moves only through Do waits or
 * Engine.Frame, so each assert sees exactly the state left by the commands before it.
 */
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MachineTests : Game {
	/// <summary>Only the middle row's straight line wins: x4 of symbol 6, with a wild on the third reel.</summary>
	static readonly int[,] oneWin = { { 0, 1, 0, 1, 0 }, { 6, 6, 9, 6, 2 }, { 2, 3, 2, 3, 4 } };

	/// <summary>
	/// Takes the first SlotManager in the scene, so a machine screen is expected to hold just one.
	/// </summary>
	static SlotManager Slots { get { return All<SlotManager>()[0]; } }

	[Fact]
	public void MachineIsSetUpForItsLevel() {
		// Level 1 can be entered only because the saved unlock list marks its second entry as
		// open; Enter(1) then loads a machine with four reels and a bet of 100.
		Start(prefs: ("unlockedLevels", "1,1,0,0,0,0,0,0,0,0"));
		Enter(1);
		Reel[] reels = All<Reel>();
		Assert.Equal(4, reels.Length);
		Assert.All(reels, r => Assert.Equal(4 + 2, r.Length));
		Assert.Equal(Slots.LinesPlaying, All<PaylineInfoNode>().Length);
		Assert.Equal("100", Text("Bet"));
		Assert.Equal("100,000", Text("Coins"));
	}

	[Fact]
	public void SpinPaysTheBetAndTheLinesWon() {
		Start();
		Enter();
		Do("tap Spin");
		// The spin takes the bet once, not once per line: 100,000 − 25 leaves 99,975 with all 33
		// lines playing.
		Assert.Equal(99975, Coins);
		Assert.Equal("Playing all 33 lines. Good luck!", Text("SlotInfo"));
		Reel[] reels = All<Reel>();
		int[] stopped = new int[reels.Length];
		// Each reel's stop frame is recorded on the first frame it is seen still; a zero entry
		// marks a reel still turning.
		while (reels.Any(r => r.Spinning)) {
			Engine.Frame();
			for (int i = 0; i < reels.Length; i++) if (stopped[i] == 0 && !reels[i].Spinning) stopped[i] = Engine.frameCount;
		}
		// The recorded frames must already be in ascending order, so the reels stop in array
		// order; equal frames are allowed.
		Assert.Equal(stopped.OrderBy(f => f), stopped);
		Do("wait 3");
		Draw(oneWin);
		long before = Coins;
		Do("wait 3");
		Assert.Equal("x4 BALLOONS pays 35  ", Text("SlotInfo"));
		Assert.Equal("TOTAL WIN: 35  ", Text("TotalWin"));
		Assert.Equal(before + 35, Coins);
	}

	[Fact]
	public void ABetThatCantBePaidOffersCoins() {
		Start(prefs: ("pCoins", "10"));
		Enter();
		Do("tap Spin");
		Assert.Equal("You can't afford another spin. Would you like to buy extra coins?", Text("OptionText"));
		Do("tap Yes");
		Assert.True(Shown("CoinsStore"));
		// With 10 coins the bet of 25 is refused whole: nothing is taken and no reel starts, even
		// once the store opens.
		Assert.Equal(10, Coins);
		Assert.All(All<Reel>(), r => Assert.False(r.Spinning));
	}

	[Fact]
	public void TappingAgainStopsTheReels() {
		Start();
		Enter();
		Do("tap Spin");
		Do("wait 0.5");
		Do("tap Spin");
		Assert.All(All<Reel>(), r => Assert.False(r.Spinning));
		// The second tap only stops the reels, and the balance shows that a single bet was
		// charged.
		Assert.Equal(99975, Coins);
	}

	[Fact]
	public void HoldingSpinSpinsOnItsOwnUntilTapped() {
		Start();
		Enter();
		// Holding Spin for more than a second switches it to auto spin, and both bet buttons are
		// disabled while it runs.
		Do("hold Spin 1.1");
		Assert.Equal("Auto", Text("SpinLabel"));
		Assert.Contains("[BetDown] (off)\n[BetUp] (off)\n", Look());
		Do("wait 15");
		AudioSource sound = Get<AudioSource>("Reels");
		Assert.True(sound.played.Count(c => c == "spin") >= 3);
		Do("tap Spin");
		Assert.Equal("Spin!", Text("SpinLabel"));
		// The wait lets a spin already under way finish, so the count taken after it must not grow
		// during the next ten seconds.
		Do("wait 5");
		int spins = sound.played.Count(c => c == "spin");
		Do("wait 10");
		Assert.Equal(spins, sound.played.Count(c => c == "spin"));
	}

	[Fact]
	public void BetChangesWithinTheLevelsBetsAndIsKept() {
		Start();
		Enter();
		Do("tap BetDown");
		Assert.Equal("25", Text("Bet"));
		for (int i = 0; i < 20; i++) Do("tap BetUp");
		Assert.Equal("10,000", Text("Bet"));
		// Twenty taps run past the top bet, which stays at 10,000; the spin then leaves 100,000 −
		// 10,000 = 90,000, and the bet is still set after a restart.
		Do("tap Spin");
		Assert.Equal(90000, Coins);
		Restart();
		Enter();
		Assert.Equal("10,000", Text("Bet"));
	}

	[Fact]
	public void ThreeWheelSymbolsPlayTheWheelAndPayItsPrize() {
		Start();
		Enter();
		Draw(new[,] { { 0, 1, 0, 1, 0 }, { 10, 10, 10, 2, 3 }, { 2, 3, 2, 3, 4 } });
		Do("wait 3");
		// Three wheel symbols on the middle line pay no coins, so only the bet of 25 is gone.
		Assert.Equal(99975, Coins);
		Assert.Contains("wheel intro", Get<AudioSource>("Sfx").played);
		Do("wait 1");
		Assert.False(Shown("Slots"));
		Do("tap SpinWheel");
		Do("wait 0.2");
		// Between the two taps the gauge fills, so its height is above zero.
		Assert.True(Get<RectTransform>("GaugeFill").rect.height > 0);
		Do("tap SpinWheel");
		long[] before = Enumerable.Range(0, 5).Select(c => Player.PlayerCurrency(c)).Append(Player.PlayerScratchCards).ToArray();
		Do("wait 20");
		Assert.Contains("wheel tick", All<WheelManager>()[0].GetComponent<AudioSource>().played);
		long[] after = Enumerable.Range(0, 5).Select(c => Player.PlayerCurrency(c)).Append(Player.PlayerScratchCards).ToArray();
		// Exactly one of the five currencies or the scratch card count may change, and its index
		// also picks the expected icon from the HUD's currencyIcons.
		int paid = Enumerable.Range(0, 6).Single(c => after[c] != before[c]);
		Assert.Equal(Text("WheelPrizeAmount"), string.Format("{0:#,##0}", after[paid] - before[paid]));
		Assert.Equal(Get<HUDManager>("HUD").currencyIcons[paid], Get<Image>("WheelPrizeIcon").sprite);
		Do("tap CloseWheel");
		Do("wait 1");
		Assert.True(Shown("Slots"));
		Assert.False(Shown("WheelScreen"));
		Assert.True(Slots.ReadyToSpin);
	}

	[Fact]
	public void CoinStoreInTheMachineGoesThroughThePurchaseStages() {
		Start();
		Enter();
		Do("tap Store");
		Do("tap Pack3");
		Do("tap Buy");
		Assert.Equal("Please Wait", Text("Title"));
		Do("wait 1.1");
		Assert.Equal("We are sorry", Text("Title"));
		// Setting this static makes later purchases succeed, so the retry reaches the
		// congratulation stage; pack 3 adds 20,000,000 to the starting 100,000.
		GoogleIAB.paid = true;
		Do("tap CloseDialog");
		Do("tap Store");
		Do("tap Buy");
		Do("wait 2.1");
		Assert.Equal("Congratulations!", Text("Title"));
		Assert.Equal("20,000,000", Text("PurchaseDialog/Amount"));
		Assert.Equal(20100000, Coins);
	}

	[Fact]
	public void StoreOffersInTheMachinePay() {
		Start(fbUser: "Ada Lovelace");
		Enter();
		Do("tap Store");
		Do("tap WatchAd");
		// The ad offer pays 25,000, and the invite offer then adds 50,000 more.
		Assert.Equal(125000, Coins);
		Do("tap FbConnect");
		Do("tap InviteOffer");
		Assert.Equal(175000, Coins);
	}

	[Fact]
	public void OptionsToggleSoundAndGoBackToTheMenu() {
		Start();
		Enter();
		Do("tap Options");
		Do("tap Music");
		Assert.False(AudioManager.Instance.Music);
		Assert.Equal(0f, Get<AudioSource>("GameManager").volume);
		Do("tap MainMenu");
		Assert.Equal("Are you sure you want to go back to the main menu?", Text("OptionText"));
		Do("tap Yes");
		Do("wait 4");
		Assert.Equal(ScenesList.menuScreen, Engine.loadedScene);
	}

	[Fact]
	public void FirstTimeOfferPausesTheSlotsUntilClaimed() {
		Start();
		Do("tap LvlNode0/Play");
		Do("wait 4");
		Assert.True(Shown("FirstTimeOffer"));
		Assert.All(All<Reel>(), r => Assert.True(r.Paused));
		Do("tap BuyOffer");
		Do("wait 1.1");
		Assert.Equal("We are sorry", Text("Title"));
		Assert.False(Player.ClaimedFirstOffer);
		GoogleIAB.paid = true;
		Do("tap CloseDialog");
		Do("tap BuyOffer");
		Do("wait 2.1");
		Assert.True(Player.ClaimedFirstOffer);
		// The offer adds 1,000,000 to the starting 100,000, and the claim is saved, so after a
		// restart the offer no longer appears.
		Assert.Equal(1100000, Coins);
		Assert.False(Shown("FirstTimeOffer"));
		Assert.All(All<Reel>(), r => Assert.False(r.Paused));
		Restart();
		Do("tap LvlNode0/Play");
		Do("wait 4");
		Assert.False(Shown("FirstTimeOffer"));
	}

	[Fact]
	public void PaylinesScreenColoursEachLinesRows() {
		Start();
		Enter();
		Do("tap Paylines");
		PaylineInfoNode[] nodes = All<PaylineInfoNode>();
		Assert.Equal(33, nodes.Length);
		Assert.Equal("Line 1", nodes[0].label.text);
		foreach (PaylineInfoNode node in nodes) {
			Transform grid = node.grid.transform;
			Image[] cells = Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponent<Image>()).ToArray();
			Assert.Equal(3 * 5, cells.Length);
			for (int reel = 0; reel < 5; reel++)
				Assert.Single(Enumerable.Range(0, 3), row => !cells[row * 5 + reel].color.Equals(Color.white));
		}
	}
}
