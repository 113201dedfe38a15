/*
 * Builds each scene's objects in code. Register maps the loading, menu and slots build indices to
 * the builder methods and registers each level's background, frame and symbol sprites. The
 * builders rely on creation order, both for when components' Awake, OnEnable and Start run and for
 * which siblings an active Cover hides from Host. Parts used many times are built once and marked
 * through Prefab, and every button, toggle, input and pointer trigger is wired through Link as a
 * persistent listener that names its method and passes at most one argument. Small helpers such as
 * Obj, Label, Bttn and Closer keep each object to one line.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// What the scene files would hold: one builder per build index with just the objects, components
/// and links its scripts use, the prefabs, placeholder art and sounds, animation events and the
/// method each button calls.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Built once and shared by the menu and the HUD, in the order of the names.
	/// </summary>
	static Sprite[] currencyIcons = Arts("coin", "ruby", "sapphire", "emerald", "diamond", "scratch card");
	static Sprite[] dialogBgs = Arts("dialog", "error dialog");

	/// <summary>
	/// Must run before any scene loads; Host.Start calls it on every start.
	/// </summary>
	public static void Register() {
		Engine.scenes[ScenesList.loadingScreen] = LoadingScreen;
		Engine.scenes[ScenesList.menuScreen] = Menu;
		Engine.scenes[ScenesList.slotsScreen] = Machine;
		// One set per entry of SettingsLevels.lvlsNames, e.g. level 0 gets "Lvl0/bg", "Lvl0/frame"
		// and twelve sprites under "Lvl0/symbols".
		for (int lvl = 0; lvl < SettingsLevels.lvlsNames.Length; lvl++) {
			string folder = "Lvl" + lvl;
			Resources.Register(folder + "/bg", new Sprite(folder + "/bg"));
			Resources.Register(folder + "/frame", new Sprite(folder + "/frame"));
			Resources.Register(folder + "/symbols", Enumerable.Range(0, 12).Select(i => new Sprite(folder + "/symbol" + i)).ToArray());
		}
	}

	static void LoadingScreen() {
		LoadingScreenManager manager = Add<LoadingScreenManager>("LoadingScreen", null);
		manager.sessionTemplate = Session();
		// The mule is marked as a prefab instead of staying in the scene; the manager reaches it
		// only through this reference.
		GameObject mule = new GameObject("AssetsMule") { tag = Tags.assetsMule };
		manager.assetsMule = mule.AddComponent<AssetsMule>();
		Prefab(mule);
		Label("Loading", manager.gameObject, "Loading...");
	}

	static void Menu() {
		// Created first: its Awake finds or makes the session that the others read.
		GameObject root = Obj("Menu", null);
		root.tag = Tags.menuManager;
		MenuManager menu = root.AddComponent<MenuManager>();
		root.AddComponent<AudioSource>().clip = new AudioClip("menu music");
		// Each call of Session builds a new prefab, so the menu, loading screen and game manager
		// each hold their own template.
		menu.sessionTemplate = Session();
		menu.frameAnim = Add<Animator>("Frame", root);
		menu.sfxManager = Sfx(root, "click", "open", "close", "error", "swoosh", "coins", "purchase", "unlock", "gems", "go to machine");
		menu.currencyIcons = currencyIcons;
		menu.dialogBgs = dialogBgs;
		// Twenty sprites: ten level pictures, then ten locked ones, so level i's locked picture
		// sits at index i + 10.
		menu.lvlsIcons = Enumerable.Range(0, 10).Select(i => new Sprite("level" + i)).Concat(Enumerable.Range(0, 10).Select(i => new Sprite("locked level" + i))).ToArray();

		GameObject bar = Obj("TopBar", root);
		menu.playerCoins = Label("Coins", bar);
		menu.playerGems = new[] { "Rubies", "Sapphires", "Emeralds", "Diamonds" }.Select(n => Label(n, bar)).ToArray();
		menu.scratchCardsAmount = Label("Cards", bar);

		menu.nodeHolder = (RectTransform)Obj("Levels", root).transform;
		menu.lvlNodeBlueprint = LevelNodePrefab();

		RefillingBank bank = Add<RefillingBank>("Bank", root);
		bank.menuManager = menu;
		bank.statusSprites = Arts("bank filling", "bank full");
		bank.refillBar = Sized(Obj("RefillBar", bank.gameObject), 200, 20);
		bank.bankAmount = Label("BankAmount", bank.gameObject);
		bank.statusIcon = Pic("BankStatus", bank.gameObject);
		bank.collectBttn = Bttn("CollectCoins", bank.gameObject, bank, "RetrieveMoney");

		menu.dailyAdBttn = Bttn("DailyAd", root, menu, "ShowDailyAd").gameObject;
		menu.reviewNowBttn = Bttn("ReviewNow", root, menu, "DropAReview").gameObject;
		// Hidden from the start.
		menu.reviewNowBttn.SetActive(false);
		Bttn("Support", root, menu, "CallSupport");
		// Store and Options get no listener here; their clicks are wired below, once the store and
		// the options panel exist.
		Button openStore = Bttn("Store", root, null, null);
		Button openOptions = Bttn("Options", root, null, null);
		GameObject fbLogin = Bttn("FbLogin", root, menu, "LoginToFb").gameObject;
		// Starts hidden; fbLogObjs pairs it with the login button.
		GameObject fbUser = Obj("FbUser", root, false);
		menu.fbLogObjs = new[] { fbLogin, fbUser };
		menu.userPic = Pic("UserPic", fbUser);
		menu.fbUserName = Label("UserName", fbUser);

		// Read MenuManager's PlayerData in OnEnable, so created after it.
		GameObject cardsGo = Obj("ScratchCards", root);
		ScratchCardsManager cards = cardsGo.AddComponent<ScratchCardsManager>();
		cardsGo.AddComponent<AudioSource>();
		menu.cardsManager = cards;
		cards.menuManager = menu;
		cards.cardsLeftLabel = Label("CardsLeft", cardsGo);
		// Twenty-three prize sprites.
		cards.cardPrizes = Enumerable.Range(0, 23).Select(i => new Sprite("card prize" + i)).ToArray();
		cards.dummyBlueprint = DummyPrefab();
		cards.cardBlueprint = CardPrefab();
		cards.scratchArea = (RectTransform)Obj("ScratchArea", cardsGo).transform;
		cards.scratchSounds = Clips("scratch 1", "scratch 2", "scratch 3");
		cards.spawnCardSfx = new AudioClip("card in");
		cards.cardBttn = new AudioClip("card button");
		cards.prizeSfx = new AudioClip("card prize");
		Bttn("BuyCards", cardsGo, cards, "BuyMoreCards");

		GameObject exchangeGo = Obj("GemsExchange", root);
		GemsExchange exchange = exchangeGo.AddComponent<GemsExchange>();
		// An animation event calls DialogHidden 0.3 seconds after the "DisplayState=-1" trigger.
		exchangeGo.AddComponent<Animator>().AddEvent("DisplayState=-1", "DialogHidden", 0.3f);
		Bttn("Exchange", root, exchange, "DisplayDialog");
		exchange.menuManager = menu;
		// true marks the asked field and false the offered one; both the press and the typing pass
		// that flag.
		exchange.askedInput = Input("Asked", exchangeGo, exchange, true);
		exchange.askIcon = Pic("AskIcon", exchangeGo);
		exchange.offeredInput = Input("Offered", exchangeGo, exchange, false);
		exchange.offerIcon = Pic("OfferIcon", exchangeGo);
		// Up passes true and Down passes false to the same method.
		Bttn("AskUp", exchangeGo, exchange, "AskAnotherCurrency", true);
		Bttn("AskDown", exchangeGo, exchange, "AskAnotherCurrency", false);
		Bttn("OfferUp", exchangeGo, exchange, "OfferAnotherCurrency", true);
		Bttn("OfferDown", exchangeGo, exchange, "OfferAnotherCurrency", false);
		exchange.tradeBttn = Bttn("Trade", exchangeGo, exchange, "OfferTrade");
		exchange.ahTxt = Obj("AhText", exchangeGo, false);

		// Dialogs come after the overlay, which covers the rest.
		GameObject overlay = Overlay(root);
		menu.overlay = overlay;
		cards.overlay = overlay;

		// The store's Facebook connect button goes to the menu's LoginToFb here.
		menu.storeManager = Store(root, overlay, openStore, menu, "LoginToFb", out menu.coinsToggles, out Button buy);
		Link(buy.onClick, menu, "BuyCoinsPackage");
		menu.CoinsStore = menu.storeManager.gameObject;
		// Lives under FbUser, so it can be seen only while that object is active.
		Bttn("InviteFriends", fbUser, menu.storeManager, "JustInviteFriends");

		PurchaseDialog dialog = new PurchaseDialog(root, overlay);
		menu.purchaseDialog = dialog.root;
		menu.dialogBG = dialog.bg;
		menu.dialogText = dialog.texts;
		menu.dialogIcon = dialog.icon;
		menu.dialogExit = dialog.exit;

		GameObject transactionGo = Obj("GemsTransaction", root, false);
		GemsTransaction transaction = transactionGo.AddComponent<GemsTransaction>();
		menu.gemsTransaction = transaction;
		transaction.amounts = new[] { Label("Give", transactionGo), Label("Get", transactionGo) };
		transaction.icons = new[] { Pic("GiveIcon", transactionGo), Pic("GetIcon", transactionGo) };
		Bttn("Accept", transactionGo, transaction, "AcceptTransaction");
		// Decline hides only the transaction dialog, not the overlay.
		Closer("Decline", transactionGo, transactionGo);

		menu.povertyDialog = Obj("PovertyDialog", root, false);
		Label("PovertyText", menu.povertyDialog, "Not enough to trade");
		Closer("ClosePoverty", menu.povertyDialog, menu.povertyDialog);

		menu.CannotUnlockDialog = Obj("CannotUnlockDialog", root, false);
		Label("CannotUnlockText", menu.CannotUnlockDialog, "Not enough to unlock this level");
		// This closer also hides the overlay, while ClosePoverty does not.
		Closer("CloseCannotUnlock", menu.CannotUnlockDialog, menu.CannotUnlockDialog, overlay);

		cards.prizeDialog = Obj("PrizeDialog", root, false);
		cards.prizeCoins = Label("PrizeCoins", cards.prizeDialog);
		cards.prizeSpecial = Label("PrizeSpecial", cards.prizeDialog);
		cards.specialIcon = Pic("PrizeIcon", cards.prizeDialog);
		// Collecting hides the prize dialog and the overlay, and also calls ThrowCurrentCardAway.
		Link(Closer("CollectPrize", cards.prizeDialog, cards.prizeDialog, overlay).onClick, cards, "ThrowCurrentCardAway");

		GameObject options = Obj("OptionsPanel", root, false);
		menu.audioOptions = new[] { Tgl("Music", options, menu, "ToggleMusic"), Tgl("Effects", options, menu, "ToggleSfx") };
		Closer("CloseOptions", options, options);
		// Opening shows the panel and then calls AssessSoundOptions.
		Link(openOptions.onClick, options, "SetActive", true);
		Link(openOptions.onClick, menu, "AssessSoundOptions");
	}

	static void Machine() {
		// Slots is the first root, so the HUD and the other roots come after it.
		GameObject slots = Obj("Slots", null);
		LevelMachine machine = Add<LevelMachine>("Machine", slots);
		Animator machineAnim = machine.gameObject.AddComponent<Animator>();
		machineAnim.AddEvent("appear", "ShowMachine", 0.5f);
		machine.machineCanvas = machine.gameObject.AddComponent<Canvas>();
		// Sorting order 1 draws the machine canvas above canvases that keep the default order.
		machine.machineCanvas.sortingOrder = 1;
		machine.frameBg = (RectTransform)Obj("MachineBg", machine.gameObject).transform;
		Image machineBg = machine.frameBg.gameObject.AddComponent<Image>();
		machine.machineFrame = (RectTransform)Obj("MachineFrame", machine.gameObject).transform;
		machine.frameImage = machine.machineFrame.gameObject.AddComponent<Image>();
		// The frame image starts disabled.
		machine.frameImage.enabled = false;

		GameObject reelsGo = Obj("Reels", slots);
		Sized(reelsGo, 10, 7.6f);
		SlotManager slotManager = reelsGo.AddComponent<SlotManager>();
		reelsGo.AddComponent<AudioSource>().clip = new AudioClip("reels spinning");
		slotManager.machineSounds = Clips("spin", "line win", "all of a kind", "big win");
		slotManager.reelPrefab = ReelPrefab();
		slotManager.symbolPrefab = SymbolPrefab();
		slotManager.reelsArea = Sized(Obj("ReelsArea", reelsGo), 10, 10);
		slotManager.linesArea = Sized(Obj("LinesArea", reelsGo), 10, 10);
		// A 1000 by 1000 area under the 10 by 10 lines area.
		slotManager.allLinesParent = Sized(Obj("AllLines", slotManager.linesArea.gameObject), 1000, 1000);
		GameObject indicator = new GameObject("Payline");
		slotManager.plIndicator = indicator.AddComponent<UILineTextureRenderer>();
		indicator.SetActive(false);
		// The payline indicator is an inactive prefab, not part of the scene.
		Prefab(indicator);
		slotManager.sDancingArea = (RectTransform)Obj("DancingArea", reelsGo).transform;
		slotManager.myBg = Sized(Obj("ReelsBg", reelsGo), 10, 7.6f);

		// With a null parent the effects manager is its own root object.
		FxManager sfx = Sfx(null, "click", "bet", "coins", "wheel intro", "wheel prize");

		GameObject hudGo = Obj("HUD", null);
		hudGo.tag = Tags.gameHUD;
		HUDManager hud = hudGo.AddComponent<HUDManager>();
		hud.animHUD = hudGo.AddComponent<Animator>();
		hud.animMachine = machineAnim;
		machine.animHUD = hud.animHUD;
		hud.currencyIcons = currencyIcons;
		hud.dialogBgs = dialogBgs;
		hud.playerCoins = Label("Coins", hudGo);
		hud.playerBet = Label("Bet", hudGo);
		// No listener yet; GameManager's ChangeBet is linked at the end, once the manager exists.
		hud.betBttns = new[] { Bttn("BetDown", hudGo, null, null), Bttn("BetUp", hudGo, null, null) };
		Button spin = Add<Button>("Spin", hudGo);
		SpinBttn spinBttn = spin.gameObject.AddComponent<SpinBttn>();
		spinBttn.hudManager = hud;
		spinBttn.bttnLabel = Label("SpinLabel", spin.gameObject, "Spin!");
		spinBttn.bttnDisclaimer = Label("SpinHint", spin.gameObject, "Hold for Auto");
		// Spin gets both a pointer trigger and a click: Host.Hold sends PointerDown, runs frames,
		// sends PointerUp and then clicks, so a hold reaches OnPress and OnRelease and a tap still
		// reaches SpinReels.
		EventTrigger pointer = spin.gameObject.AddComponent<EventTrigger>();
		pointer.triggers.Add(Entry(EventTriggerType.PointerDown, spinBttn, "OnPress"));
		pointer.triggers.Add(Entry(EventTriggerType.PointerUp, spinBttn, "OnRelease"));
		Link(spin.onClick, spinBttn, "SpinReels");
		hud.infoPanel = Pic("InfoPanel", hudGo);
		hud.slotInfo = Label("SlotInfo", hud.infoPanel.gameObject);
		hud.infoIcon = Pic("InfoIcon", hud.infoPanel.gameObject);
		hud.totalWinPanel = Pic("TotalWinPanel", hudGo);
		hud.totalWinInfo = Label("TotalWin", hud.totalWinPanel.gameObject);
		hud.totalWinIcon = Pic("TotalWinIcon", hud.totalWinPanel.gameObject);
		hud.winDlgSprites = Arts("big win", "huge win");
		hud.winDlgImg = Pic("WinDialog", hudGo);
		hud.winDlgData = new[] { Label("WinAmount", hud.winDlgImg.gameObject), Label("SameKindReels", hud.winDlgImg.gameObject) };
		hud.winDlgImg.gameObject.SetActive(false);
		// Sits on the machine object so the machine animator's events reach it.
		machine.gameObject.AddComponent<WinDialogClip>().dialog = hud.winDlgImg.gameObject;
		// The win clips show the dialog for as long as SlotManager waits before ShowHUD.
		foreach ((string trigger, float shown) in new[] { ("showWin", 3.8f), ("showJackpot", 3.8f), ("showSameKind", 1.6f) }) {
			// Each trigger shows the dialog at once and hides it after its time, e.g. showSameKind
			// hides it 1.6 seconds later.
			machineAnim.AddEvent(trigger, "ShowWinDialog", 0f);
			machineAnim.AddEvent(trigger, "HideWinDialog", shown);
		}

		// Starts hidden; the Paylines button shows it and ClosePaylines hides it.
		hud.paylinesScreen = Add<PaylinesScreen>("PaylinesScreen", hudGo, false);
		hud.paylinesScreen.plNodeBlueprint = PaylineNodePrefab();
		Closer("ClosePaylines", hud.paylinesScreen.gameObject, hud.paylinesScreen.gameObject);
		Bttn("Paylines", hudGo, hud.paylinesScreen.gameObject, "SetActive", true);
		Button openStore = Bttn("Store", hudGo, null, null);
		// Calls AssessSoundOptions; showing the options panel is linked below.
		Button openOptions = Bttn("Options", hudGo, hud, "AssessSoundOptions");

		// Dialogs come after the overlay, which covers the rest.
		hud.overlay = Overlay(hudGo);
		// A null login sends the store's connect button to AcceptFbOffer followed by
		// GetOffersStates.
		StoreManager store = Store(hudGo, hud.overlay, openStore, null, null, out hud.coinsToggles, out Button buy);
		hud.CoinsStore = store.gameObject;

		PurchaseDialog dialog = new PurchaseDialog(hudGo, hud.overlay);
		hud.purchaseDialog = dialog.root;
		hud.dialogBG = dialog.bg;
		hud.dialogText = dialog.texts;
		hud.dialogIcon = dialog.icon;
		hud.dialogExit = dialog.exit;

		GameObject options = Obj("OptionsPanel", hudGo, false);
		Link(openOptions.onClick, options, "SetActive", true);
		hud.audioOptions = new[] { Tgl("Music", options, null, null), Tgl("Effects", options, null, null) };
		// Hides the options panel, then calls SetOptionDialog(1).
		Button mainMenu = Bttn("MainMenu", options, options, "SetActive", false);
		Link(mainMenu.onClick, hud, "SetOptionDialog", 1);
		Closer("CloseOptions", options, options);

		hud.optionDialog = Obj("OptionDialog", hudGo, false);
		hud.optionText = Label("OptionText", hud.optionDialog);
		Bttn("Yes", hud.optionDialog, hud, "ExecuteDialogOption");
		// No hides both the option dialog and the overlay.
		Closer("No", hud.optionDialog, hud.optionDialog, hud.overlay);

		hud.FirstTimeOffer = Obj("FirstTimeOffer", hudGo, false);
		Label("OfferText", hud.FirstTimeOffer, "First time offer");
		Button buyOffer = Bttn("BuyOffer", hud.FirstTimeOffer, null, null);
		// The hide list holds only the overlay, not the offer itself.
		Button closeOffer = Closer("CloseOffer", hud.FirstTimeOffer, hud.overlay);

		GameObject introGo = Obj("WheelIntro", null, false);
		hud.wheelIntro = introGo.AddComponent<WheelIntro>();
		hud.wheelIntro.hudManager = hud;
		Animator introAnim = introGo.AddComponent<Animator>();
		// LoadWheelScreen fires at 1 second and HideIntro at 1.2 seconds, so the wheel screen is
		// loaded before the intro hides.
		introAnim.AddEvent("PlayIntro", "LoadWheelScreen", 1f);
		introAnim.AddEvent("PlayIntro", "HideIntro", 1.2f);
		Label("WheelIntroText", introGo, "Fortune Spin!");

		GameObject screen = Obj("WheelScreen", null, false);
		WheelScreenManager wheelScreen = screen.AddComponent<WheelScreenManager>();
		hud.wheelScreen = wheelScreen;
		wheelScreen.hudManager = hud;
		wheelScreen.animHUD = hud.animHUD;
		wheelScreen.animWheel = screen.AddComponent<Animator>();
		// The gauge is 40 by 300 and its fill starts at height 0.
		wheelScreen.forceGauge = Sized(Obj("Gauge", screen), 40, 300);
		wheelScreen.forceFill = Sized(Obj("GaugeFill", wheelScreen.forceGauge.gameObject), 40, 0);
		wheelScreen.spinBttn = Bttn("SpinWheel", screen, wheelScreen, "GaugeBttnPress");
		wheelScreen.gaugeBttnLabel = Label("GaugeLabel", wheelScreen.spinBttn.gameObject, "Spin");
		wheelScreen.prizeMask = Add<SpriteRenderer>("PrizeMask", screen, false).transform;
		wheelScreen.wheelMask = Add<SpriteRenderer>("WheelMask", screen, false).transform;
		GameObject arrow = Obj("Pointer", screen);
		// The pointer sits 3.78 units up from the screen's origin.
		arrow.transform.localPosition = new Vector3(0, 3.78f, 0);
		ArrowPointer arrowPointer = arrow.AddComponent<ArrowPointer>();
		arrow.AddComponent<Animator>();
		Collider2D arrowCollider = arrow.AddComponent<Collider2D>();
		// A trigger collider with radius 0.1, the same radius the knob's collider gets.
		arrowCollider.isTrigger = true;
		arrowCollider.radius = 0.1f;
		wheelScreen.prizeDialog = Obj("WheelPrize", screen, false);
		wheelScreen.prizeLabel = Label("WheelPrizeAmount", wheelScreen.prizeDialog);
		wheelScreen.prizeIcon = Pic("WheelPrizeIcon", wheelScreen.prizeDialog);
		Link(Closer("CloseWheel", wheelScreen.prizeDialog, wheelScreen.prizeDialog, hud.overlay).onClick, wheelScreen, "CloseWheel");

		GameObject wheelGo = Obj("Wheel", null, false);
		WheelManager wheel = wheelGo.AddComponent<WheelManager>();
		wheelGo.AddComponent<AudioSource>().clip = new AudioClip("wheel tick");
		Rigidbody2D body = wheelGo.AddComponent<Rigidbody2D>();
		// Kinematic, with an inertia of 2.5.
		body.isKinematic = true;
		body.inertia = 2.5f;
		wheel.hitSfx = new AudioClip("wheel hit");
		wheel.winBellSfx = new AudioClip("win bell");
		wheel.screenManager = wheelScreen;
		// Tagged and marked as a prefab, so it never stays in the scene.
		GameObject knob = new GameObject("Knob") { tag = Tags.wheelKnob };
		knob.AddComponent<Collider2D>().radius = 0.1f;
		wheel.knobBlueprint = Prefab(knob).transform;
		wheelScreen.wheel = wheel;
		arrowPointer.wheelManager = wheel;
		// The order is the slots root, then the wheel screen, then the wheel.
		hud.gameType = new[] { slots, screen, wheelGo };

		// Created last, so its Start runs after those of SlotManager and HUDManager.
		GameObject managerGo = Obj("GameManager", null);
		managerGo.tag = Tags.gameManager;
		GameManager manager = managerGo.AddComponent<GameManager>();
		managerGo.AddComponent<AudioSource>().clip = new AudioClip("machine music");
		manager.sessionTemplate = Session();
		manager.sfxManager = sfx;
		manager.slotManager = slotManager;
		manager.hudManager = hud;
		manager.storeManager = store;
		manager.machineBg = machineBg;
		manager.machineFrame = machine.frameImage;
		spinBttn.gameManager = manager;
		wheelScreen.gameManager = manager;
		// false goes to the BetDown button and true to BetUp.
		Link(hud.betBttns[0].onClick, manager, "ChangeBet", false);
		Link(hud.betBttns[1].onClick, manager, "ChangeBet", true);
		Link(buy.onClick, manager, "BuyCoinsPackage");
		Link(hud.audioOptions[0].onValueChanged, manager, "ToggleMusic");
		Link(hud.audioOptions[1].onValueChanged, manager, "ToggleSfx");
		// The offer is bought with argument 0.
		Link(buyOffer.onClick, manager, "BuyFirstOffer", 0);
		Link(closeOffer.onClick, manager, "CloseFirstOffer");
	}

	/// <summary>
	/// Each call builds a new GameSession object with the same five components and marks it as a
	/// prefab.
	/// </summary>
	static GameObject Session() {
		GameObject go = new GameObject("GameSession") { tag = Tags.gameSession };
		go.AddComponent<GameSession>();
		go.AddComponent<PlayerData>();
		go.AddComponent<IAPManager>();
		go.AddComponent<AdsManager>();
		go.AddComponent<FbManager>();
		return Prefab(go);
	}

	/// <summary>
	/// Lock is created after Play and carries a Cover, so while Lock is active Host treats Play as
	/// covered and only Lock's own children, such as Unlock, can be tapped.
	/// </summary>
	static LevelNode LevelNodePrefab() {
		GameObject go = new GameObject("LvlNode");
		LevelNode node = go.AddComponent<LevelNode>();
		Button play = Bttn("Play", go, node, "GoToMachine");
		node.lvlPic = play.gameObject.AddComponent<Image>();
		node.lvlName = Label("Name", go);
		GameObject lockGo = Obj("Lock", go);
		lockGo.AddComponent<Cover>();
		node.myLock = lockGo.AddComponent<LevelLock>();
		node.myLock.bgReq = lockGo.AddComponent<Image>();
		node.lockedPic = Pic("LockedPic", lockGo);
		node.myLock.amountReq = Label("Price", lockGo);
		node.myLock.iconReq = Pic("PriceIcon", lockGo);
		node.myLock.unlockBttn = Bttn("Unlock", lockGo, node, "UnlockLevel");
		Prefab(go);
		return node;
	}

	/// <summary>
	/// The button starts non-interactable; the enable clip calls EnterCard at 0.3 seconds and
	/// ActivateDummyBttn at 0.6 seconds, and a tap sets the grow trigger, whose event calls GrowNow
	/// at 0.5 seconds.
	/// </summary>
	static CardDummy DummyPrefab() {
		GameObject go = new GameObject("CardDummy");
		CardDummy dummy = go.AddComponent<CardDummy>();
		go.AddComponent<Image>();
		Animator anim = go.AddComponent<Animator>();
		anim.AddEvent("enable", "EnterCard", 0.3f);
		anim.AddEvent("enable", "ActivateDummyBttn", 0.6f);
		anim.AddEvent("grow", "GrowNow", 0.5f);
		anim.AddEvent("dispose", "DestroyNow", 0.5f);
		Button bttn = go.AddComponent<Button>();
		bttn.interactable = false;
		Link(bttn.onClick, anim, "SetTrigger", "grow");
		dummy.dialog = Label("TapToScratch", go, "Tap to scratch!").gameObject;
		Prefab(go);
		return dummy;
	}

	static ScratchCardLogic CardPrefab() {
		GameObject go = new GameObject("ScratchCard");
		ScratchCardLogic card = go.AddComponent<ScratchCardLogic>();
		// Each cover piece carries an EventTrigger, which lets Host.Scratch send it PointerEnter.
		GameObject piece = new GameObject("Piece");
		piece.AddComponent<Image>();
		piece.AddComponent<EventTrigger>();
		card.coverBlueprint = (RectTransform)Prefab(piece).transform;
		// Three prize pictures and three grid boxes, numbered 1 to 3.
		card.prizeBoxes = Enumerable.Range(1, 3).Select(i => Pic("Prize" + i, go)).ToArray();
		card.coverBoxes = Enumerable.Range(1, 3).Select(i => (RectTransform)Add<GridLayoutGroup>("Box" + i, go).transform).ToArray();
		Prefab(go);
		return card;
	}

	static RectTransform ReelPrefab() {
		GameObject go = new GameObject("Reel");
		Reel reel = go.AddComponent<Reel>();
		reel.stopSfx = new AudioClip("reel stop");
		reel.revealSfx = new AudioClip("mystery reveal");
		go.AddComponent<AudioSource>();
		go.AddComponent<Animator>();
		// A reel is 2 wide and 10 tall.
		return Sized(Prefab(go), 2, 10);
	}

	static RectTransform SymbolPrefab() {
		GameObject go = new GameObject("Symbol");
		go.AddComponent<Image>();
		// The Reveal trigger calls ChangeIcon 0.1 seconds in.
		go.AddComponent<Animator>().AddEvent("Reveal", "ChangeIcon", 0.1f);
		go.AddComponent<Symbol>();
		return Sized(Prefab(go), 1.9f, 1.9f);
	}

	static RectTransform PaylineNodePrefab() {
		GameObject go = new GameObject("PaylineNode");
		PaylineInfoNode node = go.AddComponent<PaylineInfoNode>();
		node.grid = Add<GridLayoutGroup>("Grid", go);
		node.label = Label("Line", go);
		// The cell is a prefab of its own, apart from the node prefab.
		GameObject cell = new GameObject("Cell");
		node.symbolNode = cell.AddComponent<Image>();
		Prefab(cell);
		return (RectTransform)Prefab(go).transform;
	}

	/// <summary>The coin store with its packs and offers, opened with the overlay by open; the offers' login goes to fbLogin, or through the store's own invite.</summary>
	static StoreManager Store(GameObject parent, GameObject overlay, Button open, Object fbLogin, string fbMethod, out Toggle[] packs, out Button buy) {
		GameObject go = Obj("CoinsStore", parent, false);
		StoreManager store = go.AddComponent<StoreManager>();
		// Opening shows the store and the overlay, then refreshes the offers.
		Link(open.onClick, go, "SetActive", true);
		Link(open.onClick, overlay, "SetActive", true);
		Link(open.onClick, store, "GetOffersStates");
		ToggleGroup group = go.AddComponent<ToggleGroup>();
		// Six packs share one group, so Host's click only ever turns a pack on; the first pack
		// starts on.
		packs = Enumerable.Range(1, 6).Select(i => Tgl("Pack" + i, go, null, null)).ToArray();
		foreach (Toggle pack in packs) pack.group = group;
		packs[0].isOn = true;
		// Every pack gets children named Amount and Price, so Host lists them as Pack1/Amount and
		// so on.
		store.storeCoinsAmount = packs.Select(p => Label("Amount", p.gameObject)).ToArray();
		store.storeCoinsPrices = packs.Select(p => Label("Price", p.gameObject)).ToArray();
		buy = Bttn("Buy", go, null, null);
		Closer("CloseStore", go, go, overlay);
		GameObject adWait = Obj("AdWait", go, false), fbWait = Obj("FbWait", go, false);
		// Each offer has three states in this order, and all of them start hidden.
		store.adOfferStates = new[] { Label("NoAd", go, "No videos right now").gameObject, Bttn("WatchAd", go, store, "AcceptAdOffer").gameObject, adWait };
		store.adTimeLeftLabel = Label("AdTimeLeft", adWait);
		// With no fbLogin the connect button calls AcceptFbOffer and then refreshes the offers;
		// otherwise it calls only the given method.
		Button connect = Bttn("FbConnect", go, fbLogin ?? store, fbMethod ?? "AcceptFbOffer");
		if (fbLogin == null) Link(connect.onClick, store, "GetOffersStates");
		store.fbOfferStates = new[] { connect.gameObject, Bttn("InviteOffer", go, store, "AcceptFbOffer").gameObject, fbWait };
		store.fbTimeLeftLabel = Label("FbTimeLeft", fbWait);
		foreach (GameObject state in store.adOfferStates.Concat(store.fbOfferStates)) state.SetActive(false);
		return store;
	}

	class PurchaseDialog {
		/// <summary>
		/// Holds the parts of the purchase dialog that the menu and the HUD copy into their own
		/// fields; the texts are Title, Message, Received and Amount in that order.
		/// </summary>
		public GameObject root, exit;
		public Image bg, icon;
		public Text[] texts;

		public PurchaseDialog(GameObject parent, GameObject overlay) {
			root = Obj("PurchaseDialog", parent, false);
			bg = root.AddComponent<Image>();
			texts = new[] { "Title", "Message", "Received", "Amount" }.Select(n => Label(n, root)).ToArray();
			icon = Pic("Icon", root);
			exit = Closer("CloseDialog", root, root, overlay).gameObject;
		}
	}

	/// <summary>
	/// Starts hidden; while shown, its Cover blocks every sibling created before it.
	/// </summary>
	static GameObject Overlay(GameObject parent) {
		GameObject overlay = Obj("Overlay", parent, false);
		overlay.AddComponent<Cover>();
		return overlay;
	}

	/// <summary>
	/// The clip names become the effects list in the order given.
	/// </summary>
	static FxManager Sfx(GameObject parent, params string[] clips) {
		FxManager fx = Add<FxManager>("Sfx", parent);
		fx.gameObject.AddComponent<AudioSource>();
		fx.fxsUI = Clips(clips);
		return fx;
	}

	static GameObject Obj(string name, GameObject parent, bool active = true) {
		GameObject go = new GameObject(name);
		// Passing false to SetParent keeps the child's local values as they are.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	static T Add<T>(string name, GameObject parent, bool active = true) where T : Component, new() {
		return Obj(name, parent, active).AddComponent<T>();
	}

	/// <summary>
	/// Marks the object as an asset and returns the same object, so calls can be chained.
	/// </summary>
	static GameObject Prefab(GameObject root) {
		Engine.MarkAsset(root);
		return root;
	}

	static RectTransform Sized(GameObject go, float width, float height) {
		RectTransform rt = (RectTransform)go.transform;
		// Sets the size with the rect's corner at 0, 0.
		rt.rect = new Rect(0, 0, width, height);
		return rt;
	}

	static Text Label(string name, GameObject parent, string text = "") {
		Text t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	static Image Pic(string name, GameObject parent) { return Add<Image>(name, parent); }

	/// <summary>
	/// With a null target no listener is added, so the caller can wire the click later.
	/// </summary>
	static Button Bttn(string name, GameObject parent, Object target, string method, object arg = null) {
		Button b = Add<Button>(name, parent);
		if (target != null) Link(b.onClick, target, method, arg);
		return b;
	}

	/// <summary>A button that hides each of the objects given.</summary>
	static Button Closer(string name, GameObject parent, params GameObject[] hide) {
		Button b = Add<Button>(name, parent);
		// One listener per object, in the order given.
		foreach (GameObject go in hide) Link(b.onClick, go, "SetActive", false);
		return b;
	}

	static Toggle Tgl(string name, GameObject parent, Object target, string method) {
		Toggle t = Add<Toggle>(name, parent);
		// Linked without an argument, so the toggle's value is what the method receives.
		if (target != null) Link(t.onValueChanged, target, method);
		return t;
	}

	/// <summary>An input field that a press selects (PointerDown) and whose typing recalculates the exchange.</summary>
	static InputField Input(string name, GameObject parent, GemsExchange exchange, bool asked) {
		InputField f = Add<InputField>(name, parent);
		// The press calls SelectTextInputs with the asked flag, and each change recalculates with
		// the same flag.
		f.gameObject.AddComponent<EventTrigger>().triggers.Add(Entry(EventTriggerType.PointerDown, exchange, "SelectTextInputs", asked));
		Link(f.onValueChanged, exchange, "CalculateCurrenciesAmount", asked);
		return f;
	}

	static EventTrigger.Entry Entry(EventTriggerType type, Object target, string method, object arg = null) {
		EventTrigger.Entry e = new EventTrigger.Entry { eventID = type };
		Link(e.callback, target, method, arg);
		return e;
	}

	/// <summary>
	/// A null arg means no argument at all, so null itself can never be passed; values such as
	/// false, 0 and "grow" are passed on.
	/// </summary>
	static void Link(UnityEventBase e, Object target, string method, object arg = null) {
		if (arg == null) e.AddPersistentListener(target, method);
		else e.AddPersistentListener(target, method, arg);
	}

	static Sprite[] Arts(params string[] names) { return names.Select(n => new Sprite(n)).ToArray(); }
	static AudioClip[] Clips(params string[] names) { return names.Select(n => new AudioClip(n)).ToArray(); }
}

/// <summary>Stands in for the machine's win clips, which show the win dialog and hide it again.</summary>
public class WinDialogClip : MonoBehaviour {
	/// <summary>
	/// The win dialog that the two animation events show and hide.
	/// </summary>
	public GameObject dialog;

	void ShowWinDialog() { dialog.SetActive(true); }
	void HideWinDialog() { dialog.SetActive(false); }
}
