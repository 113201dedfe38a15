/*
 * Drives the spin button: holding it for one second turns on auto spin, disables the bet buttons
 * and starts a spin, and a tap during auto spin turns it back off. OnPress resets pressTime, so
 * SpinReels can tell that cancelling tap (pressTime still zero) from the release ending the hold
 * (pressTime at one second or more).
 */
using UnityEngine;
using UnityEngine.UI;

public class SpinBttn : MonoBehaviour 
{
	public GameManager gameManager;
	public HUDManager hudManager;
	public Text bttnLabel;
	public Text bttnDisclaimer;

	private bool auto;
	private bool pressing;
	private float pressTime;

	void Update()
	{
		if (!auto && pressing)
		{
			pressTime += Time.deltaTime;

			if (pressTime >= 1f)
			{
				hudManager.EnableBetBttns(false);

				gameManager.SetAutoSpin(true);
				auto = true;
				bttnLabel.text = "Auto";
				bttnDisclaimer.text = "Tap to cancel";

				gameManager.SpinReels(true);
			}
		}
	}


	public void SpinReels()
	{
		// Take it out of Auto Spin
		if (auto && pressTime <= 0f)
		{
			hudManager.EnableBetBttns(true);

			gameManager.SetAutoSpin(false);
			auto = false;
			bttnLabel.text = "Spin!";
			bttnDisclaimer.text = "Hold for Auto";
		}

		pressTime = 0f;
		gameManager.SpinReels(auto);
	}

	public void OnPress()
	{
		pressing = true;
		pressTime = 0f;
	}

	public void OnRelease()
	{
		pressing = false;
	}
}
