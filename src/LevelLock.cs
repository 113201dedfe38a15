/*
 * Lock overlay on a level node. It shows either the unlock cost or a prompt to unlock the previous
 * level. When unlocked, it fades the screen to white, hides itself, uncovers the next level's lock
 * and runs a reverse fade.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelLock : MonoBehaviour
{
	
	public Text amountReq;
	public Image iconReq, bgReq;
	public Button unlockBttn;
	
	private string myReq;
	private Sprite myCurrencyIcon;
	private LevelNode myChained;
	
	public void SetLock(int aReq, Sprite iReq, LevelNode prevLevel, LevelNode nextLevel)
	{
		myReq = MenuManager.AbbreviateAmount(aReq);
		myCurrencyIcon = iReq;
		myChained = nextLevel;
		
		// With no previous level, the lock keeps whatever state it already has in the scene.
		if (prevLevel != null)
		{
			if (prevLevel.Unlocked)
			{
				UncoverMe();
			}
			else
			{
				bgReq.enabled = false;
				
				amountReq.resizeTextMaxSize = 25;
				amountReq.text = "  Unlock " + prevLevel.lvlName.text;
				iconReq.enabled = false;
				
				unlockBttn.interactable = false;
			}
		}
	}
	
	public void UncoverMe()
	{
		bgReq.enabled = true;
		
		amountReq.resizeTextMaxSize = 40;
		amountReq.text = myReq;
		iconReq.sprite = myCurrencyIcon;
		iconReq.enabled = true;
		
		unlockBttn.interactable = true;
	}
	
	public void UnlockMe()
	{
		CameraFade.StartAlphaFade(Color.white, false, 0.3f, 0, () => { gameObject.SetActive(false); if (myChained != null) myChained.UncoverLevel();
																	   // FlashIn starts the reverse white fade shortly
																	   // after the lock has been hidden.
																	   Invoke("FlashIn", 0.01f); });
	}
	
	void FlashIn()
	{
		CameraFade.StartAlphaFade(Color.white, true, 0.5f, 0, () => {  });
	}
}
