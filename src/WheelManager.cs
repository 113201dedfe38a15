/*
 * Spins the bonus wheel with 2D physics. Start rings the wheel with knobs and gives it a random
 * starting angle. SpinWheel makes the body dynamic and applies torque, each knob passing the
 * pointer calls BrakeWheel, and the Spinning coroutine waits for the wheel to come to rest before
 * freezing it and telling the screen manager.
 */
using UnityEngine;
using System.Collections;

public class WheelManager : MonoBehaviour 
{
	public AudioClip hitSfx;
	public AudioClip winBellSfx;

	public WheelScreenManager screenManager;
	public Transform knobBlueprint;

	private AudioSource audio;
	private Rigidbody2D rb;

	void Awake()
	{
		audio = GetComponent<AudioSource>();
	}

	void Start()
	{
		// Spawn knobs and place them on a circle
		float radius = transform.localScale.x * 3.78f;
		// 54 knobs sit 360/54, about 6.67 degrees, apart on a radius of 3.78 times the wheel's x
		// scale.
		int knobTotal = 54;
		for (int i=0; i<knobTotal; i++)
		{
			Transform newKnob = Instantiate(knobBlueprint);
			newKnob.SetParent(transform);

			// x = r·cos(θ)   y = r·sin(θ)
			float theta = 360f / knobTotal * i + 0.1f;		// +0.1f ensures that the expected collision knob is the one created
			// Sin for x and cos for y put knob 0 at the top and place later knobs clockwise.
			newKnob.localPosition = new Vector2(radius * Mathf.Sin(theta * Mathf.Deg2Rad), radius * Mathf.Cos(theta * Mathf.Deg2Rad));
		}


		// Asign Rigidbody to do the math for me
		rb = GetComponent<Rigidbody2D>();

		transform.localRotation = Quaternion.Euler(0, 0, Random.Range(0f, 360f));
	}


	public void SpinWheel(float force)
	{
		rb.isKinematic = false;
		// Resets drag, since BrakeWheel may have raised it to 3 during the last spin.
		rb.angularDrag = 0.3f;

		// Negative torque turns the wheel clockwise; a force of 100 applies -1500.
		rb.AddTorque(-1200f - force*3f);

		StartCoroutine(Spinning());
	}

	public void BrakeWheel()
	{
		if (AudioManager.Instance.Sfx && !audio.isPlaying)
		{
			audio.Play ();
		}

		// Below 80 degrees per second drag rises to 3 so the wheel settles quickly.
		if (Mathf.Abs(rb.angularVelocity) < 80)
		{
			rb.angularDrag = 3f;
		}

		// Each knob hit pushes against the spin, 8 units while faster than 10 degrees per second
		// and 6 below that.
		if (Mathf.Abs(rb.angularVelocity) > 10f)
		{
			rb.AddTorque(Mathf.Sign(rb.angularVelocity) * -8f);
		}
		else
		{
			rb.AddTorque(Mathf.Sign(rb.angularVelocity) * -6f);
		}
	}

	public void PlayWinningBell()
	{
		if (AudioManager.Instance.Sfx)
		{
			audio.PlayOneShot(winBellSfx);
		}
	}


	public float AngularVel
	{
		get
		{
			return rb.angularVelocity;
		}
	}


	IEnumerator Spinning()
	{
		// The half-second wait lets the torque speed the wheel up before the rest check starts.
		yield return new WaitForSeconds(0.5f);

		while (Mathf.Abs(rb.angularVelocity) > 0.1f)
		{
			yield return null;
		}

		// Below 0.1 degrees per second the wheel is zeroed and made kinematic, so it stays at its
		// final angle.
		rb.angularVelocity = 0f;
		rb.isKinematic = true;

		screenManager.WheelStopped();
	}
}
