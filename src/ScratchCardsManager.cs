/*
 * Runs the scratch card screen: while cards remain, it keeps one dummy card in the scratch area,
 * and when the dummy grows it spawns the real card, whose prizes come from three rolls stored in
 * PlayerPrefs. GiveCardPrizes consumes a card, pays coins and a special reward through
 * MenuManager, rerolls for the next card and shows the prize dialog after 0.3 seconds.
 * ThrowCurrentCardAway disposes of the dummy, destroys the card and waits for the dummy to be gone
 * before spawning the next one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScratchCardsManager : MonoBehaviour
{
	public MenuManager menuManager;
	
	public Text cardsLeftLabel;
	public Sprite[] cardPrizes;
	public CardDummy dummyBlueprint;
	public ScratchCardLogic cardBlueprint;
	public RectTransform scratchArea;
	public GameObject overlay;
	public GameObject prizeDialog;
	public Text prizeCoins, prizeSpecial;
	public Image specialIcon;
	
	public AudioClip[] scratchSounds;
	public AudioClip spawnCardSfx, cardBttn, prizeSfx;
	
	private CardDummy currentDummy;
	private ScratchCardLogic currentCard;
	private long coinsAmount, specialAmount;
	private string specialAwarded;
	
	private AudioSource audio;
	
	void Awake ()
	{
		audio = gameObject.GetComponent<AudioSource>();
	}
	
	// Use this for initialization
	void Start ()
	{
		RefreshCards();
		SpawnDummy();
	}
	
	void OnEnable()
	{
		SpawnDummy();
	}
	
	public void BuyMoreCards()
	{
		menuManager.BuyMoreCards();
	}
	
	public void RefreshCards()
	{
		cardsLeftLabel.text = string.Format("{0:#,##0}", menuManager.RemainingCards()) + " cards left";
		
		SpawnDummy();
	}
	
	public void SpawnDummy()
	{
		// Guarded by currentDummy, so the repeated calls from Start, OnEnable and RefreshCards
		// create at most one dummy; a destroyed dummy compares equal to null, which allows the
		// next spawn.
		if (menuManager.RemainingCards() > 0 && currentDummy == null)
		{
			currentDummy = Instantiate(dummyBlueprint);
			currentDummy.GetComponent<RectTransform>().SetParent(scratchArea, false);
			// Starts at zero scale, so the dummy is invisible until something scales it up.
			currentDummy.transform.localScale = Vector3.zero;
			
			currentDummy.SetDummy(this);
		}
	}
	
	public void SetCardFocus()
	{
		menuManager.GoToScratchArea(true);
	}
	
	public void PlayEnterCard()
	{
		if (AudioManager.Instance.Sfx)
		{
			audio.PlayOneShot(spawnCardSfx);
		}
	}
	
	public void PlayScratchSfx()
	{
		if (AudioManager.Instance.Sfx)
		{
			audio.pitch = Random.Range(1.2f, 1.8f);
			audio.PlayOneShot(scratchSounds[Random.Range(0, scratchSounds.Length)]);
		}
	}
	
	public void SpawnRealCard()
	{
		// Stops a second card from spawning while one exists; Destroy clears the reference once
		// the card is thrown away.
		if (currentCard == null)
		{
			if (AudioManager.Instance.Sfx)
			{
				audio.PlayOneShot(cardBttn);
			}
			
			currentCard = Instantiate(cardBlueprint);
			currentCard.GetComponent<RectTransform>().SetParent(scratchArea, false);
			
			coinsAmount = 0;
			specialAwarded = string.Empty;
			specialAmount = 0;
			
			// Saved rolls are reused when present, so reopening the card gives the same prizes; a
			// random default is used only when no roll is stored, and it is saved at once.
			int coins = PlayerPrefs.GetInt("cardBox0", Random.Range(0, 8));
			int multiplier = PlayerPrefs.GetInt("cardBox1", Random.Range(0, 4));
			int prize = PlayerPrefs.GetInt("cardBox2", Random.Range(0, 11));
			
			PlayerPrefs.SetInt("cardBox0", coins);
			PlayerPrefs.SetInt("cardBox1", multiplier);
			PlayerPrefs.SetInt("cardBox2", prize);
			PlayerPrefs.Save();
			
			switch (coins)
			{
				case 0:
					coinsAmount = 1000L;
					break;
				case 1:
					coinsAmount = 5000L;
					break;
				case 2:
					coinsAmount = 10000L;
					break;
				case 3:
					coinsAmount = 20000L;
					break;
				case 4:
					coinsAmount = 25000L;
					break;
				case 5:
					coinsAmount = 50000L;
					break;
				case 6:
					coinsAmount = 100000L;
					break;
				case 7:
					coinsAmount = 200000L;
					break;
			}
			
			// Multiplier 0 leaves the coins as rolled; e.g. coins 3 and multiplier 2 give 20000 *
			// 3 = 60000.
			switch (multiplier)
			{
				case 1:
					coinsAmount *= 2L;
					break;
				case 2:
					coinsAmount *= 3L;
					break;
				case 3:
					coinsAmount *= 5L;
					break;
			}
			
			switch (prize)
			{
				case 0:
					specialAwarded = Currency.diamonds.ToString();
					specialAmount = 1L;
					break;
				case 1:
					specialAwarded = Currency.emeralds.ToString();
					specialAmount = 1L;
					break;
				case 2:
					specialAwarded = Currency.emeralds.ToString();
					specialAmount = 3L;
					break;
				case 3:
					specialAwarded = Currency.sapphires.ToString();
					specialAmount = 5L;
					break;
				case 4:
					specialAwarded = Currency.sapphires.ToString();
					specialAmount = 15L;
					break;
				case 5:
					specialAwarded = Currency.sapphires.ToString();
					specialAmount = 40L;
					break;
				case 6:
					specialAwarded = Currency.rubies.ToString();
					specialAmount = 25L;
					break;
				case 7:
					specialAwarded = Currency.rubies.ToString();
					specialAmount = 50L;
					break;
				case 8:
					specialAwarded = Currency.rubies.ToString();
					specialAmount = 100L;
					break;
				case 9:
					specialAwarded = "cards";
					specialAmount = 1L;
					break;
				case 10:
					specialAwarded = "cards";
					specialAmount = 2L;
					break;
			}
			
			// Prize sprites are laid out with coin faces at 0-7, multipliers at 8-11 and special
			// prizes at 12-22.
			currentCard.SetCard(this, new Sprite[] { cardPrizes[coins], cardPrizes[multiplier + 8], cardPrizes[prize + 12] });
		}
	}
	
	public void GiveCardPrizes()
	{
		menuManager.AddCards(-1L);
		RefreshCards();
		
		// Fresh rolls are stored for the next card only after this card has paid out.
		PlayerPrefs.SetInt("cardBox0", Random.Range(0, 8));
		PlayerPrefs.SetInt("cardBox1", Random.Range(0, 4));
		PlayerPrefs.SetInt("cardBox2", Random.Range(0, 11));
		PlayerPrefs.Save();
		
		menuManager.AddCurrency(coinsAmount, Currency.coins);
		// Card rewards use icon index 5; other specials parse their stored enum name back into a
		// Currency to credit it and pick its icon.
		if (specialAwarded == "cards")
		{
			menuManager.AddCards(specialAmount);
			RefreshCards();
			specialIcon.sprite = menuManager.currencyIcons[5];
		}
		else
		{
			Currency currency = (Currency)System.Enum.Parse(typeof(Currency), specialAwarded);
			menuManager.AddCurrency(specialAmount, currency);
			specialIcon.sprite = menuManager.currencyIcons[(int)currency];
		}
		
		prizeCoins.text = string.Format("{0:#,##0}", coinsAmount);
		prizeSpecial.text = string.Format("{0:#,##0}", specialAmount);
		
		menuManager.GoToScratchArea(false);
		
		Invoke("ShowWinningDialog", 0.3f);
	}
	
	void ShowWinningDialog()
	{
		// Resets the pitch that PlayScratchSfx randomizes between 1.2 and 1.8.
		audio.pitch = 1.0f;
		
		if (AudioManager.Instance.Sfx)
		{
			audio.PlayOneShot(prizeSfx);
		}
		
		overlay.SetActive(true);
		prizeDialog.SetActive(true);
	}
	
	public void ThrowCurrentCardAway()
	{
		currentDummy.DisposeNow();
		Destroy(currentCard.gameObject);
		
		StartCoroutine(DisposingCard());
	}
	
	IEnumerator DisposingCard()
	{
		// Waits frame by frame until the dummy destroys itself, then spawns the next dummy.
		while (currentDummy != null)
		{
			yield return 0;
		}
		
		SpawnDummy();
	}
}
