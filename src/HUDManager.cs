using UnityEngine;
using UnityEngine.UI;

public class HUDManager : MonoBehaviour
{
	public enum dialogStage { Connecting, Success, Error, Cancelled }
	public enum winDialog { SameKind, BigWin, HugeWin, Jackpot }

	public Text playerCoins;		// Player Coins
	public Text playerBet;			// Player Current Bet

	public Button[] betBttns;		// Bet Buttons
	
	public Image infoPanel;			// Info Panel Background
	public Text slotInfo;			// Info Panel Text
	public Image infoIcon;			// Info Panel Icon

	public Image totalWinPanel;
	public Text totalWinInfo;
	public Image totalWinIcon;


	public GameObject[] gameType;			// 0 - Slots, 1 - Wheel
	public Sprite[] currencyIcons;			// Indexed by Currency, 5 - Scratch cards
	public GameObject overlay;				// Overlay to darken the screen

	public WheelIntro wheelIntro;			// Wheel Of Fortune intro screen
	public WheelScreenManager wheelScreen;	// Wheel Of Fortune main screen

	
	public GameObject CoinsStore;
	public Toggle[] coinsToggles;	// Each Available Coin Pack

	public Sprite[] dialogBgs;
	public GameObject purchaseDialog;	// Dialog that shows when player purchases coins
	public Image dialogBG;
	public Text[] dialogText;			// Dialog Texts
	public Image dialogIcon;				// Dialog Image
	public GameObject dialogExit;

	public PaylinesScreen paylinesScreen;	// Where we'll post our Paylines

	public GameObject optionDialog;
	public Text optionText;
	public Toggle[] audioOptions;

	public Animator animHUD;
	public Animator animMachine;

	public Sprite[] winDlgSprites;
	public Image winDlgImg;
	public Text[] winDlgData;

	public GameObject FirstTimeOffer;

	private GameManager gameManager;		// Manages the Slots

	/// <summary>
	/// displayedCoins and targetCoins stay equal whenever modifyStatus is 0.
	/// </summary>
	private long displayedCoins;	// How many coins we're displaying
	private long targetCoins;		// How many coins we're counting towards
	/// <summary>
	/// 1 counts up, -1 counts down, 0 is idle.
	/// </summary>
	private int modifyStatus;		// Monitors if we should add or take coins

	private int optionDialogStage;

	void Start()
	{
		gameManager = GameObject.FindGameObjectWithTag(Tags.gameManager).GetComponent<GameManager>();
	}

	void Update()
	{
		if(modifyStatus != 0)
		{
			// Eases toward the target by 30% of the gap per frame, plus one in the direction of
			// travel so small gaps still close. Example: from 0 to 100 the first step is 30 + 1 =
			// 31. From 100 to 0 it is -30 - 1 = -31.
			long step = (long)Mathf.Ceil((targetCoins - displayedCoins) * 0.3f);
			step += modifyStatus;
			displayedCoins += step;

			// Overshoot is clamped to the target, and the counter stops once it arrives.
			if(modifyStatus > 0)
			{
				if(displayedCoins >= targetCoins)
				{
					displayedCoins = targetCoins;
					modifyStatus = 0;
				}
			}
			else
			{
				if(displayedCoins <= targetCoins)
				{
					displayedCoins = targetCoins;
					modifyStatus = 0;
				}
			}
			
			// Redrawn only while counting, so an idle HUD never reformats the text.
			playerCoins.text = string.Format("{0:#,##0}", displayedCoins);
		}
	}
	
	// Tell the Paylines Screen Manager to add one more line
	
	/// <summary>
	/// Sets the paylines info.
	/// </summary>
	/// <param name="line">Data for the PaylineInfoNode. This represents an array of numbers that correspond to one payline</param>
	/// <param name="color">Color.</param>
	/// <param name="rows">Number of rows, used to generate the PaylineInfoNode's layout</param>
	public void SetPaylinesInfo(int[] line, Color color, int rows)
	{
		paylinesScreen.SetPaylineNode(rows, line, color);
	}
	
	
	// Overrides the Player Coins, forcing the HUD to show the specified c amount right away
	
	/// <summary>
	/// Overrides the player coins.
	/// </summary>
	/// <param name="c">Coins.</param>
	public void OverridePlayerCoins(long c)
	{
		playerCoins.text = string.Format("{0:#,##0}", c);
		// Both values are set so any count in progress stops here instead of animating on.
		displayedCoins = targetCoins = c;
	}
	
	
	// Player Coins change over some time
	
