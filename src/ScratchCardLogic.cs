/*
 * Scratch card behaviour: Start fills every cover box with 25 randomly rotated cover pieces, and
 * each piece plays a sound and destroys itself when the pointer enters it. Update watches the
 * boxes until each is cleared, then asks the manager once to pay out. SetCard must supply the
 * manager and the prize sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections;

public class ScratchCardLogic : MonoBehaviour
{
	public RectTransform coverBlueprint;
	public Image[] prizeBoxes;
	public RectTransform[] coverBoxes;
	
	private ScratchCardsManager manager;
	private bool[] scratched;
	private bool used;
	
	// Use this for initialization
	void Start ()
	{
		scratched = new bool[coverBoxes.Length];
		
		for(int j = 0; j < coverBoxes.Length; j++)
		{
			for (int i = 0; i < 25; i++)
			{
				RectTransform newCover = Instantiate(coverBlueprint);
				newCover.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, Random.Range(0.0f, 45.0f));
				newCover.transform.SetParent(coverBoxes[j], false);
				
				EventTrigger trigger = newCover.GetComponent<EventTrigger>();
				EventTrigger.Entry entry = new EventTrigger.Entry();
				entry.eventID = EventTriggerType.PointerEnter;
				entry.callback.AddListener((eventData) => { flip(newCover.gameObject); });
				trigger.triggers.Add(entry);
			}
		}
		
		// The GridLayoutGroup is removed after 0.1 seconds, which leaves the pieces where the grid
		// placed them, so destroying one does not shift the rest.
		StartCoroutine(RemoveGridLayout());
	}
	
	// Update is called once per frame
	void Update ()
	{
		// used is set true each frame and reset only while some box still holds two or more
		// pieces, so GiveCardPrizes fires on one frame only.
		if (!used)
		{
			used = true;
			for (int i = 0; i < coverBoxes.Length; i++)
			{
				if (!scratched[i])
				{
					if (coverBoxes[i].childCount < 2)
					{
						scratched[i] = true;
					}
					else
					{
						used = false;
					}
				}
			}
			if (used)
			{
				manager.GiveCardPrizes();
			}
		}
	}
	
	public void SetCard(ScratchCardsManager daddy, Sprite[] prizes)
	{
		manager = daddy;
		
		for (int i = 0; i < prizeBoxes.Length; i++)
		{
			prizeBoxes[i].sprite = prizes[i];
		}
	}
	
	private IEnumerator RemoveGridLayout()
	{
		yield return new WaitForSeconds(0.1f);
		foreach (RectTransform cover in coverBoxes)
		{
			Destroy(cover.GetComponent<GridLayoutGroup>());
		}
	}
	
	void flip(GameObject cover)
	{
		manager.PlayScratchSfx();
		Destroy(cover.gameObject);
	}
}
