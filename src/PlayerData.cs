/*
 * Loads and persists the player's progress through PlayerPrefs and PlayerPrefsX: five currency
 * balances, scratch cards, unlocked levels, per-level bets and several cooldown timestamps. Awake
 * reads everything once, and each mutator updates the field and saves at once, so no separate save
 * step exists. Timestamps are DateTime.ToBinary values stored as strings, and each timer is
 * measured against DateTime.Now through ReturnTimePassed. The store offer resets its use count 3
 * hours after its last use, the Facebook offer waits 24 hours, the daily ad 20 hours, and the
 * money-retrieval time is capped at one week.
 */
using UnityEngine;
using System;

public class PlayerData : MonoBehaviour {
	private long[] playerCurrencies;
	private long playerScratchCards;
	private int[] playerBets;
	private bool[] unlockedLvls;
	private long lastRetrievedMoney;
	private long lastRetrievedMenuOffer;
	private int usedStoreOffer;
	private long lastRetrievedStoreOffer;
	private long lastRetrievedFbOffer;
	/// <summary>
	/// The position of each key matches the integer value of the Currency passed to
	/// AddPlayerCurrency and PlayerCurrency.
	/// </summary>
	private string[] currenciesList = { "pCoins", "pRubies", "pSapphires", "pEmeralds", "pDiamonds" };
	private bool claimedFirstOffer;
	private int reviewCounter;

	public long PlayerScratchCards {
		get {
			return playerScratchCards;
		}
	}

	public bool[] UnlockedLvls {
		get {
			return unlockedLvls;
		}
	}

	public int UsedStoreOffer {
		get {
			return usedStoreOffer;
		}
		set {
			usedStoreOffer = value;
		}
	}

	public bool ClaimedFirstOffer {
		get {
			return claimedFirstOffer;
		}
	}

	public int ReviewCounter {
		get {
			return reviewCounter;
		}
	}

	void Awake() {
		playerCurrencies = new long[currenciesList.Length];
		for (int i = 0; i < playerCurrencies.Length; i++) {
			if(i == 0) {
				// Only the first currency starts with a balance, 100000; the others start at 0.
				playerCurrencies[i] = PlayerPrefsX.GetLong(currenciesList[i], 100000);
			} else {
				playerCurrencies[i] = PlayerPrefsX.GetLong(currenciesList[i], 0);
			}
		}

		playerScratchCards = PlayerPrefsX.GetLong("pScratchCards", 0);
		unlockedLvls = PlayerPrefsX.GetBoolArray("unlockedLevels", false, 10);
		// Level 0 is unlocked in memory on every load, even before anything is saved, and both
		// arrays hold 10 entries, so level indexes run from 0 to 9.
		unlockedLvls[0] = true;
		playerBets = PlayerPrefsX.GetIntArray("playerBets", 0, 10);
		// The default is the binary form of a fixed time long past, so on a first run every timer
		// counts as expired.
		lastRetrievedMoney = Convert.ToInt64(PlayerPrefs.GetString("LastRetrievedMoney", new DateTime(1988, 3, 24, 20, 30, 0).ToBinary().ToString()));
		usedStoreOffer = PlayerPrefs.GetInt("usedStoreOffer", 0);

		lastRetrievedStoreOffer = Convert.ToInt64(PlayerPrefs.GetString("LastRetrievedFromStore", new DateTime(1988, 3, 24, 20, 30, 0).ToBinary().ToString()));
		// This runs only after the store timestamp above is loaded, because it measures time from
		// it.
		CheckStoreAdOffer();
		lastRetrievedMenuOffer = Convert.ToInt64(PlayerPrefs.GetString("LastRetrievedFromMenu", new DateTime(1988, 3, 24, 20, 30, 0).ToBinary().ToString()));
		lastRetrievedFbOffer = Convert.ToInt64(PlayerPrefs.GetString("LastRetrievedFb", new DateTime(1988, 3, 24, 20, 30, 0).ToBinary().ToString()));

		claimedFirstOffer = PlayerPrefsX.GetBool("FirstOfferClaimed", false);
		reviewCounter = PlayerPrefs.GetInt("reviewCounter", 0);
	}

	public void AddPlayerCurrency(long amount, Currency currency) {
		int currencyIndex = (int)currency;

		playerCurrencies[currencyIndex] += amount;
		PlayerPrefsX.SetLong(currenciesList[currencyIndex], playerCurrencies[currencyIndex]);
		PlayerPrefs.Save();
	}

	public void AddScratchCards(long amount) {
		playerScratchCards += amount;
		PlayerPrefsX.SetLong("pScratchCards", playerScratchCards);
		PlayerPrefs.Save();
	}

	public long PlayerCurrency(Currency currency) {
		return playerCurrencies[(int)currency];
	}

	public long PlayerCurrency(int currency) {
		return playerCurrencies[currency];
	}