	/// <summary>
	/// Updates the player coins.
	/// </summary>
	/// <param name="c">Coins.</param>
	public void UpdatePlayerCoins(long c)
	{
		// If c equals the displayed amount, modifyStatus is left as it was. A count still running
		// toward an older target just ends at c.
		targetCoins = c;
		if(targetCoins > displayedCoins)
		{
			modifyStatus = 1;
		}
		else if(targetCoins < displayedCoins)
		{
			modifyStatus = -1;
		}
	}
	
	// Updates the displayed Bet
	
	/// <summary>
	/// Updates the bet.
	/// </summary>
	/// <param name="b">The bet.</param>
	public void UpdateBet(int b)
	{
		playerBet.text = string.Format("{0:#,##0}", b);
	}
	
	// Checks the audio options for the slot
	
	/// <summary>
	/// Assesses the sound options.
	/// </summary>
	public void AssessSoundOptions()
	{
		// Index 0 is music and index 1 is sound effects. The array needs at least two toggles.
		audioOptions[0].isOn = AudioManager.Instance.Music;
		audioOptions[1].isOn = AudioManager.Instance.Sfx;
	}
	
	
	// Wishes the player good luck if playing all lines
	
	/// <summary>
	/// Wishes the good luck if playing all lines.
	/// </summary>
	/// <param name="lines">current Lines In Play</param>
	public void WishGoodLuck(int lines)
	{
		infoIcon.enabled = false;
		infoPanel.enabled = true;
		slotInfo.text = "Playing all " + lines + " lines. Good luck!";
	}
	
	
	// Makes the slot info panel invisible
	
	/// <summary>
	/// Slots the info blank.
	/// </summary>
	public void SlotInfoBlank()
	{
		infoIcon.enabled = false;
		infoPanel.enabled = false;
		slotInfo.text = string.Empty;
	}
	
	
	// Displays the line that just won
	
	/// <summary>
	/// Shows the win info.
	/// </summary>
	/// <param name="s">String that gets printed on data</param>
	public void ShowWinInfo(string s)
	{
		infoIcon.enabled = true;
		infoPanel.enabled = true;
		slotInfo.text = s;
	}



	/// <summary>
	/// Uses its own panel, so it can show alongside the per-line info panel.
	/// </summary>
	public void ShowTotalWin(string s)
	{
		totalWinIcon.enabled = true;
		totalWinPanel.enabled = true;
		totalWinInfo.text = s;
	}
	
	public void ShowWinDialog(winDialog dialog, string data)
	{
		// The HUD slides out before every win dialog.
		animHUD.SetTrigger("exit");

		switch(dialog)
		{
		// Big and huge wins share the "showWin" animation and differ only in sprite. Jackpot and
		// same-kind keep whatever sprite is already set.
		case winDialog.BigWin:
			winDlgImg.sprite = winDlgSprites[0];
			winDlgData[0].text = data;
			animMachine.SetTrigger("showWin");
			break;
		case winDialog.HugeWin:
			winDlgImg.sprite = winDlgSprites[1];
			winDlgData[0].text = data;
			animMachine.SetTrigger("showWin");
			break;
		case winDialog.Jackpot:
			winDlgData[0].text = data;
			animMachine.SetTrigger("showJackpot");
			break;
		case winDialog.SameKind:
			// Same-kind writes to the second data text, and the other cases write to the first.
			winDlgData[1].text = data;
			animMachine.SetTrigger("showSameKind");
			break;
		}
		
	}

	public void ShowHUD()
	{
		animHUD.SetTrigger("enter");
	}
	
