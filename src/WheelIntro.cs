/*
 * Plays the wheel intro animation and forwards its steps: loading the wheel screen and hiding
 * itself a tenth of a second after HideIntro.
 */
using UnityEngine;

public class WheelIntro : MonoBehaviour
{
	public HUDManager hudManager;
	private Animator anim;

	void Start()
	{
		anim = GetComponent<Animator>();
	}


	public void PlayIntro()
	{
		// Fetched here when PlayIntro runs before Start.
		if (anim == null)
		{
			anim = GetComponent<Animator>();
		}

		anim.SetTrigger("PlayIntro");
	}

	public void LoadWheelScreen()
	{
		hudManager.LoadWheelScreen(true);
	}

	public void HideIntro()
	{
		Invoke("HideNow", 0.1f);
	}

	private void HideNow()
	{
		gameObject.SetActive(false);
	}
}
