using System;
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the example's host, with prefs kept in memory, and plays it with the example's commands.</summary>
public abstract class Game : IDisposable {
	string fbUser;
	bool ads = true;

	protected Game() {
		GoogleIAB.paid = false;
		GoogleIAB.inventory = null;
	}

	/// <summary>Saves the prefs given (an int or a string each), then starts from the loading screen.</summary>
	protected void Start(string fbUser = null, bool ads = true, params (string key, object value)[] prefs) {
		this.fbUser = fbUser;
		this.ads = ads;
		PlayerPrefs.path = null;
		PlayerPrefs.DeleteAll();
		foreach ((string key, object value) in prefs) {
			if (value is int i) PlayerPrefs.SetInt(key, i); else PlayerPrefs.SetString(key, value.ToString());
		}
		Restart();
	}

	/// <summary>Starts again with the prefs saved so far, as after quitting the game.</summary>
	protected void Restart() {
		Host.Start(new Settings { seed = 7, fbUser = fbUser, ads = ads });
	}

	/// <summary>A saved time, hours before now.</summary>
	protected static string HoursAgo(double hours) { return DateTime.Now.AddHours(-hours).ToBinary().ToString(); }

	protected static string Do(string command) { return Host.Do(command); }
	protected static string Look() { return Host.Do("look"); }
	protected static bool Shown(string name) { return Host.Find(name).Count > 0; }
	protected static T Get<T>(string name) { return Host.Find(name).Select(go => go.GetComponent<T>()).First(c => c != null); }
	protected static string Text(string name) { return Get<Text>(name).text; }

	protected static T[] All<T>() where T : Component {
		return Engine.objects.SelectMany(go => go.GetComponents<T>()).ToArray();
	}

	protected static PlayerData Player { get { return GameObject.FindGameObjectWithTag(Tags.gameSession).GetComponent<PlayerData>(); } }
	protected static long Coins { get { return Player.PlayerCurrency(Currency.coins); } }

	/// <summary>Enters the level's machine from the menu and closes the first-time offer.</summary>
	protected static void Enter(int level = 0) {
		Do("tap LvlNode" + level + "/Play");
		Do("wait 4");
		Do("tap CloseOffer");
	}

	/// <summary>Spins, and once every reel has stopped, puts these symbol ids on the grid [row, reel].</summary>
	protected static void Draw(int[,] ids) {
		Do("tap Spin");
		Reel[] reels = All<Reel>();
		while (reels.Any(r => r.Spinning)) Engine.Frame();
		for (int row = 0; row < ids.GetLength(0); row++)
			for (int reel = 0; reel < ids.GetLength(1); reel++) reels[reel].ReturnSymbol(row).Id = ids[row, reel];
	}

	public void Dispose() {
		Assert.Empty(Engine.errors);
	}
}
