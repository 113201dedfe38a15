/*
 * Keeps the sound-effects and music on/off flags in one instance that survives scene loads. It
 * reads them from preferences on Awake, defaulting to on, and saves each change immediately.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
	private static AudioManager instance;
	private bool sfx,music;

	public bool Sfx{get{return sfx;}}
	public bool Music{get{return music;}}

	void Awake(){		
		if(instance==null){
			instance=this;
			DontDestroyOnLoad(gameObject);
		}else if(instance!=this){
			Destroy(this);
		}
		sfx = PlayerPrefsX.GetBool("SFX",true);
		music = PlayerPrefsX.GetBool("Music",true);
	}
	
	/// <summary>
	/// Created on first access if none exists; AddComponent runs Awake, which registers the
	/// instance and loads the flags.
	/// </summary>
	public static AudioManager Instance{get{
			if(instance==null){
				GameObject go= new GameObject("AudioManager");
				instance= go.AddComponent<AudioManager>();
			}
			return instance;
		}
	}

	public void SfxActive(bool active){
		sfx=active;
		PlayerPrefsX.SetBool("SFX",active);
		PlayerPrefs.Save();
	}

	public void MusicActive(bool active){
		music=active;
		PlayerPrefsX.SetBool("Music",active);
		PlayerPrefs.Save();
	}

}// 
