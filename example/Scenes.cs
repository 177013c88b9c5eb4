using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The build's two scenes, laid out in code as the scene files would lay them out. The art is
/// blank: each material, texture and sprite is an empty named object.
/// </summary>
public static class Scenes {
	// Handles the host needs to read the game and press its buttons.
	public static ObstacleManager obstacleManager;
	public static GameObject giftButton;
	public static Transform returnPoint;
	public static HideSlaphForAndroid splash;

	public static void Register() => SceneManager.SetBuildScenes(("Splash", Splash), ("Game", Game));

	public static void Splash() => splash = Obj("Splash").AddComponent<HideSlaphForAndroid>();

	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged", bool ui = false) {
		var g = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		g.tag = tag;
		g.transform.SetParent(parent);
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static BoxCollider Box(GameObject g, Vector3 center, Vector3 size, bool trigger = false) {
		var box = g.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	// A static box from its corners, for the road, the walls and the return point.
	static GameObject Block(string name, string tag, float x0, float x1, float y0, float y1, float z0, float z1) {
		GameObject g = Obj(name, null, (x0 + x1) / 2, (y0 + y1) / 2, (z0 + z1) / 2, tag);
		Box(g, Vector3.zero, new Vector3(x1 - x0, y1 - y0, z1 - z0));
		return g;
	}

	static T Art<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

	static Material[] Materials(string name) => new[] { Art<Material>(name + " 0"), Art<Material>(name + " 1") };

	static GameObject Panel(string name, Transform parent, bool active = true) {
		GameObject g = Obj(name, parent, ui: true);
		g.SetActive(active);
		return g;
	}

	static Text Label(string name, Transform parent) => Obj(name, parent, ui: true).AddComponent<Text>();

	// A car as both car prefabs and the player share it: body, corners, wheels, rigidbody.
	static CarContrllerTwo Car(string name, string tag, Transform parent, CarContrllerTwo.CarType type) {
		GameObject g = Obj(name, parent, tag: tag);
		var car = g.AddComponent<CarContrllerTwo>();
		car.carType = type;
		g.AddComponent<Rigidbody>();
		Box(g, new Vector3(0, 0.5f, 0), new Vector3(2, 1, 4));
		car.CarBody = Obj("Car", g.transform).AddComponent<MeshRenderer>();
		car.CarBodyMaterialList = Materials(name + " body");
		car.CarBody.material = car.CarBodyMaterialList[0];
		Obj("LeftForward", g.transform, -1, 0.5f, 2);
		Obj("LeftBack", g.transform, -1, 0.5f, -2);
		Obj("RightForward", g.transform, 1, 0.5f, 2);
		Obj("RightBack", g.transform, 1, 0.5f, -2);
		car.LFWheelCoillider = Obj("WheelLF", g.transform, -1, 0.3f, 1.4f).AddComponent<WheelCollider>();
		car.RFWheelCoillider = Obj("WheelRF", g.transform, 1, 0.3f, 1.4f).AddComponent<WheelCollider>();
		car.LBWheelCoillider = Obj("WheelLB", g.transform, -1, 0.3f, -1.4f).AddComponent<WheelCollider>();
		car.RBWheelCoillider = Obj("WheelRB", g.transform, 1, 0.3f, -1.4f).AddComponent<WheelCollider>();
		return car;
	}

	static GameObject Obstacle(string name, Transform parent, float width) {
		GameObject g = Obj(name, parent, tag: "Obstacle");
		g.AddComponent<ObstacleContrller>().useMaterial = Materials(name);
		g.AddComponent<ObstacleRootDataContrller>();
		Box(g, new Vector3(0, 1, 0), new Vector3(width, 2, 1.5f), true);
		g.AddComponent<MeshRenderer>();
		return g;
	}

	static string Heading(Vector3 d) => Math.Abs(d.x) > Math.Abs(d.z) ? (d.x > 0 ? "CheckWayX" : "CheckWayOppositeX") : (d.z > 0 ? "CheckWayZ" : "CheckWayOppositeZ");

	/// <summary>
	/// A rectangular loop, driven north, east, south and west round an inner block: a waypoint
	/// every 3 units on a 10 wide road, walls on both sides, a return point far below.
	/// </summary>
	public static void Game() {
		var points = new List<Vector3>();
		for(int i = 0; i < 30; i++) points.Add(new Vector3(0, 0, 3 * i));
		for(int i = 0; i < 20; i++) points.Add(new Vector3(3 * i, 0, 90));
		for(int i = 0; i < 30; i++) points.Add(new Vector3(60, 0, 90 - 3 * i));
		for(int i = 0; i < 20; i++) points.Add(new Vector3(60 - 3 * i, 0, 0));

		GameObject manager = Obj("CheckPointManager", tag: "CheckPointManager");
		manager.AddComponent<CheckPointManager>();
		var container = manager.AddComponent<AIWaypointsContainer>();
		int n = points.Count;
		var tags = new string[n];
		for(int i = 0; i < n; i++) tags[i] = Heading(points[(i + 1) % n] - points[i]);
		for(int i = 0; i < n; i++) {
			GameObject w = Obj("Waypoint " + i, manager.transform, points[i].x, 0, points[i].z, tags[i]);
			w.transform.LookAt(points[(i + 1) % n]);
			var point = w.AddComponent<CheckPointContrller>();
			// Straight ones: the same heading before, at and after the waypoint.
			point.canInitPlayer = tags[(i + n - 1) % n] == tags[i] && tags[(i + 1) % n] == tags[i];
			point.canInitObstacle = point.canInitPlayer && i >= 40;
			container.waypoints.Add(point);
		}
		Block("Road West", "Road", -5, 5, -1, 0, -5, 95);
		Block("Road North", "Road", -5, 65, -1, 0, 85, 95);
		Block("Road East", "Road", 55, 65, -1, 0, -5, 95);
		Block("Road South", "Road", -5, 65, -1, 0, -5, 5);
		Block("Wall West", "Wall", -6, -5, -1, 3, -6, 96);
		Block("Wall North", "Wall", -6, 66, -1, 3, 95, 96);
		Block("Wall East", "Wall", 65, 66, -1, 3, -6, 96);
		Block("Wall South", "Wall", -6, 66, -1, 3, -6, -5);
		Block("Inner Block", "Wall", 5, 55, -1, 3, 5, 85);
		returnPoint = Block("Return Point", "Untagged", -30, 90, -11, -10, -30, 120).transform;
		returnPoint.gameObject.AddComponent<ReturnPointManager>();

		// Prefabs live under an inactive holder, so only their clones run.
		GameObject prefabs = Obj("Prefabs");
		prefabs.SetActive(false);
		GameObject hit = Obj("HitEffect", prefabs.transform);
		var burst = hit.AddComponent<ParticleSystem>();
		burst.playOnAwake = true;
		burst.loop = false;
		hit.AddComponent<HitParticleContrller>();
		CarContrllerTwo ai = Car("AICar", "AI", prefabs.transform, CarContrllerTwo.CarType.AI);
		ai.hitParticle = hit;
		Obj("Left", ai.transform, -1, 0.5f, 0);
		Obj("Right", ai.transform, 1, 0.5f, 0);
		Obj("Forward", ai.transform, 0, 0.5f, 2.6f);
		Obj("Back", ai.transform, 0, 0.5f, -2.6f);
		GameObject[] obstacles = { Obstacle("Barrier", prefabs.transform, 3), Obstacle("Cones", prefabs.transform, 4), Obstacle("Roadblock", prefabs.transform, 6) };

		CarContrllerTwo player = Car("Player", "Player", null, CarContrllerTwo.CarType.PLAYER);
		player.moveXPower = 1;
		player.gameObject.AddComponent<AudioSource>();
		player.LFParticle = Obj("DustL", player.transform, -1, 0.2f, -2).AddComponent<ParticleSystem>();
		player.RFParticle = Obj("DustR", player.transform, 1, 0.2f, -2).AddComponent<ParticleSystem>();
		foreach(var (side, x) in new[] { ("Left", -1.1f), ("Right", 1.1f) }) {
			GameObject g = Obj(side, player.transform, x, 0.5f, 0);
			// Both look outward along their own right, where LRTriggerContrller casts its ray.
			if(x < 0) g.transform.localEulerAngles = new Vector3(0, 180, 0);
			Box(g, Vector3.zero, new Vector3(0.2f, 0.8f, 3), true);
			g.AddComponent<LRTriggerContrller>().particle = g.AddComponent<ParticleSystem>();
		}
		GameObject front = Obj("FrontTrigger", player.transform, 0, 0.5f, 2.5f);
		Box(front, Vector3.zero, new Vector3(2, 1, 1), true);
		var trigger = front.AddComponent<TriggerContrller>();
		GameObject around = Obj("OutTrigger", player.transform, 0, 1, 0);
		Box(around, Vector3.zero, new Vector3(6, 1.5f, 12), true);
		around.AddComponent<OutTriggerContrller>().trigger = trigger;

		var light = Obj("Directional Light", y: 20).AddComponent<Light>();
		var status = Obj("GameStatusManager").AddComponent<GameStatusManager>();
		var ui = Obj("UIManager").AddComponent<UIManager>();
		ui.gameObject.AddComponent<AudioSource>();
		ui.light = light;
		ui.BackGroundImage = Art<Material>("Background");
		ui.BGList = new Texture[] { Art<Texture>("Day"), Art<Texture>("Night") };
		var aiManager = Obj("AIManager").AddComponent<AIManager>();
		aiManager.AI = ai.gameObject;
		aiManager.MaxNumber = 4;
		status.aiManager = aiManager;
		obstacleManager = Obj("ObstacleManager").AddComponent<ObstacleManager>();
		obstacleManager.aiManager = aiManager;
		obstacleManager.obstacleList = obstacles;
		obstacleManager.maxNumber = 5;
		Obj("SDK_Manager").AddComponent<SDK_Manager>();

		GameObject mainCamera = Obj("Main Camera", y: 17, z: -15, tag: "MainCamera");
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<CameraContrller>();
		Obj("Skybox Camera").AddComponent<Camera>().gameObject.AddComponent<SkyboxCameraScript>();

		GameObject canvas = Obj("Canvas", ui: true);
		ui.MenuUI = Panel("MenuUI", canvas.transform);
		var menu = ui.MenuUI.AddComponent<MenuUIManager>();
		menu.MenuBG = Panel("MenuBG", ui.MenuUI.transform);
		menu.IntroduceHowToPlayPanel = Panel("IntroduceHowToPlayPanel", ui.MenuUI.transform, false);
		menu.revivalPanel = Panel("RevivalPanel", ui.MenuUI.transform, false);
		menu.ADPanel = Panel("ADPanel", ui.MenuUI.transform, false);
		menu.RevivalCoinsNumberText = Label("RevivalCoinsNumberText", ui.MenuUI.transform);
		menu.audioButton = Obj("AudioButton", ui.MenuUI.transform, ui: true).AddComponent<Image>();
		menu.openAudio = Art<Sprite>("Audio On");
		menu.closeAudio = Art<Sprite>("Audio Off");
		giftButton = Obj("GiftButton", ui.MenuUI.transform, 300, -200, ui: true);
		giftButton.AddComponent<GiftContrller>();
		var time = Obj("TimeManager").AddComponent<TimeManager>();
		time.ADButton = giftButton;
		time.waitTime = 30;

		ui.GameUI = Panel("GameUI", canvas.transform, false);
		var game = ui.GameUI.AddComponent<GameUIManager>();
		game.trigger = trigger;
		game.propmtSlider = Obj("PropmtSlider", ui.GameUI.transform, ui: true);
		game.propmtSlider.AddComponent<Slider>();
		game.propmtSlider.AddComponent<PropmtSlider>();
		game.startButton = Panel("StartButton", ui.GameUI.transform);
		game.IntroducePrompt = Panel("IntroducePrompt", ui.GameUI.transform);
		game.InGame = Panel("InGame", ui.GameUI.transform, false);
		game.ScoreText = Label("ScoreText", game.InGame.transform);
		game.ComboPanel = Panel("ComboPanel", game.InGame.transform, false);
		game.ComboText = Label("ComboText", game.ComboPanel.transform);
		game.AddScoreText = Label("AddScoreText", game.ComboPanel.transform);
		game.ComboTileImage = Obj("ComboTile", game.InGame.transform, ui: true).AddComponent<Image>();
		game.ComboTileImage.gameObject.SetActive(false);
		game.comboTileGreatImage = Art<Sprite>("Great");
		game.comboExcelentImage = Art<Sprite>("Excellent");

		ui.GameOverUI = Panel("GameOverUI", canvas.transform, false);
		var over = ui.GameOverUI.AddComponent<GameOverUIManager>();
		over.player = player;
		over.revivalPrompt = Panel("RevivalPrompt", ui.GameOverUI.transform, false);
		over.gameOverPrompt = Panel("GameOverPrompt", ui.GameOverUI.transform, false);
		over.UnlessRevivalCoinsToast = Panel("UnlessRevivalCoinsToast", ui.GameOverUI.transform, false);
		over.ScoreText = Label("ScoreText", ui.GameOverUI.transform);
		over.HistoryRecordText = Label("HistoryRecordText", over.gameOverPrompt.transform);
	}
}
