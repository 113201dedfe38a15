/*
 * Plays UI clips by index as one-shots, only while the shared sound-effects flag is on.
 */
using UnityEngine;

public class FxManager : MonoBehaviour {

	public AudioClip[] fxsUI;

	private AudioSource audio;

	void Start () {
		audio=GetComponent<AudioSource>();
	}

	public void PlaySfx(int sfx){
		if(AudioManager.Instance.Sfx)
			audio.PlayOneShot(fxsUI[sfx]);
	}
	
}//
