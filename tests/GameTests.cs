/*
 * Drives the game through Game.Run with the commands a player types, then checks object activity,
 * texts, saved prefs and the lines the ad classes and Application write to the console. Session
 * sends stdout and stderr to its own writers before it builds the Game, so output from the menu's
 * first frame is caught too. Jobs follows one player flow per test. Rules tries the branches and
 * failures, some by editing the shared level list and putting it back in a finally block. Every
 * test reads the same static engine state.
 */
using System;
using System.IO;
using System.Numerics;
using MadLevelManager;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through the host, as a player would.
public abstract class Session {
	/// <summary>
	/// said gathers everything written to the console, errors what Debug.LogError writes; each
	/// keeps growing for the whole session.
	/// </summary>
	readonly StringWriter said = new(), errors = new();
	Game game;

	/// <summary>
	/// The Game constructor resets prefs, scenes and the quit flag, but not Time.timeScale,
	/// Screen.orientation, Advertisement.initialized or MadLevel's fields, which carry over from an
	/// earlier test unless a script sets them.
	/// </summary>
	protected void Start(bool android, params string[] commands) {
		Console.SetOut(said);
		Console.SetError(errors);
		game = new Game(android);
		Do(commands);
	}

	/// <summary>
	/// Opens level select from the menu, then picks a level by name, so Level(5) loads "Level 5".
	/// </summary>
	protected void Level(int n, bool android = false) => Start(android, "click play", $"level Level {n}");
	/// <summary>
	/// Run's reply is dropped, so a refused command ("cannot ...") fails nothing here; only the
	/// checks on the state afterwards show it.
	/// </summary>
	protected void Do(params string[] commands) { foreach (var command in commands) game.Run(command); }
	protected static GameObject Find(string name) => Game.Find(name);
	protected static bool Shown(string name) => Find(name).GetComponent<Canvas>().enabled;
	protected static string Text(string name) => Find(name).GetComponent<UnityEngine.UI.Text>().text;
	/// <summary>
	/// Gives the position of the first matching output, or -1 if it never appeared; comparing two
	/// positions checks order, as InRange(a, 0, b) means a was written and came no later than b.
	/// </summary>
	protected int Said(string line) => said.ToString().IndexOf(line);
	protected string Errors => errors.ToString();
}

// One test a job of shared/JOBS.md.
public class Jobs : Session {
	[Fact]
	public void MenuOpens() {
		// Starting from Portrait makes the Landscape check prove that the menu set the orientation
		// itself.
		Screen.orientation = ScreenOrientation.Portrait;
		Start(false);
		Assert.Equal(ScreenOrientation.Landscape, Screen.orientation);
		Assert.Equal(1, Time.timeScale);
		Assert.False(Shown("exitwind") || Shown("ratewind"));
		Assert.Equal(1, PlayerPrefs.GetInt("ads"));
		Assert.True(Said("Advertisement.Initialize") >= 0 && Said("AdMob.init " + AdNetworkID_Android.ADMOB_INTERSTITIAL_ID) >= 0);
	}

