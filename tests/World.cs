using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the example's scenes through the same SceneManager and frame loop, as a fresh start.</summary>
static class World {
	public const float Frame = 1f / 60;
	static readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests");

	static World() {
		if(Directory.Exists(folder)) Directory.Delete(folder, true);
		Directory.CreateDirectory(folder);
	}

	/// <summary>A new, empty PlayerPrefs file in this run's folder.</summary>
	public static string NewPrefs() => Path.Combine(folder, Guid.NewGuid() + ".prefs");

	/// <summary>A fresh start of the program on the given PlayerPrefs file (a new one by default).</summary>
	public static void Load(int scene = 1, string prefs = null) {
		Fresh(prefs ?? NewPrefs());
		Scenes.Register();
		SceneManager.LoadSceneAsync(scene);
		Run(2 * Frame);
	}

	public static void Fresh(string prefs) {
		Engine.Reset();
		PlayerPrefs.path = prefs;
		typeof(DataManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		UnityEngine.Random.InitState(3);
	}

	public static void Run(float seconds) {
		for(int i = 0; i < Math.Round(seconds / Frame); i++) Engine.Step(Frame);
	}

	/// <summary>Runs frames until the condition holds, failing after the given game time.</summary>
	public static void RunUntil(Func<bool> done, float seconds = 30) {
		for(int i = 0; !done(); i++) {
			Assert.True(i < seconds / Frame, "timed out");
			Engine.Step(Frame);
		}
	}

	public static CarContrllerTwo Player => GameObject.FindGameObjectWithTag("Player").GetComponent<CarContrllerTwo>();
	public static AIWaypointsContainer Track => GameObject.FindGameObjectWithTag("CheckPointManager").GetComponent<AIWaypointsContainer>();
	public static GameStatusManager.GameState State => GameStatusManager.Instance.gamestate;
	public static MenuUIManager Menu => MenuUIManager.Instance;
	public static GameUIManager GameUI => UIManager.Instance.GameUI.GetComponent<GameUIManager>();
	public static GameOverUIManager GameOverUI => UIManager.Instance.GameOverUI.GetComponent<GameOverUIManager>();
	public static AudioSource Music => UIManager.Instance.GetComponent<AudioSource>();
	public static Transform Traffic => GameStatusManager.Instance.aiManager.transform;

	public static IEnumerable<GameObject> Named(string name) => Engine.objects.Where(g => g.name == name);

	/// <summary>Menu Start, then the game's start button: a run in GAME, by default without spawns.</summary>
	public static void StartRun(bool obstacles = false, bool traffic = false) {
		if(!obstacles) Scenes.obstacleManager.maxNumber = 0;
		if(!traffic) GameStatusManager.Instance.aiManager.MaxNumber = 0;
		Menu.OnStartButtonClick();
		Run(Frame);
		GameUI.OnStartButtonClick();
	}

	/// <summary>Puts an obstacle on the waypoint of that index, counted round the loop.</summary>
	public static GameObject Obstacle(int index, int kind = 0) {
		index %= Track.waypoints.Count;
		CheckPointContrller point = Track.waypoints[index];
		point.canInitObstacle = true;
		Assert.True(point.InitObstacle(Scenes.obstacleManager.obstacleList[kind], Scenes.obstacleManager.transform, index));
		return Scenes.obstacleManager.transform.GetChild(Scenes.obstacleManager.transform.childCount - 1).gameObject;
	}

	/// <summary>Runs into an obstacle once invincibility is over: the run stops.</summary>
	public static void Crash() {
		RunUntil(() => !Player.isInvincible, 30);
		Obstacle(Player.arrivedCheckPointIndex + 3);
		RunUntil(() => State != GameStatusManager.GameState.GAME, 5);
	}

	/// <summary>Stops an AI car two waypoints ahead, in the player's lane, and drives into it.</summary>
	public static void Ram() {
		TriggerContrller trigger = GameUI.trigger;
		int combo = trigger.ReturnCombo();
		int index = (Player.arrivedCheckPointIndex + 2) % Track.waypoints.Count;
		Track.waypoints[index].InitAI(GameStatusManager.Instance.aiManager.AI, Traffic, "rammed", index, 0);
		RunUntil(() => trigger.ReturnCombo() != combo, 2);
	}

	/// <summary>What the program prints while the action runs.</summary>
	public static string Printed(Action action) {
		TextWriter old = Console.Out;
		var text = new StringWriter();
		Console.SetOut(text);
		try { action(); } finally { Console.SetOut(old); }
		return text.ToString();
	}
}
