/*
 * Placeholder card shown before a scratch card is opened; it reports to the ScratchCardsManager
 * given by SetDummy, asks it to spawn the real card and take focus when it grows, and on disposal
 * shows its image again and fires a "dispose" animator trigger before DestroyNow removes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardDummy : MonoBehaviour
{
	public GameObject dialog;
	
	private Animator anim;
	private ScratchCardsManager manager;
	private Button bttn;
	private Image img;
	
	// Use this for initialization
	void Start ()
	{
		anim = GetComponent<Animator>();
		bttn = GetComponent<Button>();
		img = GetComponent<Image>();
	}
	
	public void SetDummy(ScratchCardsManager daddy)
	{
		manager = daddy;
	}
	
	public void EnterCard()
	{
		if (manager != null)
		{
			manager.PlayEnterCard();
		}
	}
	
	public void ActivateDummyBttn()
	{
		bttn.interactable = true;
	}
	
	public void GrowNow()
	{
		manager.SpawnRealCard();
		manager.SetCardFocus();

		dialog.SetActive(false);
		
		img.enabled = false;
		
		bttn.interactable = false;
	}
	
	public void DisposeNow()
	{
		img.enabled = true;
		anim.SetTrigger("dispose");
	}
	
	public void DestroyNow()
	{
		Destroy(gameObject);
	}
}
