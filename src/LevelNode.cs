/*
 * One level entry on the map. SetNode fills its art and name, then either hides the lock for an
 * open level or configures the lock from the neighbouring nodes. Later it forwards unlock and play
 * requests to MenuManager with the stored level index and requirement.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelNode : MonoBehaviour
{
	
	public LevelLock myLock;
	public Image lvlPic, lockedPic;
	public Text lvlName;
	
	private MenuManager menuManager;
	
	private int myLvl, currencyReq, amountReq;
	private bool unlocked;
	
	public bool Unlocked
	{
		get
		{
			return unlocked;
		}
	}
	
	public void SetNode(bool open, LevelNode prevLvl, LevelNode nextLvl, int cReq, int aReq,
						Sprite iconReq, Sprite lockPic, Sprite unlockPic, string name, int l, MenuManager daddy)
	{
		lvlPic.sprite = unlockPic;
		lockedPic.sprite = lockPic;
		
		lvlName.text = name;
		
		unlocked = open;
		if (unlocked)
		{
			myLock.gameObject.SetActive(false);
		}
		else
		{
			myLock.SetLock(aReq, iconReq, prevLvl, nextLvl);
		}
		
		menuManager = daddy;
		
		myLvl = l;
		currencyReq = cReq;
		amountReq = aReq;
	}
	
	public void UncoverLevel()
	{
		myLock.UncoverMe();
	}
	
	public void UnlockLevel()
	{
		// The lock animation plays only when MenuManager accepts the unlock.
		if (menuManager.UnlockLevel(currencyReq, amountReq, myLvl))
		{
			myLock.UnlockMe();
		}
	}
	
	public void GoToMachine()
	{
		menuManager.GoToSlotMachine(myLvl);
	}
}
