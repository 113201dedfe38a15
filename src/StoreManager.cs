/*
 * Runs the store panel. It fills coin package amounts and prices, and shows an ad-reward offer and
 * a Facebook invite offer, each either available or counting down to respawn. Services are fetched
 * from the game-session object when first needed. Rewards go to the menu manager or the game
 * manager, whichever exists, and then the offer states are re-read.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreManager : MonoBehaviour {

	public Text[]       storeCoinsAmount;
	public Text[]       storeCoinsPrices;

	public GameObject[] adOfferStates;
	public GameObject[] fbOfferStates;

	public Text adTimeLeftLabel;
	public Text fbTimeLeftLabel;

	private IAPManager iapManager;
	private PlayerData playerData;
	private AdsManager adsManager;
	private FbManager  fbManager;
	private bool       waitingAdOffer, waitingFbOffer;
	/// <summary>
	/// These hold the seconds left until each offer returns; Update counts them down.
	/// </summary>
	private float      adOfferRespawnTime, fbOfferRespawnTime;

	void Start () {
		// MenuManager.Start also calls SetCoinsStore, so both entry points fetch the services if
		// they are missing, whatever the order.
		if(iapManager==null){
			GetGameSession();
		}
		SetCoinsStore();
	}// Start

	void Update () {
		if(waitingAdOffer){
			adOfferRespawnTime-= Time.deltaTime;
			RefreshAdOfferWait();
			if(adOfferRespawnTime<=0){
				// Re-reading the states clears the waiting flag unless the offer is still blocked.
				GetOffersStates();
			}
		}
		if(waitingFbOffer){
			fbOfferRespawnTime-= Time.deltaTime;
			RefreshFbOfferWait();
			if(fbOfferRespawnTime<=0){
				GetOffersStates();
			}
		}
	}// Update

	public void AcceptAdOffer(){
		foreach (GameObject go in adOfferStates) {
			go.SetActive(false);
		}
		// The first state object is shown while the ad plays.
		adOfferStates[0].SetActive(true);
		adsManager.ShowAd(GetAdReward);
	}

	public void GetAdReward(){		
		// The menu manager is tried first, then the game manager. If neither is found, no reward
		// is given, but the states still refresh.
		GameObject go= GameObject.FindGameObjectWithTag(Tags.menuManager);
		if(go!=null){
			MenuManager mm= go.GetComponent<MenuManager>();
			mm.AddCurrency(25000,Currency.coins);
			playerData.UseStoreOffer();
			mm.AssessDailyAd();
		}else{
			go= GameObject.FindGameObjectWithTag(Tags.gameManager);
			if(go!=null){
				GameManager gm=go.GetComponent<GameManager>();
				gm.PayUser(25000);
				playerData.UseStoreOffer();
			}
		}
		GetOffersStates();
	}

	public void AcceptFbOffer(){
		fbManager.InviteFriends(GetFbReward);
	}

	public void JustInviteFriends(){
		// A null callback means inviting gives no reward.
		fbManager.InviteFriends(null);
	}

	public void GetFbReward(){		
		GameObject go= GameObject.FindGameObjectWithTag(Tags.menuManager);
		if(go!=null){
			MenuManager mm= go.GetComponent<MenuManager>();
			mm.AddCurrency(50000,Currency.coins);
			playerData.UseFbOffer();
		}else{
			go= GameObject.FindGameObjectWithTag(Tags.gameManager);
			if(go!=null){
				GameManager gm=go.GetComponent<GameManager>();
				gm.PayUser(50000);
				playerData.UseFbOffer();
			}
		}
		GetOffersStates();
	}

	private void GetGameSession(){
		GameObject go= GameObject.FindGameObjectWithTag(Tags.gameSession);
		iapManager= go.GetComponent<IAPManager>();
		playerData= go.GetComponent<PlayerData>();
		adsManager= go.GetComponent<AdsManager>();
		fbManager=go.GetComponent<FbManager>();
	}// GetGameSession

	public void SetCoinsStore(){
		if(iapManager==null){
			GetGameSession();
		}
		for (int i = 0; i < storeCoinsAmount.Length; i++) {
			// Label i shows product i, so the price labels need at least as many entries as the
			// amount labels.
			storeCoinsAmount[i].text= string.Format("{0:#,##0}",IAPManager.productsAmount[i]);
			storeCoinsPrices[i].text= iapManager.ProductPrice(i);
		}
	}//SetCoinsStore

	public void GetOffersStates(){
		if(playerData==null){
			GetGameSession();
		}

		///////////////////// AD OFFER SELECTOR
		playerData.CheckStoreAdOffer();
		// Every state object is hidden first, so only the one chosen below stays active.
		foreach (GameObject go in adOfferStates) {
			go.SetActive(false);
		}
		waitingAdOffer=false;
		// Below two uses, state 1 shows when ads are available and state 0 otherwise. From two
		// uses on, the countdown in state 2 shows.
		if(playerData.UsedStoreOffer<2){
			if(adsManager.HasAds){
				adOfferStates[1].SetActive(true);				
			}else{
				adOfferStates[0].SetActive(true);
			}
		}else{
			adOfferStates[2].SetActive(true);
			waitingAdOffer=true;
			adOfferRespawnTime= playerData.SecondsUntilStoreOfferRespawns();
			RefreshAdOfferWait();
		}

		///////////////////// FB OFFER SELECTOR
		foreach (GameObject go in fbOfferStates) {
			go.SetActive(false);
		}
		waitingFbOffer=false;
		// Not logged in shows state 0. Logged in with time left shows the countdown in state 2;
		// otherwise the offer is ready in state 1.
		if(fbManager.LoggedIn){
			fbOfferRespawnTime= playerData.SecondsUntilFbRespawns();
			if(fbOfferRespawnTime>0){
				fbOfferStates[2].SetActive(true);
				waitingFbOffer=true;
				RefreshFbOfferWait();
			}else{
				fbOfferStates[1].SetActive(true);
			}
		}else{
			fbOfferStates[0].SetActive(true);
		}
	}// GetOffersStates

	private void RefreshAdOfferWait(){
		// For 3725 seconds, minutes is 62, hours is 1 and seconds is 5, then minutes drops to 2,
		// giving "1:02:05". Seconds are taken before minutes loses the hours.
		int minutes = Mathf.FloorToInt(adOfferRespawnTime / 60);
        int hours= Mathf.FloorToInt(minutes / 60f);
        int seconds = Mathf.FloorToInt(adOfferRespawnTime - minutes * 60);
        minutes-= hours * 60;
        string niceTime = string.Format("{0:0}:{1:00}:{2:00}", hours, minutes, seconds);
        adTimeLeftLabel.text = "Next reward in\n" + niceTime;		
	}//RefreshAdOfferWait

	private void RefreshFbOfferWait(){
		// Uses the same arithmetic as the ad countdown.
		int minutes = Mathf.FloorToInt(fbOfferRespawnTime / 60);
        int hours= Mathf.FloorToInt(minutes / 60f);
        int seconds = Mathf.FloorToInt(fbOfferRespawnTime - minutes * 60);
        minutes-= hours * 60;
        string niceTime = string.Format("{0:0}:{1:00}:{2:00}", hours, minutes, seconds);
        fbTimeLeftLabel.text = "Next reward in\n" + niceTime;		
	}//RefreshFbOfferWait
}//
