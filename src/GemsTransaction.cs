/*
 * Confirmation entry for a proposed gem exchange. SetTransaction caches both currencies and
 * amounts and shows them abbreviated, with the offered side at index 0 and the asked side at index
 * 1. AcceptTransaction passes the cached values to MenuManager.ExchangeGems and then hides itself.
 */
using UnityEngine;
using UnityEngine.UI;
using FyberPlugin;

public class GemsTransaction : MonoBehaviour
{
	
	public Text[] amounts;
	public Image[] icons;
	
	private MenuManager menuManager;
	private Currency cachedOfferedCurrency, cachedAskedCurrency;
	private long cachedOfferedAmount, cachedAskedAmount;
	
	public void SetTransaction(Currency offeredCurrency, long offeredAmount, Sprite offeredIcon,
							   Currency askedCurrency, long askedAmount, Sprite askedIcon, MenuManager mm)
	{
		menuManager = mm;
		cachedOfferedCurrency = offeredCurrency;
		cachedOfferedAmount = offeredAmount;
		cachedAskedCurrency = askedCurrency;
		cachedAskedAmount = askedAmount;
		
		amounts[0].text = MenuManager.AbbreviateAmount(offeredAmount);
		icons[0].sprite = offeredIcon;
		amounts[1].text = MenuManager.AbbreviateAmount(askedAmount);
		icons[1].sprite = askedIcon;
	}
	
	/// <summary>
	/// Works only from the cached values, so SetTransaction must run first.
	/// </summary>
	public void AcceptTransaction()
	{
		menuManager.ExchangeGems(cachedOfferedCurrency, cachedOfferedAmount, cachedAskedCurrency, cachedAskedAmount);
		gameObject.SetActive(false);
	}
	
}
