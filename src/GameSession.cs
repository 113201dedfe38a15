/*
 * Keeps the title-screen flag, next scene and slot level across scene loads, starting on the menu
 * scene, and opens a support email.
 */
using UnityEngine;

public class GameSession : MonoBehaviour {
	private bool titleScreenDeployed;
	private int nextScene;
	private int slotLvl;

	public bool TitleScreenDeployed {
		get {
			return titleScreenDeployed;
		}
		set {
			titleScreenDeployed = value;
		}
	}

	public int NextScene {
		get {
			return nextScene;
		}
		set {
			nextScene = value;
		}
	}

	public int SlotLvl {
		get {
			return slotLvl;
		}
		set {
			slotLvl = value;
		}
	}

	void Awake() {
		DontDestroyOnLoad(this.gameObject);
		nextScene = ScenesList.menuScreen;
	}

	public void CallSupport() {
		// The subject is escaped so its spaces and brackets survive inside the mailto link.
		string subject = System.Uri.EscapeDataString("[House of Luck]: Support Inquiry");
		string email = "support@gamestudio.example";
		string url = "mailto:" + email + "?subject=" + subject;
		Application.OpenURL(url);
	}
}
