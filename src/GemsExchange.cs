/*
 * Dialog for trading one currency for another at fixed rates: the player picks an asked and an
 * offered currency, types an amount into either field, and the other side is computed from
 * gemExchangeRate. Animator integer DisplayState drives showing (1), hiding (-1) and idle (0).
 * OfferTrade hands the current currency indices and amounts to MenuManager. UpdateDialog writes
 * the amounts back with thousands separators and enables the trade button when either amount is
 * positive.
 */
using UnityEngine;
using UnityEngine.UI;

public class GemsExchange : MonoBehaviour
{
	public MenuManager menuManager;
	
	public InputField askedInput;
	public Image askIcon;
	public InputField offeredInput;
	public Image offerIcon;
	
	public Button tradeBttn;
	public GameObject ahTxt;
	
	private Animator anim;
	private bool displayingDialog, currencyChanged;
	private int askedCurrency, offeredCurrency;
	private long askedAmount, offeredAmount;
	
	/// <summary>
	/// Value of one unit of each currency index, measured in units of index 0; a conversion divides
	/// two entries, e.g. index 1 to index 0 gives 25000/1 = 25000.
	/// </summary>
	private static long[] gemExchangeRate = new long[]{ 1, 25000, 250000, 3000000, 15000000 };
	
	// Use this for initialization
	void Start ()
	{
		anim = GetComponent<Animator>();
		displayingDialog = false;
	}
	
	public void DisplayDialog()
	{
		if (!displayingDialog)
		{
			ResetDialog();
			
			displayingDialog = true;
			anim.SetInteger("DisplayState", 1);
		}
		else
		{
			HideDialog();
		}
	}
	
	public void HideDialog()
	{
		anim.SetInteger("DisplayState", -1);
	}
	
	public void DialogHidden()
	{
		anim.SetInteger("DisplayState", 0);
		displayingDialog = false;
	}
	
	/// <summary>
	/// Clears the field about to be edited, fills the other with dashes and zeroes both amounts, so
	/// the next calculation starts fresh.
	/// </summary>
	public void SelectTextInputs(bool asked)
	{
		askedAmount = 0;
		offeredAmount = 0;
		if (asked)
		{
			askedInput.text = string.Empty;
			offeredInput.text = "---------------";
		}
		else
		{
			offeredInput.text = string.Empty;
			askedInput.text = "---------------";
		}
	}
	
	public void CalculateCurrenciesAmount(bool asked)
	{
		long desired;
		if (asked)
		{
			if (!string.IsNullOrEmpty(askedInput.text) && long.TryParse(askedInput.text, out desired))
			{
				if (desired != askedAmount || currencyChanged)
				{
					if (askedCurrency > offeredCurrency)
					{
						askedAmount = desired;
						// Asking a higher tier sets offered to the rate ratio times asked, e.g.
						// asking 2 of index 1 against index 0 gives (25000/1)*2 = 50000.
						offeredAmount = (gemExchangeRate[askedCurrency] / gemExchangeRate[offeredCurrency]) * askedAmount;
					}
					else if (askedCurrency < offeredCurrency)
					{
						askedAmount = desired;
						// Asking a lower tier rounds the offered count up to a whole unit and then
						// recomputes asked from it: asking 30000 of index 0 for index 1 gives
						// ceil(1.2) = 2 offered, so asked becomes 25000*2 = 50000.
						offeredAmount = Mathf.CeilToInt((float)((double)gemExchangeRate[askedCurrency] / gemExchangeRate[offeredCurrency]) * askedAmount);
						
						askedAmount = (gemExchangeRate[offeredCurrency] / gemExchangeRate[askedCurrency]) * offeredAmount;
					}
					else
					{
						askedAmount = offeredAmount;
					}
				}
			}
		}
		else
		{
			if (!string.IsNullOrEmpty(offeredInput.text) && long.TryParse(offeredInput.text, out desired))
			{
				if (desired != offeredAmount || currencyChanged)
				{
					if (desired == 24031988L && offeredCurrency == 4)
					{
						ahTxt.SetActive(true);
					}
					
					if (offeredCurrency > askedCurrency)
					{
						offeredAmount = desired;
						askedAmount = (gemExchangeRate[offeredCurrency] / gemExchangeRate[askedCurrency]) * offeredAmount;
					}
					else if (offeredCurrency < askedCurrency)
					{
						offeredAmount = desired;
						askedAmount = Mathf.CeilToInt((float)((double)gemExchangeRate[offeredCurrency] / gemExchangeRate[askedCurrency]) * offeredAmount);
						
						offeredAmount = (gemExchangeRate[askedCurrency] / gemExchangeRate[offeredCurrency]) * askedAmount;
					}
					else
					{
						askedAmount = offeredAmount;
					}
				}
			}
		}
		
		
		// Cleared after every call, so only a currency switch forces an unchanged amount to be
		// recalculated.
		currencyChanged = false;
		UpdateDialog();
	}
	