	/// <summary>
	/// Coins the pack toggled.
	/// </summary>
	/// <returns>The pack toggled.</returns>
	public int CoinPackToggled()
	{
		// Returns the first toggle that is on. If none is on, pack 0 is returned.
		for(int i = 0; i < coinsToggles.Length; i++)
		{
			if(coinsToggles[i].isOn)
			{
				return i;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Enables or Disables the bet bttns.
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	public void EnableBetBttns(bool value)
	{
		// Only the first two bet buttons are switched. Any others keep their state.
		betBttns[0].interactable = value;
		betBttns[1].interactable = value;
	}
	
	/// <summary>
	/// Sets the dialog text.
	/// </summary>
	/// <param name="dialog">Dialog. 0 - Buy Coins, 1 - Go To Main Menu</param>
	public void SetOptionDialog(int dialog)
	{
		// The stage is kept so the later YES press knows which action to run. Values other than 0
		// and 1 keep the old text and do nothing on YES.
		optionDialogStage = dialog;
		switch(optionDialogStage)
		{
		case 0: optionText.text = "You can't afford another spin. Would you like to buy extra coins?"; break;
		case 1: optionText.text = "Are you sure you want to go back to the main menu?"; break;
		}
		
		overlay.SetActive(true);
		optionDialog.SetActive(true);
	}
	
	/// <summary>
	/// Executes the dialog option, it's triggered with the YES option.
	/// </summary>
	public void ExecuteDialogOption()
	{
		// The overlay stays on. The store, or the scene change, takes over the darkened screen.
		optionDialog.SetActive(false);
		switch(optionDialogStage)
		{
		case 0: CoinsStore.SetActive(true); break;
		case 1: gameManager.GoToMainMenu(); break;
		}
	}
	
	// Changes the dialog when the player requests to purchase coins
	
	/// <summary>
	/// Sets the purchase dialog.
	/// </summary>
	/// <param name="stage">
	///		// 0 - Waiting for payment service,
	/// 	// 1 - Payment successful,
	///		// 2 - Payment failed	
	/// 	// 3 - Payment cancelled
	/// </param>
	/// <param name="amount">Amount of coins purchased</param>
	public void SetPurchaseDialog(dialogStage stage, string amount = null)
	{
		switch(stage)
		{
		case dialogStage.Connecting:
			// The store is hidden so the wait dialog replaces it. Exit is hidden so the player
			// can't close it while the purchase is processing.
			CoinsStore.SetActive(false);
			dialogBG.sprite = dialogBgs[0];
			dialogText[0].text = "Please Wait";
			dialogText[1].text = "Your purchase is being processed...";
			dialogText[2].text = string.Empty;
			dialogText[3].text = string.Empty;
			dialogIcon.enabled = false;
			dialogExit.SetActive(false);
			purchaseDialog.SetActive(true);
			break;
		case dialogStage.Success:
			dialogBG.sprite = dialogBgs[0];
			dialogText[0].text = "Congratulations!";
			dialogText[1].text = string.Empty;
			dialogText[2].text = "You have received";
			dialogText[3].text = amount;
			// Success always shows currency icon 0. amount may be null, which leaves the line
			// blank.
			dialogIcon.sprite = currencyIcons[0];
			dialogIcon.enabled = true;
			dialogExit.SetActive(true);
			break;
		case dialogStage.Error:
			dialogBG.sprite = dialogBgs[1];
			dialogText[0].text = "We are sorry";
			dialogText[1].text = "Something went wrong...\nPlease try again later.";
			dialogText[2].text = string.Empty;
			dialogText[3].text = string.Empty;
			dialogIcon.enabled = false;
			dialogExit.SetActive(true);
			break;
		case dialogStage.Cancelled:
			// Cancelling closes the dialog and the overlay together. The store is not reopened.
			purchaseDialog.SetActive(false);
			overlay.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Goes to wheel of fortune.
	/// </summary>
	/// <param name="go">If set to <c>true</c> go.</param>
	public void GoToWheelOfFortune(bool go)
	{
		// Slots pause when entering the wheel and unpause when leaving it. Leaving goes straight
		// to the slot screen with no intro.
		gameManager.PauseSlots(go);
		if(go)
		{
			wheelIntro.gameObject.SetActive(true);
			wheelIntro.PlayIntro();
		}
		else
		{
			LoadWheelScreen(false);
		}
	}

	/// <summary>
	/// Loads the wheel screen.
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	public void LoadWheelScreen(bool value)
	{
		// The slot screen and the two wheel objects are always shown opposite each other. gameType
		// needs at least three entries.
		gameType[0].SetActive(!value);
		gameType[1].SetActive(value);
		gameType[2].SetActive(value);
	}
	
	public void ShowFirstOffer()
	{
		// Slots are paused while the offer is open.
		gameManager.PauseSlots(true);
		overlay.SetActive(true);
		FirstTimeOffer.SetActive(true);
	}
}
