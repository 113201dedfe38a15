/*
 * Runs the slot scene: it sets the machine and HUD up for the chosen level, charges the bet for
 * each spin, pays wins and wheel rewards, switches sound, and handles coin purchases. Every coin
 * change goes to playerData first, and the HUD is then given the stored total, so the display
 * follows the saved balance. A purchase is sent to iapManager with PurchaseSuccessful and
 * PurchaseFailed as callbacks. The buyingFirstOffer flag, which BuyFirstOffer sets, lasts through
 * that wait, so only a paid first offer is marked as claimed. Bet amounts are always read as
 * SlotSpecs.betsList[level][betIndex].
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : ManagerBase {

	public FxManager    sfxManager;
	public SlotManager  slotManager;
	public HUDManager   hudManager;
	public StoreManager storeManager;
	public Image        machineBg;
	public Image        machineFrame;

	private AudioSource audio;
	private int         level;
	private int         betIndex;
	private bool        buyingFirstOffer;



	/// <summary>
	/// Sets the machine up for the level the menu picked, with the art the loading screen kept.
	/// Runs after SlotManager.Start and HUDManager.Start, which set what PauseSlots needs.
	/// </summary>
	void Start(){
		base.Start();
		audio=GetComponent<AudioSource>();
		if(AudioManager.Instance.Music){
			audio.Play();
		}

		level= gameSession.SlotLvl;
		GameObject muleObj= GameObject.FindGameObjectWithTag(Tags.assetsMule);
		AssetsMule mule= muleObj.GetComponent<AssetsMule>();
		machineBg.sprite= mule.bG;
		machineFrame.sprite= mule.frame;
		// Columns 0 and 1 of this level's SlotSpecs.slotMachines row are passed as a two-flag
		// array. The mule's sprites and symbols are handed over before the mule is destroyed.
		slotManager.SetMachine(level,new bool[]{SlotSpecs.slotMachines[level,0],SlotSpecs.slotMachines[level,1]},mule.symbols);
		Destroy(muleObj);

		// ChangeBet saves the index for each level through SavePlayerBet. It is read back here to
		// pick the amount from betsList.
		betIndex= playerData.CurrentPlayerBet(level);
		hudManager.UpdateBet(SlotSpecs.betsList[level][betIndex]);
		hudManager.OverridePlayerCoins(playerData.PlayerCurrency(Currency.coins));
		hudManager.AssessSoundOptions();
		SetCoinsPrices();

		if(!playerData.ClaimedFirstOffer){
			hudManager.ShowFirstOffer();
		}
	}//Start

////////////////////////////// SLOTS
	public void SpinReels(bool auto){
		if(slotManager.ReadyToSpin){
			int bet= SlotSpecs.betsList[level][betIndex];
			// The bet is taken before the reels start. With too few coins, auto-spin is switched
			// off and option dialog 0 opens.
			if(playerData.PlayerCurrency(Currency.coins)>=bet){
				playerData.AddPlayerCurrency(-bet,Currency.coins);
				hudManager.UpdatePlayerCoins(playerData.PlayerCurrency(Currency.coins));
				hudManager.WishGoodLuck(slotManager.LinesPlaying);
				slotManager.SpinReels(betIndex);
			}else{
				slotManager.AutoSpin= false;
				hudManager.SetOptionDialog(0);
			}
		}else if(!auto){
			slotManager.StopReels();
		}
	}// SpinReels

	public void SetAutoSpin(bool value){
		slotManager.AutoSpin= value;
	}

	public void SpinningStopped(){
		hudManager.SlotInfoBlank();
	}

	public void PayUser(int amount){
		playerData.AddPlayerCurrency(amount,Currency.coins);
		hudManager.UpdatePlayerCoins(playerData.PlayerCurrency(Currency.coins));
	}

	public void PauseSlots(bool value){
		slotManager.PauseMachine(value);
	}

	/// <summary>
	/// Steps through the level's bets, from the first to the last, and keeps the choice.
	/// </summary>
	public void ChangeBet(bool up){
		// Clamped at both ends. With four bets, index 3 stays 3 going up and 0 stays 0 going down,
		// and the unchanged index is still saved and shown.
		betIndex= Mathf.Clamp(betIndex+(up ? 1 : -1),0,SlotSpecs.betsList[level].Length-1);
		playerData.SavePlayerBet(level,betIndex);
		hudManager.UpdateBet(SlotSpecs.betsList[level][betIndex]);
	}

////////////////////////////// WHEEL OF FORTUNE
	public void PlayWheelIntro(){
		sfxManager.PlaySfx(3); // Wheel intro sfx
	}

	/// <summary>
	/// Currencies 0 to 4 are paid as such, and 5 is scratch cards.
	/// </summary>
	public void GiveRewardFromWheel(long amount, int currency){
		// The cast holds because Currency lists coins to diamonds as 0 to 4. Only coins are shown
		// on the HUD, so only coins refresh it.
		if(currency<5){
			playerData.AddPlayerCurrency(amount,(Currency)currency);
			if(currency==(int)Currency.coins){
				hudManager.UpdatePlayerCoins(playerData.PlayerCurrency(Currency.coins));
			}
		}else{
			playerData.AddScratchCards(amount);
		}
	}

	public void ReturnFromWheel(){
		slotManager.GettingReadyToSpin();
	}

////////////////////////////// MENU SCENE
	public void GoToMainMenu(){
		gameSession.NextScene= ScenesList.menuScreen;
		// The menu is reached through the loading scene, and NextScene is set first. The load
		// waits until the 0.5-second fade to black ends.
		CameraFade.StartAlphaFade(Color.black,false,0.5f,0f,()=>{ 
			SceneManager.LoadScene(ScenesList.loadingScreen); 
		});
	}

////////////////////////////// SOUND OPTIONS
	public void ToggleMusic(){
		AudioManager.Instance.MusicActive(!AudioManager.Instance.Music);
		// The source is started if it was not playing, for example when music was off at Start.
		// After that, music is muted or unmuted by volume, not stopped.
		if(!audio.isPlaying){audio.Play();}
		audio.volume= AudioManager.Instance.Music ? 1.0f : 0f;
	}

	public void ToggleSfx(){		
		AudioManager.Instance.SfxActive(!AudioManager.Instance.Sfx);
		sfxManager.PlaySfx(0);
	}

////////////////////////////// COINS PURCHASES
	public void SetCoinsPrices(){
		storeManager.SetCoinsStore();
	}

	public void BuyCoinsPackage(){
		// The HUD's CoinPackToggled value is used as the product index.
		PurchasingProduct(hudManager.CoinPackToggled());
	}

	/// <summary>
	/// The offer is claimed only once the purchase is paid; until then it can be bought again.
	/// </summary>
	public void BuyFirstOffer(int product){
		buyingFirstOffer= true;
		PurchasingProduct(product);
	}

	public void CloseFirstOffer(){
		hudManager.FirstTimeOffer.SetActive(false);
		PauseSlots(false);
	}

	void PurchasingProduct(int index){
		// The dialog stays on Connecting until iapManager calls one of the two handlers below.
		hudManager.SetPurchaseDialog(HUDManager.dialogStage.Connecting);
		iapManager.PurchaseItem(index,PurchaseSuccessful,PurchaseFailed);
	}

	public void PurchaseSuccessful(int product){
		// The product index picks the coin amount. The format {0:#,##0} groups thousands, so 25000
		// is shown as 25,000.
		long amount= IAPManager.productsAmount[product];
		playerData.AddPlayerCurrency(amount,Currency.coins);
		hudManager.UpdatePlayerCoins(playerData.PlayerCurrency(Currency.coins));
		hudManager.SetPurchaseDialog(HUDManager.dialogStage.Success,string.Format("{0:#,##0}",amount));

		if(buyingFirstOffer){
			playerData.FirstOfferClaimed();
			CloseFirstOffer();
		}
		// Cleared after every outcome, as it is in PurchaseFailed, so a later coin pack purchase
		// is not taken for the first offer.
		buyingFirstOffer= false;
	}// PurchaseSuccessful

	public void PurchaseFailed(bool wasCancelled){
		buyingFirstOffer= false;
		hudManager.SetPurchaseDialog(wasCancelled ? HUDManager.dialogStage.Cancelled : HUDManager.dialogStage.Error);
	}
}//