	[Fact]
	public void PlayOpensLevelSelect() {
		Start(false);
		// Zeroed before the click, so the next check shows that play restores normal speed.
		Time.timeScale = 0;
		Do("click play");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Said("CBBinding.showInterstitial default") >= 0);
		Assert.Equal("MadLevel", Application.loadedLevelName);
	}

	[Fact]
	public void RateOpensTheStoreAndLaterLeadsToExit() {
		Start(true, "click ratewind1");
		Assert.True(Shown("ratewind"));
		Do("click rateUrl");
		// The AdMob interstitial must be written before the store link is opened.
		Assert.InRange(Said("AdMob.showInterstitial"), 0, Said("Application.OpenURL market://details?id=" + AdNetworkID_Android.PACKAGE_NAME));
		Do("click later");
		Assert.True(Shown("exitwind") && !Shown("ratewind"));
	}

	[Fact]
	public void MoreAppsOpensTheUrl() {
		Start(false, "click topapps");
		Assert.True(Said("Application.OpenURL " + AdNetworkID_Android.MORE_APPS_URL) >= 0);
	}

	[Fact]
	public void BackKeyShowsExitAndYesQuits() {
		Start(false, "key Escape");
		Assert.True(Shown("exitwind"));
		Do("click ratewind1", "click Nopressed");
		Assert.False(Shown("exitwind") || Shown("ratewind"));
		Do("click yespressed");
		Assert.True(Engine.quit && Said("Application.Quit") >= 0);
	}

	[Fact]
	public void MainAndBackReloadTheMenu() {
		Start(false, "click ratewind1", "click main");
		Assert.False(Shown("ratewind"));
		Do("click ratewind1", "click back");
		Assert.False(Shown("ratewind"));
		Assert.Equal((0, "mainmenu", 1f), (Application.loadedLevel, Application.loadedLevelName, Time.timeScale));
	}

	[Fact]
	public void PickingALevelLoadsItWithItsArguments() {
		Level(5);
		Assert.Equal(("L5", "Level 5", "level"), (MadLevel.arguments, MadLevel.currentLevelName, Application.loadedLevelName));
	}

	[Theory]
	[InlineData(1, 0), InlineData(2, 0), InlineData(3, 0), InlineData(4, 0), InlineData(5, -90), InlineData(6, -90), InlineData(7, 0)]
	[InlineData(8, -90), InlineData(9, -50), InlineData(10, -70), InlineData(11, -65), InlineData(12, -42), InlineData(13, -50)]
	public void LevelSetsUpItsOwnObjectsAndAnimal(int n, float yaw) {
		Start(false);
		// Set after Start, since the Game constructor clears PlayerPrefs; the level must then show
		// this total in its score text.
		PlayerPrefs.SetInt("Totalscore", 3000);
		Do("click play", $"level Level {n}");
		for (int i = 1; i <= 13; i++)
			Assert.All(new[] { "parking", "camera", "joystick", "animal" }, kind => Assert.Equal(i == n, Find($"{kind} {i}").activeSelf));
		var truck = Find("truck");
		// The host puts "location k" at x = 10k, so level 5 expects x = 40, the spot of "location
		// 4"; level 1 expects the origin.
		Assert.Equal(new Vector3(10 * (n - 1), 0, 0), truck.transform.position);
		Assert.Equal(yaw, Game.Yaw(truck.transform), 0.01f);
		Assert.Equal("3000", Text("score"));
		Assert.False(Shown("success") || Shown("failed") || Find("orbit camera").activeSelf || Find("controlfreek").activeSelf);
		Assert.False(truck.GetComponent<VehicleControl>().enabled);
		Do("touch animal");
		Assert.Equal(Find("pickup zone").transform.position, Find($"animal {n}").transform.position);
	}

	[Fact]
	public void TimeoutFailsTheLevel() {
		Level(1);
		// After 10 s the time text reads 70; after 78 s the level has not failed, and by 79 s it
		// has failed, with 1 left on the text and time stopped.
		Do("wait 10");
		Assert.Equal("70", Text("time"));
		Do("wait 68");
		Assert.False(Shown("failed"));
		Do("wait 1");
		Assert.True(Shown("failed") && !Shown("timer") && !Find("joystick 1").activeSelf);
		Assert.Equal(("1", 0f), (Text("time"), Time.timeScale));
	}

	[Fact]
	public void PickupHandsDrivingToTheTruckTwoSecondsLater() {
		Level(2);
		// 1.75 s is seven frames, one frame before the two-second hand-over; the next 0.25 s wait
		// crosses it.
		Do("touch animal", "wait 1.75");
		var animal = Find("animal 2");
		Assert.Equal(Find("pickup zone").transform.position, animal.transform.position);
		Assert.Equal("Idle", animal.GetComponent<Animation>().clip);
		Assert.Equal(106.7f, Game.Yaw(animal.transform), 0.1f);
		Assert.False(Find("truck").GetComponent<VehicleControl>().enabled || Find("controlfreek").activeSelf);
		Do("wait 0.25");
		Assert.True(Find("truck").GetComponent<VehicleControl>().enabled && Find("controlfreek").activeSelf);
		Assert.False(Find("joystick 2").activeSelf);
	}

	[Fact]
	public void DeliveryScoresAndParks() {
		Level(3);
		Do("touch zone", "wait 1.75");
		// One delivery adds 1000 to the saved total, which started at 0 because the constructor
		// cleared prefs.
		Assert.Equal((1000, "1000"), (PlayerPrefs.GetInt("Totalscore"), Text("score")));
		Assert.False(Shown("timer") || Find("parking 3").activeSelf || Find("camera 3").activeSelf || Shown("success"));
		var truck = Find("truck").transform.position;
		var orbit = Find("orbit camera").transform;
		Assert.True(orbit.gameObject.activeSelf);
		Assert.NotEqual(Vector3.Zero, orbit.position);
		Assert.Equal(20, Vector3.Distance(truck, orbit.position), 3);
		Assert.Equal(Game.Yaw(orbit), MathF.Atan2(truck.X - orbit.position.X, truck.Z - orbit.position.Z) * 180 / MathF.PI, 0.01f);
		// Both flags set means the parked truck is fully frozen.
		Assert.Equal(RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation, Find("truck").rigidbody.constraints);
		Do("wait 0.25");
		Assert.True(Shown("success"));
		// A long wait after success must not trigger the timeout popup.
		Do("wait 80");
		Assert.False(Shown("failed"));
		Do("click nextlevel", "wait 2");
		Assert.Equal("L4", MadLevel.arguments);
	}

	[Fact]
	public void RestartReloadsTheLevel() {
		Level(3, true);
		// On Android, Restart requests a LeadBolt interstitial, and the reloaded level starts with
		// 80 on its time text.
		Do("wait 5", "click Restart");
		Assert.True(Said("LeadBoltWrapper.LoadInterstitial") >= 0);
		Assert.Equal(("level", "L3", "80"), (Application.loadedLevelName, MadLevel.arguments, Text("time")));
	}

	[Fact]
	public void MainmenuFlagsTheMenusInterstitial() {
		Level(1, true);
		Do("click mainmenu");
		// The level requests LeadBolt and sets the flag; the menu then shows AdMob, so LeadBolt
		// must come first.
		Assert.InRange(Said("LeadBoltWrapper.LoadInterstitial"), 0, Said("AdMob.showInterstitial"));
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void NextLevelMarksCompletedAndLoadsTheNext() {
		Level(1, true);
		Do("touch zone", "wait 2", "click nextlevel");
		Assert.False(Shown("success"));
		// 1.75 s after nextlevel the success popup is gone and the level is marked completed, but
		// Level 2 has not loaded yet; it arrives within the next 0.25 s.
		Do("wait 1.75");
		Assert.True(MadLevelProfile.IsCompleted("Level 1") && Said("Advertisement.Show") >= 0);
		Assert.Equal("L1", MadLevel.arguments);
		Do("wait 0.25");
		Assert.Equal(("L2", "1000"), (MadLevel.arguments, Text("score")));
	}

	[Fact]
	public void LevelSelectScreenIsTheGroupsOtherScreen() {
		Level(4);
		Do("click LoadLevelSelectScreen");
		Assert.Equal(("MadLevel", "Level Select"), (Application.loadedLevelName, MadLevel.currentLevelName));
	}

	[Fact]
	public void WalkingAnimalWalks() {
		Level(1);
		Assert.Equal("Walk", Find("walking animal").GetComponent<Animation>().clip);
	}
}

