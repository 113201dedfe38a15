/*
 * Drives the main menu. Start plays music if it is enabled, fills the coin, gem and scratch-card
 * labels, builds a chain of level nodes linked to their neighbours, and checks Facebook login, the
 * daily ad and the review prompt. Coin changes go through AddCurrency into player data, and Update
 * then counts the label up or down over frames; gem labels refresh at once. Purchases show a wait
 * dialog and call the purchase manager with success and failure callbacks, which reuse the same
 * dialog for the result.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuManager : ManagerBase {

	public Animator        frameAnim;
	public FxManager       sfxManager;
	public Text            playerCoins;
	public Text[]          playerGems;
	public StoreManager    storeManager;
	public Sprite[]        currencyIcons;
	public GemsTransaction gemsTransaction;
	public GameObject      povertyDialog;
	public Toggle[]        coinsToggles;
	public GameObject      CoinsStore;
	public Toggle[]        audioOptions;
	public Sprite[]        dialogBgs;
	public GameObject      purchaseDialog;
	public Image           dialogBG;
	public Text[]          dialogText;
	public Image           dialogIcon;
	public GameObject      dialogExit;
	public ScratchCardsManager cardsManager;
	public Text            scratchCardsAmount;
	public GameObject      dailyAdBttn;
	public GameObject[]    fbLogObjs;
	public Image           userPic;
	public Text            fbUserName;
	public Sprite[]        lvlsIcons;
	public RectTransform   nodeHolder;
	public LevelNode       lvlNodeBlueprint;
	public GameObject      overlay;
	public GameObject      CannotUnlockDialog;
	public GameObject      reviewNowBttn;

	private AudioSource    audio;
	/// <summary>
	/// displayedCoins is what the label shows; targetCoins is the balance it animates toward.
	/// </summary>
	private long           displayedCoins, targetCoins;
	/// <summary>
	/// 0 means idle, 1 means counting up and -1 means counting down; it is also added to every step
	/// so the count keeps moving when the rounded fraction is zero.
	/// </summary>
	private int            modifyStatus;



	void Start(){
		base.Start();
		audio=GetComponent<AudioSource>();
		if(AudioManager.Instance.Music){
			audio.Play();
		}

		playerCoins.text=string.Format("{0:#,##0}",playerData.PlayerCurrency(Currency.coins));
		// Both start equal, so Update stays idle until UpdatePlayerCoins sets a new target.
		displayedCoins=targetCoins= playerData.PlayerCurrency(Currency.coins);
		SetCoinsPrices();
		RefreshScratchCards();

		bool[] lockStates= playerData.UnlockedLvls;

		// All nodes are created before any is configured, so each node can be linked to the next
		// node in the second loop.
		LevelNode[] lvlNodes= new LevelNode[lockStates.Length];
		LevelNode myLvlNode;
		for(int i=0; i<lvlNodes.Length; i++){
			myLvlNode= Instantiate<LevelNode>(lvlNodeBlueprint);
			myLvlNode.name="LvlNode"+i;
			// Passing false keeps the prefab's local layout instead of its world position.
			myLvlNode.GetComponent<RectTransform>().SetParent(nodeHolder,false);
			lvlNodes[i]= myLvlNode;
		}
		for(int i=0; i<lvlNodes.Length; i++){
			myLvlNode= lvlNodes[i];
			// first node
			if(i<1){
				// The first node is always unlocked, costs 0, and links to node 1, so at least two
				// levels are needed.
				myLvlNode.SetNode(true,null,lvlNodes[1],0,0,
								currencyIcons[0],
								lvlsIcons[SettingsLevels.lvlsNames.Length],//locked
								lvlsIcons[0],
								SettingsLevels.lvlsNames[0],
								0,
								this);
			}
			// middle nodes 
			else if(i<lvlNodes.Length-1){
				// Each unlockReqs row holds the amount at index 0 and the currency index at index
				// 1.
				int[] unlockReq= SettingsLevels.unlockReqs[i];
				int unlockAmount= unlockReq[0];
				int unlockCurrency= unlockReq[1];
				// lvlsIcons holds the level icons first, then the locked icons. With 5 names,
				// level 2 uses icon 2 and locked icon 7.
				myLvlNode.SetNode(lockStates[i],lvlNodes[i-1],lvlNodes[i+1],
							   unlockCurrency,unlockAmount,
							   currencyIcons[unlockCurrency],
							   lvlsIcons[SettingsLevels.lvlsNames.Length+i],
							   lvlsIcons[i],
							   SettingsLevels.lvlsNames[i],
								i,
							    this);
			}
			// last node
			else{
				int[] unlockReq= SettingsLevels.unlockReqs[i];
				int unlockAmount= unlockReq[0];
				int unlockCurrency= unlockReq[1];
				// The last node has no next link.
				myLvlNode.SetNode(lockStates[i],lvlNodes[i-1],null,
							   unlockCurrency,unlockAmount,
							   currencyIcons[unlockCurrency],
							   lvlsIcons[SettingsLevels.lvlsNames.Length+i],
							   lvlsIcons[i],
							   SettingsLevels.lvlsNames[i],
								i,
							    this);
			}
		}// for 

		UpdatePlayerGems();
		CheckFb();
		AssessDailyAd();

		// Each menu start below 5 increments the counter, and the review button shows at exactly
		// 5. DropAReview pushes the counter past 5, which stops both.
		if(playerData.ReviewCounter==5){
			reviewNowBttn.SetActive(true);
		}else if(playerData.ReviewCounter<5){
			playerData.AddReviewCounter();
		}
	}//Start

	void Update () {
		if(modifyStatus!=0){
			// Counting up from 100 to 200 gives a step of ceil(30)+1=31, so 131, then 22, and so
			// on. Counting down with a remaining difference of -1 gives ceil(-0.3)+(-1)=-1, so the
			// count still reaches the target. Overshoot is clamped below.
			long step= (long)Mathf.Ceil((targetCoins-displayedCoins)*0.3f)+modifyStatus;
			displayedCoins+= step;
			if(modifyStatus>0){ 
				if(displayedCoins>=targetCoins){
					displayedCoins=targetCoins;
					modifyStatus=0;
				}
			}else if(displayedCoins<=targetCoins){
				displayedCoins=targetCoins; 
				modifyStatus=0;
			}
			playerCoins.text= string.Format("{0:#,##0}",displayedCoins);
		}
	}// Update

	public void SetCoinsPrices(){
		storeManager.SetCoinsStore();
	}// SetCoinsPrice

	public void AssessSoundOptions(){
		// Toggle 0 is music and toggle 1 is sound effects.
		audioOptions[0].isOn= AudioManager.Instance.Music;
		audioOptions[1].isOn= AudioManager.Instance.Sfx;
	}

	public void ToggleMusic(){
		AudioManager.Instance.MusicActive(!AudioManager.Instance.Music);
		// Music is never stopped; turning it off sets the volume to 0. This also starts playback
		// if music was off when the menu opened.
		if(!audio.isPlaying){audio.Play();}
		audio.volume= AudioManager.Instance.Music ? 1.0f : 0f;
	}

	public void ToggleSfx(){		
		AudioManager.Instance.SfxActive(!AudioManager.Instance.Sfx);
		// PlaySfx checks the new flag, so this click is heard only when effects were just turned
		// on.
		sfxManager.PlaySfx(0);
	}

	/// <summary>
	/// A target equal to the displayed value leaves modifyStatus as it is.
	/// </summary>
	public void UpdatePlayerCoins(long c){
		targetCoins= c;
		if(targetCoins>displayedCoins){
			modifyStatus= 1;
		}else if(targetCoins<displayedCoins){
			modifyStatus= -1;
		}
	}

	public void UpdatePlayerGems(){
		for(int i=0; i<playerGems.Length; i++){
			// Label i shows currency i+1, because currency 0 is coins.
			playerGems[i].text= string.Format("{0:#,##0}",playerData.PlayerCurrency(i+1));
		}
	}
////////////////////////////// Scratch Cards

	public long RemainingCards(){
		return playerData.PlayerScratchCards;
	}

	public void BuyMoreCards(){
		// PurchaseSuccessful treats product indices from 6 upward as scratch cards.
		PurchasingProduct(6);
	}

	public void RefreshScratchCards(){
		scratchCardsAmount.text= string.Format("{0:#,##0}",playerData.PlayerScratchCards);
	}

	public void AddCards(long amount){
		playerData.AddScratchCards(amount);
		RefreshScratchCards();
	}

	public void GoToScratchArea(bool value){
		frameAnim.SetBool("CardFocus",value);
	}

////////////////////////////// CURRENCY PURCHASE	
	public void AddCurrency(long amount, Currency currency){
		// The balance changes in player data first. Coins then animate toward the new total and
		// gems refresh at once. Sounds play only for gains.
		playerData.AddPlayerCurrency(amount,currency);
		if(currency==Currency.coins){
			UpdatePlayerCoins(playerData.PlayerCurrency(Currency.coins));
			if(amount>0){
				sfxManager.PlaySfx(5);
			}
		}else{
			UpdatePlayerGems();
			if(amount>0){
				sfxManager.PlaySfx(8);
			}
		}
	}// AddPlayerCurrency

////////////////////////////// MONEY RETRIEVING	
	public float RefillMinutesStored(){
		return playerData.MinutesSinceLastMoneyRetrieval();
	}

////////////////////////////// GEMS EXCHANGE
	public void OfferGemExchange(int currencyOffered, long amountOffered, int currencyAsked, long amountAsked){

		// Only the offered currency's balance is checked. The transaction dialog receives this
		// manager along with both currencies and their icons.
		if(playerData.PlayerCurrency(currencyOffered)>=amountOffered){
			gemsTransaction.gameObject.SetActive(true);
			gemsTransaction.SetTransaction((Currency)currencyOffered,amountOffered,currencyIcons[currencyOffered],(Currency)currencyAsked,amountAsked,currencyIcons[currencyAsked],this);
		}else{
			povertyDialog.SetActive(true);
		}
	}

	public void ExchangeGems(Currency offeredCurrency, long offeredAmount, Currency askedCurrency,long askedAmount){
		// The deduction comes before the grant, and both go through AddCurrency so labels and
		// sounds follow.
		AddCurrency(-offeredAmount,offeredCurrency);
		AddCurrency(askedAmount,askedCurrency);
	}

////////////////////////////// LEVELS UNLOCKING
	public bool UnlockLevel(int currencyReq, int amountReq, int lvl){
		// The click sound plays whether or not the unlock succeeds.
		sfxManager.PlaySfx(0);
		if(playerData.PlayerCurrency(currencyReq)>=amountReq){
			// The cost is deducted before the level is recorded as unlocked. Failure shows the
			// overlay and a dialog instead.
			AddCurrency(-amountReq, (Currency)currencyReq);
			playerData.UnlockLevel(lvl);
			sfxManager.PlaySfx(7);
			return true;
		}else{
			overlay.SetActive(true);
			CannotUnlockDialog.SetActive(true);
			return false;
		}
	}//UnlockLevel


////////////////////////////// MACHINE SCENE

	public void GoToSlotMachine(int lvl){
		sfxManager.PlaySfx(9); // "Go to machine" sfx
		// The session records the destination and level. The loading scene is loaded only after
		// the 0.5-second fade to black completes.
		gameSession.NextScene= ScenesList.slotsScreen;
		gameSession.SlotLvl= lvl;
		CameraFade.StartAlphaFade(Color.black,false,0.5f,0f,()=>{ 
			SceneManager.LoadScene(ScenesList.loadingScreen); 
		});
	}

////////////////////////////// COINS PURCHASES
	public void BuyCoinsPackage(){
		for (int i = 0; i < coinsToggles.Length; i++) {
			if(coinsToggles[i].isOn){
				PurchasingProduct(i);
				// Setting i to the length ends the loop after the first selected toggle, whose
				// index is the product index.
				i= coinsToggles.Length;
			}
		}
	}// BuyCoinsPackage

	/// <summary>
	/// The coin store is hidden and a wait dialog with no exit button is shown. The purchase
	/// callbacks later rewrite this same dialog.
	/// </summary>
	void PurchasingProduct(int index){
		CoinsStore.SetActive(false);
		dialogBG.sprite= dialogBgs[0];
		dialogText[0].text= "Please Wait";
		dialogText[1].text= "Your purchase is being processed...";
		dialogText[2].text= string.Empty;
		dialogText[3].text= string.Empty;
		dialogIcon.enabled=false;
		dialogExit.SetActive(false);
		purchaseDialog.SetActive(true);

		iapManager.PurchaseItem(index,PurchaseSuccessful,PurchaseFailed);
	}// PurchasingProduct

	public void PurchaseSuccessful(int product){
		sfxManager.PlaySfx(6);
		long amount= IAPManager.productsAmount[product];
		dialogBG.sprite= dialogBgs[0];
		dialogText[0].text= "Congratulations!";
		dialogText[1].text= string.Empty;
		dialogText[2].text= "You have received";
		dialogText[3].text= string.Format("{0:#,##0}",amount);

		// Purchased coins
		if(product<6){
			dialogIcon.sprite= currencyIcons[0];
			dialogIcon.enabled=true;
			dialogExit.SetActive(true);	
			AddCurrency(amount,Currency.coins);
		}else{
			dialogIcon.sprite= currencyIcons[5];
			dialogIcon.enabled=true;
			dialogExit.SetActive(true);	
			AddCards(amount);
			cardsManager.RefreshCards();
		}
	}// PurchaseSuccess

	public void PurchaseFailed(bool wasCancelled){
		// Cancelled Process
		if(wasCancelled){
			purchaseDialog.SetActive(false);
			overlay.SetActive(false);
		}else{		
			dialogBG.sprite= dialogBgs[1];
			dialogText[0].text= "We are sorry";
			dialogText[1].text= "Something went wrong...\nPlease try again later.";
			dialogText[2].text= string.Empty;
			dialogText[3].text= string.Empty;
			dialogIcon.enabled=false;
			dialogExit.SetActive(true);
		}
	}//PurchaseFailed

	public void AddRefillCoins(long amount){
		// The refill timestamp is reset before the coins are added.
		playerData.MoneyRetrieved();
		AddCurrency(amount,Currency.coins);
	}// AddRefillCoins

////////////////////////////// ADS CENTER   
	public void AssessDailyAd(){
		// The button shows only when player data allows the daily ad and ads are available.
		dailyAdBttn.SetActive(playerData.CanOfferDailyAd && adsManager.HasAds);
	}

	public void ShowDailyAd(){
		// The ad is recorded as watched before it is shown. The coins arrive only when
		// RewardDailyAd is called back.
		dailyAdBttn.SetActive(false);
		playerData.WatchedDailyAd();
		adsManager.ShowAd(RewardDailyAd);
	}// ShowDailyAd

	public void RewardDailyAd(){
		AddCurrency(25000,Currency.coins);		
	}//RewardDailyAd

////////////////////////////// FB CENTER   
	void CheckFb(){
		if(fbManager.LoggedIn){
			UserLoggedIn();
		}
	}

	public void LoginToFb(){
		fbManager.Login(UserLoggedIn);
	}

	public void UserLoggedIn(){
		// Object 0 is hidden and object 1 shown, then the store offers are re-evaluated for the
		// logged-in user.
		fbLogObjs[0].SetActive(false);
		fbLogObjs[1].SetActive(true);

		storeManager.GetOffersStates();
		SetUserData();
	}

	public void SetUserData(){
		// If no picture is loaded yet, it is requested, but it is not assigned in this call.
		if(fbManager.UserPic!=null){
			userPic.sprite= fbManager.UserPic;
		}else{
			fbManager.GetUserPic();
		}
		fbUserName.text=fbManager.UserName;
	}

////////////////////////////// REVIEW CENTER   

	public void DropAReview(){
		// The counter goes past 5, so the review button is not offered on later starts.
		// ReviewReward runs by name half a second after the store page opens.
		playerData.AddReviewCounter();		
		reviewNowBttn.SetActive(false);
		Application.OpenURL("market://details?id=com.example.slotsapp/");		
		Invoke("ReviewReward",0.5f);
	}

	/// <summary>
	/// Reuses the purchase dialog to announce the 50,000-coin review reward.
	/// </summary>
	void ReviewReward(){
		dialogBG.sprite= dialogBgs[0];
		dialogText[0].text= "Thank you!";
		dialogText[1].text= string.Empty;
		dialogText[2].text= "You have received";
		dialogText[3].text= string.Format("{0:#,##0}",50000);
		dialogIcon.sprite= currencyIcons[0];
		dialogIcon.enabled=true;
		dialogExit.SetActive(true);	
		purchaseDialog.SetActive(true);		
		AddCurrency(50000,Currency.coins);	
	}
////////////////////////////// GENERAL PURPOSE   
	public void CallSupport(){
		gameSession.CallSupport();
	}

////////////////////////////// UTIL
	public static string AbbreviateAmount(long amount){
		string s="";
		if(amount>(1000000-1)){// millions
			float M= amount*0.000001f;
			s= string.Format("{0:#,##0.###}",M)+"M";

		}else if(amount>(999)){
			float K= amount*0.001f;
			s= string.Format("{0:#,##0.###}",K)+"K";
		}else{
			s= string.Format("{0:#,##0}",amount);
		}
		return s;
	}
}//
