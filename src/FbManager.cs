/*
 * Wraps the Prime31 Facebook Android plugin for login, the player's first name and profile
 * picture, and a share dialog. Awake initialises the plugin, and the object listens to the
 * plugin's session, login-failure and share-success events only while enabled. Once a session
 * opens, it fetches the user, then that user's profile image, and pushes both to the MenuManager
 * when one exists in the scene. Login and InviteFriends share a single pending callback, which
 * runs at most once and is cleared after a session opens or a share succeeds.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class FbManager : MonoBehaviour {

	Sprite userPic;
	string userName = "User";

	public Sprite UserPic {
		get {
			return userPic;
		}
	}

	public string UserName {
		get {
			return userName;
		}
	}

	System.Action actionCallback;

	void Awake() {
		FacebookAndroid.init(true);
	}

	void OnEnable() {
		FacebookManager.sessionOpenedEvent += sessionOpenedEvent;
		FacebookManager.loginFailedEvent += loginFailedEvent;
		FacebookManager.shareDialogSucceededEvent += ShareDialogSucceededEvent;
	}

	void OnDisable() {
		FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
		FacebookManager.loginFailedEvent -= loginFailedEvent;
		FacebookManager.shareDialogSucceededEvent -= ShareDialogSucceededEvent;
	}

	public void GetUserPic() {
		// The fetch runs only while no picture is held and the session is valid, so repeated calls
		// after a success do nothing.
		if (userPic == null && FacebookAndroid.isSessionValid()) {
			Facebook.instance.getMe(GotMyUser);
		}
	}

	public void GotMyUser(string error, FacebookMeResult me) {
		if(error != null) {
			Utils.logObject("ERROR: " + error);
			return;
		}
		// Only the first space-separated word is kept, so a name such as "First Last" becomes
		// "First".
		string[] nameData = me.name.Split(new char[] { ' ' });
		userName = nameData[0];
		Facebook.instance.fetchProfileImageForUserId(me.id, GotUserPic);
	}

	public void GotUserPic(Texture2D pic) {
		// The sprite covers the whole texture with a centred pivot; with no object tagged as the
		// menu manager, the picture is only stored.
		userPic = Sprite.Create(pic, new Rect(0, 0, pic.width, pic.height), new Vector2(0.5f, 0.5f));
		GameObject getManager = GameObject.FindGameObjectWithTag(Tags.menuManager);
		if(getManager != null) {
			getManager.GetComponent<MenuManager>().SetUserData();
		}
	}

	public void Login(System.Action cllbck) {
		actionCallback = cllbck;
		FacebookAndroid.login();
		FacebookAndroid.setSessionLoginBehavior(FacebookSessionLoginBehavior.SSO_AND_WEBVIEW);
		FacebookAndroid.loginWithReadPermissions(new string[] { "user_birthday" });
	}

	/// <summary>
	/// A login started by InviteFriends passes a null callback, so only the picture fetch happens
	/// here.
	/// </summary>
	void sessionOpenedEvent() {
		GetUserPic();
		if(actionCallback != null)
			actionCallback();

		actionCallback = null;
	}

	void loginFailedEvent(P31Error error) {
		Utils.logObject("ERROR: " + error.message);
	}

	public void InviteFriends(System.Action cllbck) {
		// Without a session, this starts a login and returns, so the dialog is not shown and the
		// given callback is never stored.
		if(!FacebookAndroid.isSessionValid()) {
			Login(null);
			return;
		}

		actionCallback = cllbck;
		var data = new Dictionary<string, object>()
		{
			{ "title", "Feeling Lucky?" },
			{ "description", "In House of Luck FREE CASINO SLOTS, you can test your luck by spinning on a variety of Vegas Style Slot Machines!" },
			{ "contentURL", "https://www.facebook.com/games/?app_id=YOUR_FACEBOOK_APP_ID" },
			{ "imageURL", "http://i.imgur.com/XZZegVS.png" }
		};

		FacebookAndroid.showFacebookShareDialog(data);
	}

	void ShareDialogSucceededEvent(string obj) {
		if(actionCallback != null) {
			actionCallback();
		}

		actionCallback = null;
	}

	public bool LoggedIn {
		get {
			return FacebookAndroid.isSessionValid();
		}
	}
}