// The branches and error paths that the jobs rest on.
public class Rules : Session {
	/// <summary>
	/// Builds an extra level-select entry; groupId stays 0, the id of the first group read from
	/// levels.txt.
	/// </summary>
	static MadLevelConfiguration.Level Other(string name, int order) =>
		new() { name = name, type = MadLevel.Type.Other, order = order, scene = "MadLevel", extension = new string[0] };

	[Fact]
	public void LevelSelectScreenIsMainLevelElseTheFirstOtherByOrderElseAnError() {
		var levels = MadLevel.activeConfiguration.levels;
		var select = levels[0];
		var later = Other("Credits", 20);
		var main = Other("MainLevel", 30);
		try {
			// Inserted before the first level, so the saved entry moves to index 1 while the test
			// runs.
			levels.Insert(0, later);
			Level(2);
			Do("click LoadLevelSelectScreen");
			Assert.Equal("Level Select", MadLevel.currentLevelName);
			levels.Add(main);
			Do("level Level 2", "click LoadLevelSelectScreen");
			Assert.Equal("MainLevel", MadLevel.currentLevelName);
			// With no Other level left, the click stays in the level and logs the error that the
			// last check expects.
			levels.RemoveAll(l => l.type == MadLevel.Type.Other);
			Do("level Level 2", "click LoadLevelSelectScreen");
			Assert.Equal("level", Application.loadedLevelName);
			Assert.Contains("Cannot found level to get back to", Errors);
		} finally {
			// The level list is static for the whole run, so it is restored even if an assertion
			// fails.
			levels.RemoveAll(l => l.type == MadLevel.Type.Other);
			levels.Insert(0, select);
		}
	}