	/// <summary>
	/// Steps the asked index with wrap-around over the Currency enum, and recurses one step further
	/// when it lands on the offered index, so the two sides never match.
	/// </summary>
	public void AskAnotherCurrency(bool tierUp)
	{
		if (tierUp)
		{
			askedCurrency++;
			if(askedCurrency >= System.Enum.GetNames(typeof(Currency)).Length)
			{
				askedCurrency = 0;
			}
			
			if (askedCurrency == offeredCurrency)
			{
				AskAnotherCurrency(true);
				return;
			}
		}
		else
		{
			askedCurrency--;
			if(askedCurrency < 0)
			{
				askedCurrency = System.Enum.GetNames(typeof(Currency)).Length - 1;
			}
			
			if (askedCurrency == offeredCurrency)
			{
				AskAnotherCurrency(false);
				return;
			}
		}
		
		// Raw digits are written back because the grouped text from UpdateDialog, such as 50,000,
		// would fail the long.TryParse in the recalculation below.
		askedInput.text = askedAmount.ToString();
		offeredInput.text = offeredAmount.ToString();
		
		currencyChanged = true;
		CalculateCurrenciesAmount(true);
	}
	
	public void OfferAnotherCurrency(bool tierUp)
	{
		if (tierUp)
		{
			offeredCurrency++;
			if(offeredCurrency >= System.Enum.GetNames(typeof(Currency)).Length)
			{
				offeredCurrency = 0;
			}
			
			if (offeredCurrency == askedCurrency)
			{
				OfferAnotherCurrency(true);
				return;
			}
		}
		else
		{
			offeredCurrency--;
			if(offeredCurrency < 0)
			{
				offeredCurrency = System.Enum.GetNames(typeof(Currency)).Length - 1;
			}
			
			if (offeredCurrency == askedCurrency)
			{
				OfferAnotherCurrency(false);
				return;
			}
		}
		
		askedInput.text = askedAmount.ToString();
		offeredInput.text = offeredAmount.ToString();
		
		currencyChanged = true;
		CalculateCurrenciesAmount(false);
	}
	
	public void OfferTrade()
	{
		menuManager.OfferGemExchange(offeredCurrency, offeredAmount, askedCurrency, askedAmount);
	}
	
	void ResetDialog()
	{
		askedAmount = 0;
		askedCurrency = 1;
		offeredAmount = 0;
		offeredCurrency = 0;
		
		UpdateDialog();
	}
	
	void UpdateDialog()
	{
		askedInput.text = askedAmount > 0 ? string.Format("{0:#,##0}", askedAmount) : string.Empty;
		askIcon.sprite = menuManager.currencyIcons[askedCurrency];
		
		offeredInput.text = offeredAmount > 0 ? string.Format("{0:#,##0}", offeredAmount) : string.Empty;
		offerIcon.sprite = menuManager.currencyIcons[offeredCurrency];
		
		tradeBttn.interactable = (askedAmount > 0 || offeredAmount > 0);
	}
}
