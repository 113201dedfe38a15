/*
 * Shows a coin bank that fills by 10 coins per minute up to 50,000, starting from the minutes
 * since the last collection reported by the menu manager. A bar shows progress through the current
 * minute. Collecting passes the stored amount to the menu manager and restarts the fill.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RefillingBank : MonoBehaviour {

	public MenuManager menuManager;
	public Sprite[]    statusSprites;
	public RectTransform refillBar;
	public Text        bankAmount;
	public Image       statusIcon;
	public Button      collectBttn;

	private int    moneyStored;
	private float  barMaxWidth;
	/// <summary>
	/// Progress runs from 0 to 10 over one minute, not from 0 to 100.
	/// </summary>
	private double currentPercentage;
	private int    moneyCap= 50000;
	private int    addedAmount= 10;
	
	void Start () {
		float minutes= menuManager.RefillMinutesStored();
		barMaxWidth= refillBar.rect.width;
		// For 12.5 minutes, this gives 120 coins and a bar at 5, which is half full.
		moneyStored= Mathf.Clamp(Mathf.FloorToInt(minutes)*addedAmount,0,moneyCap);
		currentPercentage= (minutes-Mathf.FloorToInt(minutes))*10d;
		// A full bank shows a full bar.
		if(moneyStored>=moneyCap){
			currentPercentage= 10d;
		}
		RefreshRefillBar();
		RefreshStoredMoney();
	}//Start
	
	void Update () {
		if(moneyStored<moneyCap){
			// Adding deltaTime/6 reaches 10 after 60 seconds, which adds one increment of coins.
			currentPercentage+= Time.deltaTime/6f;//minutes
			if(currentPercentage>=10){
				// Subtracting 10 instead of resetting keeps the overflow from the frame.
				currentPercentage-=10;
				moneyStored= Mathf.Clamp(moneyStored+addedAmount,0,moneyCap);
				RefreshStoredMoney();
			}
			RefreshRefillBar();
		}		
	}//Update


	public void RetrieveMoney(){
		if(moneyStored>0){
			menuManager.AddRefillCoins(moneyStored);
			moneyStored=0;
			currentPercentage=0;
			// RefreshStoredMoney enables the button again once moneyStored is above 0.
			collectBttn.interactable=false;
			RefreshRefillBar();
			RefreshStoredMoney();
		}
	}// RetrieveMoney

	private void RefreshStoredMoney(){
		bankAmount.text= string.Format("{0:#,##0}",moneyStored);
		if(moneyStored>=moneyCap){
			statusIcon.sprite= statusSprites[1];
		}else{
			statusIcon.sprite= statusSprites[0];
		}

		if(moneyStored>0){
			collectBttn.interactable=true;
		}
	}//RefreshStoredMoney

	private void RefreshRefillBar(){
		refillBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, barMaxWidth * Mathf.Clamp((float)currentPercentage, 0f, 10f) * 0.1f);
	}//RefreshRefillBar

}//
