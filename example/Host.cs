/*
 * Reads start settings from SLOTS_ environment variables and key=value arguments, then drives the
 * game with text commands instead of a screen. Start resets the engine, applies the settings,
 * registers the scene builders and runs three seconds of the loading scene. Do turns each command
 * into pointer events, clicks, typed text or elapsed frames, and finds its targets by walking the
 * live hierarchy through Active and Find. Only widgets that Tappable allows are used, so anything
 * behind an active Cover is skipped. After each command Do also reports a newly opened URL or
 * shared post, by comparing against the last ones it saw, which Start clears.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using FyberPlugin;
using Prime31;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>The start's settings: environment variables SLOTS_PREFS, SLOTS_SEED, SLOTS_FB_USER, SLOTS_ADS, or arguments prefs=, seed=, fbuser=, ads=.</summary>
public class Settings {
	public string prefs;
	/// <summary>
	/// Defaults to the tick count, so two runs differ unless a seed is given.
	/// </summary>
	public int seed = Environment.TickCount;
	public string fbUser;
	public bool ads = true;

	public static Settings Read(string[] args) {
		Dictionary<string, string> v = new Dictionary<string, string>();
		// Environment variables are read first and arguments second, so an argument overrides a
		// variable for the same key; fbuser reads SLOTS_FB_USER, and the other keys are
		// upper-cased, e.g. seed reads SLOTS_SEED.
		foreach (string key in new[] { "prefs", "seed", "fbuser", "ads" }) {
			string env = Environment.GetEnvironmentVariable("SLOTS_" + (key == "fbuser" ? "FB_USER" : key.ToUpperInvariant()));
			if (!string.IsNullOrEmpty(env)) v[key] = env;
		}
		foreach (string a in args) {
			int i = a.IndexOf('=');
			// Splits at the first '=', so "prefs=a=b" gives prefs the value "a=b"; an argument
			// with no '=' or starting with '=' is ignored.
			if (i > 0) v[a.Substring(0, i)] = a.Substring(i + 1);
		}
		Settings s = new Settings();
		if (v.TryGetValue("prefs", out string p)) s.prefs = p;
		// A seed that is not an integer makes int.Parse throw.
		if (v.TryGetValue("seed", out string seed)) s.seed = int.Parse(seed);
		if (v.TryGetValue("fbuser", out string user)) s.fbUser = user;
		// Any value other than "0" or "false" keeps ads on, e.g. "no" still counts as on.
		if (v.TryGetValue("ads", out string ads)) s.ads = ads != "0" && ads != "false";
		return s;
	}
}

/// <summary>The engine's part: loads scene 0, runs frames, and turns a person's commands into input.</summary>
public static class Host {
	/// <summary>
	/// Compared as strings, so opening the same URL twice in a row is reported once.
	/// </summary>
	static string lastUrl;
	/// <summary>
	/// Compared by reference, so a new dictionary is reported even if its title and description
	/// repeat.
	/// </summary>
	static Dictionary<string, object> lastShared;

	public static void Start(Settings settings) {
		Engine.Reset();
		PlayerPrefs.path = settings.prefs;
		PlayerPrefs.Load();
		UnityEngine.Random.InitState(settings.seed);
		FacebookAndroid.user = settings.fbUser;
		RewardedVideo.available = settings.ads;
		// Clearing both the engine's value and the remembered ones means Do reports only what
		// happens after this start.
		Application.openedURL = lastUrl = null;
		lastShared = null;
		Scenes.Register();
		SceneManager.LoadScene(ScenesList.loadingScreen);
		Engine.Run(3f);
	}

	/// <summary>Runs one command line and answers what it prints.</summary>
	public static string Do(string line) {
		// Split with a count of 2 keeps everything after the first space as one argument, e.g.
		// "type Name hello world" gives Type the text "hello world".
		string[] w = line.Trim().Split(' ', 2);
		string arg = w.Length > 1 ? w[1].Trim() : "";
		// Stays the answer for an unknown command, and for hold or wait whose number does not
		// parse.
		string said = "commands: look, tap NAME, hold NAME SECONDS, type NAME TEXT, scratch NAME, wait SECONDS\n";
		string[] p = arg.Split(' ', 2);
		float seconds;
		switch (w[0]) {
		case "": said = ""; break;
		case "look": said = Look(); break;
		case "tap": said = Hold(arg, 0); break;
		case "hold":
			// The invariant culture makes "1.5" parse the same on any locale.
			if (p.Length > 1 && float.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) said = Hold(p[0], seconds);
			break;
		case "type": said = Type(p[0], p.Length > 1 ? p[1] : ""); break;
		case "scratch": said = Scratch(arg); break;
		case "wait":
			if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) { Engine.Run(seconds); said = ""; }
			break;
		}
		if (Application.openedURL != lastUrl) {
			lastUrl = Application.openedURL;
			said += "opened " + lastUrl + "\n";
		}
		if (FacebookAndroid.shared != lastShared) {
			lastShared = FacebookAndroid.shared;
			said += "shared: " + lastShared["title"] + " " + lastShared["description"] + "\n";
		}
		return said;
	}

	/// <summary>Active objects, depth first from the scene's roots in creation order.</summary>
	public static IEnumerable<GameObject> Active() {
		// Roots are copied to an array before the walk starts.
		foreach (GameObject root in Engine.objects.Where(o => o.transform.parent == null).ToArray())
			foreach (GameObject go in root.Tree())
				if (go.activeInHierarchy) yield return go;
	}

	/// <summary>Active objects so named, or Parent/Name where names repeat; a clone answers to its prefab's name too.</summary>
	public static List<GameObject> Find(string name) {
		string[] path = name.Split('/');
		return Active().Where(go => {
			Transform t = go.transform;
			// Matches from the end: the last part must name the object and each earlier part its
			// next parent, e.g. "Pack1/Amount" matches only the Amount under Pack1, while "Amount"
			// matches every one.
			for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
				if (t == null || !Named(t.gameObject, path[i])) return false;
			return true;
		}).ToList();
	}

	static bool Named(GameObject go, string name) { return go.name == name || go.name == name + "(Clone)"; }

	/// <summary>An active Cover drawn after the object, or after one of its parents, takes the pointer.</summary>
	static bool Covered(GameObject go) {
		// For the object and each of its ancestors, checks the siblings that come after it (roots
		// are siblings of each other in creation order); an active Cover there, such as an overlay
		// built after the buttons, blocks the object.
		for (Transform t = go.transform; t != null; t = t.parent) {
			IEnumerable<GameObject> siblings = t.parent == null
				? Engine.objects.Where(o => o.transform.parent == null)
				: Enumerable.Range(0, t.parent.childCount).Select(i => t.parent.GetChild(i).gameObject);
			if (siblings.SkipWhile(o => o != t.gameObject).Skip(1).Any(o => o.activeInHierarchy && o.GetComponent<Cover>() != null))
				return true;
		}
		return false;
	}

	static bool Tappable(GameObject go) {
		Selectable s = go.GetComponent<Selectable>();
		return s != null && s.enabled && s.interactable && !Covered(go);
	}

	static string Look() {
		List<(GameObject go, bool widget, string what)> items = new List<(GameObject, bool, string)>();
		foreach (GameObject go in Active())
			foreach (Component c in go.GetComponents<Component>())
				switch (c) {
				case Text t when t.enabled && t.text.Length > 0: items.Add((go, false, ": " + t.text.Replace("\n", " "))); break;
				case Button _: items.Add((go, true, Tappable(go) ? "" : " (off)")); break;
				case Toggle t: items.Add((go, true, (t.isOn ? " on" : " off") + (Tappable(go) ? "" : " (off)"))); break;
				case InputField f: items.Add((go, true, (Tappable(go) ? "" : " (off)") + " (input): " + f.text)); break;
				}
		StringBuilder sb = new StringBuilder();
		foreach ((GameObject go, bool widget, string what) in items) {
			string name = go.name;
			// A name shared by two listed items gets its parent's name in front, which is the
			// Parent/Name form Find accepts.
			if (items.Count(i => i.go.name == name) > 1 && go.transform.parent != null) name = go.transform.parent.name + "/" + name;
			sb.Append(widget ? "[" + name + "]" + what : name + what).Append('\n');
		}
		return sb.ToString();
	}

	static GameObject Target(string name, out string said) {
		// Takes the first match that can be tapped, so a disabled or covered object with the same
		// name is skipped.
		GameObject go = Find(name).FirstOrDefault(Tappable);
		said = go == null ? "nothing to use named " + name + "\n" : "";
		return go;
	}

	static void Click(GameObject go) {
		if (go.GetComponent<Button>() is Button b) b.onClick.Invoke();
		else if (go.GetComponent<Toggle>() is Toggle t) {
			// A toggle in a group is only turned on, never off; a toggle alone flips.
			t.isOn = t.group ? true : !t.isOn;
			t.onValueChanged.Invoke(t.isOn);
		}
	}

	static void Pointer(GameObject go, EventTriggerType type) {
		// An object without an EventTrigger gets no pointer event; Hold still clicks it.
		go.GetComponent<EventTrigger>()?.Raise(type);
	}

	/// <summary>A tap is a hold of no time: down, up, then the click.</summary>
	static string Hold(string name, float seconds) {
		// Frames run between PointerDown and PointerUp for the given seconds, and the click comes
		// last; a tap runs zero seconds.
		GameObject go = Target(name, out string said);
		if (go != null) {
			Pointer(go, EventTriggerType.PointerDown);
			Engine.Run(seconds);
			Pointer(go, EventTriggerType.PointerUp);
			Click(go);
		}
		return said;
	}

	static string Type(string name, string text) {
		GameObject go = Target(name, out string said);
		if (go != null) {
			InputField f = go.GetComponent<InputField>();
			// The press comes first, then the text is set and both the change and end-edit
			// listeners get it.
			Pointer(go, EventTriggerType.PointerDown);
			f.text = text;
			f.onValueChanged.Invoke(text);
			f.onEndEdit.Invoke(text);
		}
		return said;
	}

	static string Scratch(string name) {
		// Every active object under each match, the matches included, gets PointerEnter without
		// any Tappable or Cover check; the answer only tells whether some of them had an
		// EventTrigger.
		List<GameObject> under = Find(name).SelectMany(go => go.Tree()).Where(go => go.activeInHierarchy).ToList();
		foreach (GameObject piece in under) Pointer(piece, EventTriggerType.PointerEnter);
		return under.Any(go => go.GetComponent<EventTrigger>() != null) ? "" : "nothing to scratch under " + name + "\n";
	}
}

/// <summary>Takes the pointer off what is drawn before it while it is active (overlays, level locks).</summary>
public class Cover : MonoBehaviour { }