	public void UnlockLevel(int lvl) {
		unlockedLvls[lvl] = true;
		PlayerPrefsX.SetBoolArray("unlockedLevels", unlockedLvls);
		PlayerPrefs.Save();
	}

	public void CheckStoreAdOffer() {
		TimeSpan _timeSinceLastRetrieval = ReturnTimePassed(lastRetrievedStoreOffer);

		// When at least 3 hours have passed since the last use, the use count is reset to 0 and
		// saved.
		if (_timeSinceLastRetrieval.TotalDays > 1 || _timeSinceLastRetrieval.TotalHours >= 3) {
			usedStoreOffer = 0;
			PlayerPrefs.SetInt("usedStoreOffer", usedStoreOffer);
			PlayerPrefs.Save();
		}
	}

	public float SecondsUntilStoreOfferRespawns() {
		TimeSpan _timeSinceLastRetrieval = ReturnTimePassed(lastRetrievedStoreOffer);

		if (_timeSinceLastRetrieval.TotalHours < 3) {
			// 10800 is 3 hours in seconds; with 1 hour passed, this returns 10800 - 3600 = 7200.
			return 10800 - (float)_timeSinceLastRetrieval.TotalSeconds;
		}
		return 0;
	}

	public void UseStoreOffer() {
		usedStoreOffer++;
		PlayerPrefs.SetInt("usedStoreOffer", usedStoreOffer);
		string _stringBinaryTime = DateTime.Now.ToBinary().ToString();
		lastRetrievedStoreOffer = Convert.ToInt64(_stringBinaryTime);
		PlayerPrefs.SetString("LastRetrievedFromStore", _stringBinaryTime);
		PlayerPrefs.Save();
	}

	public float SecondsUntilFbRespawns() {
		TimeSpan _timeSinceLastRetrieval = ReturnTimePassed(lastRetrievedFbOffer);

		if (_timeSinceLastRetrieval.TotalHours < 24) {
			// 86400 is 24 hours in seconds; with 20 hours passed, 14400 seconds remain.
			return 86400 - (float)_timeSinceLastRetrieval.TotalSeconds;
		}
		return 0;
	}

	public void UseFbOffer() {
		string _stringBinaryTime = DateTime.Now.ToBinary().ToString();
		lastRetrievedFbOffer = Convert.ToInt64(_stringBinaryTime);
		PlayerPrefs.SetString("LastRetrievedFb", _stringBinaryTime);
		PlayerPrefs.Save();
	}

	public bool CanOfferDailyAd {
		get {
			TimeSpan _timeSinceLastRetrieval = ReturnTimePassed(lastRetrievedMenuOffer);
			
			// The ad becomes available again 20 hours after WatchedDailyAd stored its time.
			return _timeSinceLastRetrieval.TotalHours >= 20;
		}
	}

	public void WatchedDailyAd() {
		string _stringBinaryTime = DateTime.Now.ToBinary().ToString();
		lastRetrievedMenuOffer = Convert.ToInt64(_stringBinaryTime);
		PlayerPrefs.SetString("LastRetrievedFromMenu", _stringBinaryTime);
		PlayerPrefs.Save();
	}

	public float MinutesSinceLastMoneyRetrieval() {
		TimeSpan _timeSinceLastRetrieval = ReturnTimePassed(lastRetrievedMoney);

		// The result is capped at 10080, the minutes in 7 days; with 2 days passed it returns
		// 2880.
		if (_timeSinceLastRetrieval.TotalDays > 7) {
			return 10080.0f;
		}

		return (float)_timeSinceLastRetrieval.TotalMinutes;
	}

	public void MoneyRetrieved() {
		string _stringBinaryTime = DateTime.Now.ToBinary().ToString();
		lastRetrievedMoney = Convert.ToInt64(_stringBinaryTime);
		PlayerPrefs.SetString("LastRetrievedMoney", _stringBinaryTime);
		PlayerPrefs.Save();
	}

	public int CurrentPlayerBet(int lvl) {
		return playerBets[lvl];
	}

	public void SavePlayerBet(int lvl, int value) {
		playerBets[lvl] = value;
		PlayerPrefsX.SetIntArray("playerBets", playerBets);
		PlayerPrefs.Save();
	}

	public void FirstOfferClaimed() {
		claimedFirstOffer = true;
		PlayerPrefsX.SetBool("FirstOfferClaimed", claimedFirstOffer);
		PlayerPrefs.Save();
	}

	public void AddReviewCounter() {
		reviewCounter++;
		PlayerPrefs.SetInt("reviewCounter", reviewCounter);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// If the stored time is later than now, the span is negative, which makes the seconds-until
	/// methods return more than their full wait.
	/// </summary>
	TimeSpan ReturnTimePassed(long lastTime) {
		DateTime currentDate = DateTime.Now;
		DateTime oldDate = DateTime.FromBinary(lastTime);
		return currentDate.Subtract(oldDate);
	}
}
