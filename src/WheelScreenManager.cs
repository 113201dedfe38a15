/*
 * Runs the wheel-of-fortune screen. The first press of the gauge button starts a coroutine that
 * sweeps the force bar up and down, and the second press spins the wheel with that force and moves
 * the HUD aside. When the wheel reports it has stopped, the resting angle is mapped to one of the
 * prize sectors, the sector flashes, the reward goes to the game manager and a prize dialog
 * appears. Closing plays the exit animation, then resets the gauge, masks and HUD and returns
 * control to the game manager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class WheelScreenManager : MonoBehaviour {
	public GameManager gameManager;

	public HUDManager hudManager;

	public RectTransform forceGauge;
	public RectTransform forceFill;
	public Text gaugeBttnLabel;
	public Button spinBttn;
	public WheelManager wheel;
	public Transform prizeMask;
	public Transform wheelMask;

	public GameObject prizeDialog;
	public Text prizeLabel;
	public Image prizeIcon;

	public Animator animHUD;
	public Animator animWheel;

	private float fillForce;
	private float forceLimit;
	private float forceSpeed = 900;
	private bool gauging;

	void Start() {
		// The gauge's height is the largest force a spin can get.
		forceLimit = forceGauge.rect.height;
	}

	public void GaugeBttnPress() {
		if(gauging) {
			// A press while gauging spins the wheel; setting gauging to false ends the coroutine's
			// loop.
			wheel.SpinWheel(fillForce);

			fillForce = 0;
			gauging = false;
			spinBttn.interactable = false;
			
			animHUD.SetBool("Out", true);
			animWheel.SetBool("Focus", true);
		} else {
			fillForce = 0;
			gauging = true;
			StartCoroutine(Gauging());
		}
	}

	public void WheelStopped() {
		CheckPrize();
	}

	public void RestartWheel() {
		wheelMask.gameObject.SetActive(false);
		prizeMask.gameObject.SetActive(false);

		gauging = false;
		fillForce = 0;
		forceFill.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
		spinBttn.interactable = true;
	}

	IEnumerator Gauging() {
		while(gauging) {
			fillForce += Time.deltaTime * forceSpeed;
			forceFill.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fillForce);

			// The fill bounces between 0 and the limit: with a limit of 300, a fill of 310 is set
			// to 300 and the direction flips. forceSpeed keeps its sign between gauges, so a later
			// gauge may start moving down, clamp at 0 and turn upward.
			if(fillForce > forceLimit) {
				fillForce -= (fillForce - forceLimit);
				forceSpeed *= -1;
			} else if(fillForce < 0) {
				fillForce -= fillForce;
				forceSpeed *= -1;
			}

			yield return null;
		}

		fillForce = 0;
	}

	/// <summary>
	/// Each entry holds a reward amount and a currency index; its position is the sector number
	/// that CheckPrize finds, counted from the offset angle.
	/// </summary>
	long[][] prizesList = new long[][] { new long[] {10,1}, new long[] {5,2}, new long[] {250000,0},
										 new long[] {1000000,0}, new long[] {500000,0}, new long[] {25,1},
										 new long[] {100000,0}, new long[] {1,4}, new long[] {1,5},
										 new long[] {250000,0}, new long[] {10,2}, new long[] {10,1},
										 new long[] {3,3}, new long[] {100000,0}, new long[] {1,5},
										 new long[] {500000,0}, new long[] {20,2}, new long[] {10,1},
										 new long[] {250000,0}, new long[] {1000000,0}, new long[] {50,1},
										 new long[] {100000,0}, new long[] {50,1}, new long[] {25,1},
										 new long[] {500000,0}, new long[] {1,3}, new long[] {100000,0} };

	private void CheckPrize() {
		float offset = 3.05f;
		float movement = 360f / prizesList.Length;
		int prize = 0;
		bool prizeFound = false;

		// With 27 sectors of about 13.33 degrees, the first sector starts at 3.05 degrees: a z of
		// 20 passes the 3.05 start, lands in 16.38 to 29.72 and gives prize 1. Angles below 3.05
		// or past 360 wrap to the last sector.
		if(wheel.transform.rotation.eulerAngles.z < offset) {
			prize = prizesList.Length - 1;
			prizeFound = true;
		}

		while(!prizeFound) {
			if(wheel.transform.rotation.eulerAngles.z >= offset) {
				if(wheel.transform.rotation.eulerAngles.z < (offset + movement)) {
					prizeFound = true;
					continue;
				}
			}

			offset += movement;
			prize++;

			if(offset > 360) {
				prize = prizesList.Length - 1;
				prizeFound = true;
			}
		}

		// Both masks turn to the chosen sector's position relative to the wheel's current
		// rotation.
		prizeMask.localRotation = Quaternion.Euler(0, 0, wheel.transform.localRotation.eulerAngles.z - ((prize + 1) * movement));
		wheelMask.localRotation = prizeMask.localRotation;

		StartCoroutine(PrizeShow(prizesList[prize][0], (int)prizesList[prize][1]));
	}

	IEnumerator PrizeShow(long prizeAmount, int prizeCurrency) {
		SpriteRenderer pMask = prizeMask.GetComponent<SpriteRenderer>();
		SpriteRenderer wMask = wheelMask.GetComponent<SpriteRenderer>();

		Color noAlpha = new Color(1, 1, 1, 0);

		pMask.color = noAlpha;

		wheelMask.gameObject.SetActive(true);
		prizeMask.gameObject.SetActive(true);

		wheel.PlayWinningBell();

		// Lerp only nears its target, so each loop stops at a threshold (0.3, 0.2, 0.5) below the
		// target to ensure it ends.
		while(wMask.color.a < 0.3f) {
			wMask.color = Color.Lerp(wMask.color, Color.white, Time.deltaTime * 8);

			yield return null;
		}

		int flashes = 0;
		while(flashes < 8) {
			while(pMask.color.a > 0.2f) {
				pMask.color = Color.Lerp(pMask.color, noAlpha, Time.deltaTime * 4);

				yield return null;
			}

			while(pMask.color.a < 0.5f) {
				pMask.color = Color.Lerp(pMask.color, Color.white, Time.deltaTime * 4);
				yield return null;
			}

			flashes++;

			yield return null;
		}

		// Currency indexes 5 and above share icon 5.
		if(prizeCurrency < 5) {
			prizeIcon.sprite = hudManager.currencyIcons[prizeCurrency];
		} else {
			prizeIcon.sprite = hudManager.currencyIcons[5];
		}

		gameManager.GiveRewardFromWheel(prizeAmount, prizeCurrency);
		prizeLabel.text = string.Format("{0:#,##0}", prizeAmount);

		hudManager.overlay.SetActive(true);
		prizeDialog.SetActive(true);
		gameManager.sfxManager.PlaySfx(4);
	}

	public void CloseWheel() {
		animWheel.SetTrigger("Exit");
		// Invoke is called by method name, so renaming DeactivateWheel breaks this call; the
		// 0.65-second delay lets the exit animation play first.
		Invoke("DeactivateWheel", 0.65f);
	}

	void DeactivateWheel() {
		animHUD.SetBool("Out", false);
		animWheel.SetBool("Focus", false);
		hudManager.GoToWheelOfFortune(false);
		RestartWheel();
		gameManager.ReturnFromWheel();
	}
}
