/*
 * Exercises the main menu, its stores, the gem exchange and the timed rewards through the Game
 * harness. Start can seed saved prefs, a signed-in Facebook user or whether ads are available, and
 * Restart reloads with whatever the previous run saved, which is how these tests check that
 * unlocks, sound settings and claims persist. HoursAgo puts a saved timestamp in the past, so
 * timers can be checked without waiting, and the string Do returns records what the game opened or
 * shared.
 */
using System.Collections.Generic;
using System.IO;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Game {
	[Fact]
	public void StartShowsANewGamesMenuWithOneSession() {
		Start();
		string look = Look();
		Assert.Contains("Coins: 100,000\nRubies: 0\n", look);
		Assert.Contains("CardsLeft: 0 cards left", look);
		Assert.Contains("[LvlNode0/Play]\nLvlNode0/Name: Boardwalk Paradise\n[LvlNode1/Play] (off)\n", look);
		Assert.Contains("Lock/Price: 2.5M\n[Lock/Unlock]\n", look);
		Assert.Contains("Lock/Price:   Unlock Beachside Resort\n[Lock/Unlock] (off)\n", look);
		Assert.True(Get<AudioSource>("Menu").isPlaying);
		Assert.False(Shown("ReviewNow"));
		Enter();
		Do("tap Options");
		Do("tap MainMenu");
		Do("tap Yes");
		Do("wait 4");
		// Going to a machine and back must leave exactly one game session object, not a second
		// copy.
		Assert.Single(Engine.objects, o => o.tag == Tags.gameSession);
	}

	[Fact]
	public void SavedMusicAndFifthStartAreFollowed() {
		// A saved review counter of 4 keeps the prompt hidden on this start; the restart is the
		// fifth start and shows it.
		Start(prefs: new (string, object)[] { ("Music", 0), ("reviewCounter", 4) });
		Assert.False(Get<AudioSource>("Menu").isPlaying);
		Assert.False(Shown("ReviewNow"));
		Restart();
		Assert.True(Shown("ReviewNow"));
	}

	[Fact]
	public void SoundTogglesAreSaved() {
		Start();
		Do("tap Options");
		Assert.Contains("[Music] on\n[Effects] on\n", Look());
		Do("tap Music");
		Do("tap Effects");
		// With music off the menu source's volume is zero, and both toggles still read off after
		// the restart.
		Assert.Equal(0f, Get<AudioSource>("Menu").volume);
		Restart();
		Do("tap Options");
		Assert.Contains("[Music] off\n[Effects] off\n", Look());
	}

	[Fact]
	public void UnlockingPaysSavesAndUncoversTheNextLock() {
		Start(prefs: ("pCoins", "2600000"));
		Do("tap LvlNode1/Lock/Unlock");
		Do("wait 1");
		// The lock's 2.5M price comes out of 2,600,000, leaving 100,000, and the next lock then
		// shows its 5M price.
		Assert.Equal(100000, Coins);
		Assert.False(Shown("LvlNode1/Lock"));
		Assert.Contains("[LvlNode1/Play]\n", Look());
		Assert.Equal("5M", Text("LvlNode2/Lock/Price"));
		Restart();
		Assert.True(Player.UnlockedLvls[1]);
	}

	[Fact]
	public void UnlockingWithTooLittleTakesNothing() {
		Start();
		Do("tap LvlNode1/Lock/Unlock");
		Assert.True(Shown("CannotUnlockDialog"));
		Assert.Equal(100000, Coins);
		Assert.False(Player.UnlockedLvls[1]);
	}

	[Fact]
	public void CoinStoreWaitsThenFailsUnpaid() {
		Start();
		Do("tap Store");
		Assert.Contains("Pack1/Amount: 1,000,000\nPack1/Price: 0.99 USD\n", Look());
		Do("tap Pack2");
		Do("tap Buy");
		Assert.Equal("Please Wait", Text("Title"));
		Do("wait 1.1");
		// Unpaid billing waits about a second, then fails and leaves the balance untouched.
		Assert.Equal("We are sorry", Text("Title"));
		Assert.Equal(100000, Coins);
	}

	[Fact]
	public void CoinStorePaidAddsThePickedPack() {
		GoogleIAB.paid = true;
		// A pack's price is taken from the billing inventory when the inventory lists its product
		// id, so Pack2 shows this local price; buying it adds 5,000,000.
		GoogleIAB.inventory = new List<GoogleSkuInfo> { new GoogleSkuInfo { productId = "hol.coins1", price = "2,49 EUR" } };
		Start();
		Do("tap Store");
		Assert.Equal("2,49 EUR", Text("Pack2/Price"));
		Do("tap Pack2");
		Do("tap Buy");
		Do("wait 2.1");
		Assert.Equal("Congratulations!", Text("Title"));
		Assert.Equal("5,000,000", Text("PurchaseDialog/Amount"));
		Assert.Equal(5100000, Coins);
	}

	[Fact]
	public void BuyingScratchCardsAddsThree() {
		GoogleIAB.paid = true;
		Start();
		Do("tap BuyCards");
		Do("wait 2.1");
		Assert.Equal("3", Text("Cards"));
		Assert.Equal(3, Player.PlayerScratchCards);
	}

	[Fact]
	public void ScratchingACardPaysItsPrizesAndSpendsIt() {
		// The drawn card: 20,000 coins times 5, and one more card.
		Start(prefs: new (string, object)[] { ("pScratchCards", "2"), ("cardBox0", 3), ("cardBox1", 3), ("cardBox2", 9) });
		Do("wait 1");
		Do("tap CardDummy");
		Do("wait 1");
		Do("scratch ScratchCard");
		Do("wait 1");
		// The prizes are paid at once: 100,000 coins double the starting 100,000 to 200,000, and
		// the card won replaces the one spent, so two remain.
		Assert.Equal("100,000", Text("PrizeCoins"));
		Assert.Equal("1", Text("PrizeSpecial"));
		Assert.Equal(200000, Coins);
		Assert.Equal(2, Player.PlayerScratchCards);
		Do("tap CollectPrize");
		Do("wait 1");
		Assert.False(Shown("ScratchCard"));
		Assert.Single(Host.Find("CardDummy"));
	}

	[Fact]
	public void GemsExchangeTradesAtItsRate() {
		Start();
		Do("tap Exchange");
		Do("type Asked 2");
		// Two rubies cost 50,000 coins, or 25,000 each; AskUp raises the request until the offer
		// is 500,000, and AskDown brings it back before trading.
		Assert.Equal("50,000", Get<InputField>("Offered").text);
		Do("tap AskUp");
		Assert.Equal("500,000", Get<InputField>("Offered").text);
		Do("tap AskDown");
		Do("tap Trade");
		Assert.Equal("50K", Text("Give"));
		Do("tap Accept");
		Assert.Equal(50000, Coins);
		Assert.Equal("2", Text("Rubies"));
	}

	[Fact]
	public void ALargeTradeCountsTheCoinsUpToTheNewBalance() {
		Start(prefs: ("pDiamonds", "1000"));
		Do("tap Exchange");
		Do("tap OfferUp");
		Do("tap OfferUp");
		Do("tap OfferUp");
		Do("tap AskDown");
		Do("type Offered 1000");
		Do("tap Trade");
		Do("tap Accept");
		Do("wait 2");
		// The 1,000 units offered after three OfferUp taps bring 15,000,000,000 coins, 15,000,000
		// each, and the shown balance counts up to the new total within the two-second wait.
		Assert.Equal("15,000,100,000", Text("Coins"));
	}

	[Fact]
	public void TradingMoreThanYouHaveShowsPoverty() {
		Start();
		Do("tap Exchange");
		Do("type Asked 5");
		Do("tap Trade");
		// Five rubies would cost 125,000 of the 100,000 held, so the poverty dialog opens in place
		// of the transaction.
		Assert.True(Shown("PovertyDialog"));
		Assert.False(Shown("GemsTransaction"));
		Assert.Equal(100000, Coins);
	}

	[Fact]
	public void BankStoresTenCoinsAMinuteAndPaysThemOut() {
		Start(prefs: ("LastRetrievedMoney", HoursAgo(100.5 / 60)));
		// 100.5 minutes at ten coins a minute shows 1,000 because only whole minutes count; after
		// collecting, 61 seconds adds one more minute's ten.
		Assert.Equal("1,000", Text("BankAmount"));
		Do("tap CollectCoins");
		Assert.Equal(101000, Coins);
		Assert.Equal("0", Text("BankAmount"));
		Do("wait 61");
		Assert.Equal("10", Text("BankAmount"));
	}

	[Fact]
	public void DailyAdPaysAndWaitsForTheNextDay() {
		Start();
		Do("tap DailyAd");
		// The daily ad pays 25,000, and after a restart it stays hidden and pays nothing more.
		Assert.Equal(125000, Coins);
		Assert.False(Shown("DailyAd"));
		Restart();
		Assert.False(Shown("DailyAd"));
		Assert.Equal(125000, Coins);
	}

	[Fact]
	public void AdOfferPaysTwiceThenCountsDown() {
		Start();
		Do("tap Store");
		Do("tap WatchAd");
		Do("tap WatchAd");
		// Two views pay 25,000 each, and the offer is then replaced by a three-hour countdown.
		Assert.Equal(150000, Coins);
		Assert.False(Shown("WatchAd"));
		Do("wait 2");
		Assert.StartsWith("Next reward in\n2:59:5", Text("AdTimeLeft"));
	}

	[Fact]
	public void FacebookOfferPaysOnceADay() {
		Start(fbUser: "Ada Lovelace");
		Do("tap FbLogin");
		Do("tap Store");
		Do("tap InviteOffer");
		// The invite offer pays 50,000 and then hides for a day.
		Assert.Equal(150000, Coins);
		Assert.False(Shown("InviteOffer"));
		Do("wait 2");
		Assert.StartsWith("Next reward in\n23:59:5", Text("FbTimeLeft"));
	}

	[Fact]
	public void FacebookLoginShowsTheUserAndRefreshesOffers() {
		Start(fbUser: "Ada Lovelace");
		Do("tap FbLogin");
		Assert.Equal("Ada", Text("UserName"));
		Assert.NotNull(Get<Image>("UserPic").sprite);
		Assert.False(Shown("FbLogin"));
		Assert.Contains(Engine.objects, go => go.name == "InviteOffer" && go.activeSelf);
	}

	[Fact]
	public void FailedFacebookLoginIsLogged() {
		Start();
		StringWriter log = new StringWriter();
		System.IO.TextWriter console = System.Console.Out;
		// Console output is captured across the tap and the failed profile callback, then restored
		// before the asserts read the captured text.
		System.Console.SetOut(log);
		Do("tap FbLogin");
		// GotMyUser is called directly with an error and no user, as a failed profile request
		// would call it.
		Player.GetComponent<FbManager>().GotMyUser("Profile request failed", null);
		System.Console.SetOut(console);
		Assert.Contains("ERROR: No Facebook user to log in", log.ToString());
		Assert.Contains("ERROR: Profile request failed", log.ToString());
		Assert.True(Shown("FbLogin"));
	}

	[Fact]
	public void InviteOpensTheShareDialogWithTheGamesText() {
		Start(fbUser: "Ada Lovelace");
		Do("tap FbLogin");
		Assert.StartsWith("shared: Feeling Lucky? ", Do("tap InviteFriends"));
	}

	[Fact]
	public void ReviewOpensTheStorePageAndPays() {
		Start(prefs: ("reviewCounter", 5));
		// A review counter of 5 shows the prompt at once; tapping it opens the store page and pays
		// 50,000 after a short wait.
		Assert.Equal("opened market://details?id=com.example.slotsapp/\n", Do("tap ReviewNow"));
		Do("wait 0.6");
		Assert.Equal("Thank you!", Text("Title"));
		Assert.Equal(150000, Coins);
		Assert.False(Shown("ReviewNow"));
	}

	[Fact]
	public void SupportOpensAMailWithTheSubject() {
		Start();
		Assert.Equal("opened mailto:support@gamestudio.example?subject=%5BHouse%20of%20Luck%5D%3A%20Support%20Inquiry\n", Do("tap Support"));
	}

	[Fact]
	public void GoingToAMachineLoadsItsArt() {
		Start();
		Do("tap LvlNode0/Play");
		Do("wait 4");
		Assert.Equal(ScenesList.slotsScreen, Engine.loadedScene);
		Assert.Equal("Lvl0/bg", Get<Image>("MachineBg").sprite.name);
		Assert.Equal("Lvl0/frame", Get<Image>("MachineFrame").sprite.name);
		// No object tagged assetsMule remains once the machine's art is loaded.
		Assert.Null(GameObject.FindGameObjectWithTag(Tags.assetsMule));
	}
}
