/*
 * Acts on knob triggers touching the pointer: each one brakes the wheel, and while the wheel still
 * turns faster than 13 degrees per second the Hit bool is held true for one frame.
 */
using UnityEngine;
using System.Collections;

public class ArrowPointer : MonoBehaviour
{
	public WheelManager wheelManager;

	private Animator anim;

	void Start()
	{
		anim = GetComponent<Animator>();
	}


	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == Tags.wheelKnob)
		{
			wheelManager.BrakeWheel();

			if (Mathf.Abs(wheelManager.AngularVel) > 13f)
			{
				StartCoroutine(PlayOneShot("Hit"));
			}
		}
	}

	IEnumerator PlayOneShot(string s)
	{
		anim.SetBool(s, true);

		yield return null;

		anim.SetBool(s, false);
	}
}