	[Fact]
	public void NextLevelContinuesTheExtensionElseGoesBackToLevelSelectAfterTheLast() {
		var last = MadLevel.activeConfiguration.FindLevelByName("Level 13");
		try {
			// With an extension, nextlevel after the last level loads the extension's scene;
			// without one it returns to level select.
			last.extension = new[] { "mainmenu" };
			Level(13);
			Do("touch zone", "wait 2", "click nextlevel", "wait 2");
			Assert.Equal("mainmenu", Application.loadedLevelName);
			last.extension = new string[0];
			Do("click play", "level Level 13", "touch zone", "wait 2", "click nextlevel", "wait 2");
			Assert.Equal(("MadLevel", "Level Select"), (Application.loadedLevelName, MadLevel.currentLevelName));
		} finally {
			last.extension = new string[0];
		}
	}

	[Fact]
	public void AndroidShowsUnityAdsWhenReadyElseAdMob() {
		Start(true, "click topapps");
		Assert.True(Said("Advertisement.Show") >= 0 && Said("AdMob.showInterstitial") < 0);
		// With the flag off, the ad stub reports not ready, so the next click takes the AdMob
		// branch.
		Advertisement.initialized = false;
		Do("click topapps");
		Assert.True(Said("AdMob.showInterstitial") >= 0);
	}

	[Fact]
	public void DesktopShowsNoAndroidAds() {
		Level(1);
		// Every ad-showing command runs on the desktop platform, so none of the Android ad calls
		// may appear.
		Do("touch zone", "wait 2", "click nextlevel", "click Restart", "click mainmenu", "click rateUrl", "click topapps", "click exit");
		Assert.True(Said("Advertisement.Show") < 0 && Said("AdMob.showInterstitial") < 0 && Said("LeadBoltWrapper.LoadInterstitial") < 0);
	}

	[Fact]
	public void TimeoutWithinTheSuccessPopupsWaitIsNoFailure() {
		Level(1);
		// Delivery at 77.5 s plus the 2 s popup wait ends at 79.5 s, past the time at which
		// TimeoutFailsTheLevel fails, yet success shows and time keeps running.
		Do("wait 77.5", "touch zone", "wait 2");
		Assert.True(Shown("success") && !Shown("failed"));
		Assert.Equal(1, Time.timeScale);
	}
}
