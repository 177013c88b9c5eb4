using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the host's part (the scene list, the frame loop at 60 frames a second of game
/// time, the input device) and stands in for the person at the device for one session.
/// </summary>
public static class Program {
	const float Frame = 1f / 60;
	static int frames;
	static string screen = "";

	static CarContrllerTwo Player => GameObject.FindGameObjectWithTag("Player")?.GetComponent<CarContrllerTwo>();
	static GameStatusManager.GameState State => GameStatusManager.Instance.gamestate;
	static GameUIManager GameUI => UIManager.Instance.GameUI.GetComponent<GameUIManager>();
	static GameOverUIManager GameOverUI => UIManager.Instance.GameOverUI.GetComponent<GameOverUIManager>();

	public static void Main(string[] args) {
		PlayerPrefs.path = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "game.prefs");
		Scenes.Register();
		SceneManager.LoadSceneAsync(0);
		Run(1.5f);
		if(MenuUIManager.Instance.IntroduceHowToPlayPanel.activeSelf) {
			Run(1);
			Tap("how-to-play close", MenuUIManager.Instance.OnIntroduceCloseButtonClick);
		}
		Run(1);
		Tap("menu Start", MenuUIManager.Instance.OnStartButtonClick);
		Run(1);
		Tap("game Start", GameUI.OnStartButtonClick);
		Drive();
		Tap("coin revive", GameOverUI.OnRevivalCoinsRevivalButtonClick);
		Run(1.5f);
		if(GameOverUI.gameObject.activeSelf) {
			Tap("ad revive", GameOverUI.OnADRevivalButtonClick);
			Run(1);
		}
		Tap("game Start", GameUI.OnStartButtonClick);
		Drive();
		if(GameOverUI.revivalPrompt.activeSelf) {
			Tap("close", GameOverUI.OnCloseButtonClick);
			Run(2);
		}
		Tap("menu", GameOverUI.OnReturnMenuButtonClick);
		Run(1);
		Tap("gift", MenuUIManager.Instance.OnGiftButtonClick);
		Run(1);
		Tap("watch", MenuUIManager.Instance.OnADAddRevivalCoinButtonClick);
		Run(2);
		Console.WriteLine("session over: best score " + DataManager.Instance.ReturnHistoryRecord() + ", revival coins " + DataManager.Instance.ReturnRevivalCoins());
	}

	static void Tap(string button, Action click) {
		Console.WriteLine("tap: " + button);
		click();
	}

	/// <summary>Drives until the run stops, with a short drag, left and right in turn, every 3 s.</summary>
	static void Drive() {
		float dragX = 400;
		int side = 1;
		for(int i = 0; State == GameStatusManager.GameState.GAME && i < 60 * 300; i++) {
			int phase = i % 180;
			if(phase == 0) side = -side;
			if(phase < 15) dragX += 4 * side;
			Input.SetMouse(phase < 15, new Vector3(dragX, 300, 0));
			Step();
		}
		Input.SetMouse(false, new Vector3(dragX, 300, 0));
	}

	static void Run(float seconds) {
		for(int i = 0; i < Math.Round(seconds / Frame); i++) Step();
	}

	static void Step() {
		Engine.Step(Frame);
		frames++;
		string now = Screen();
		if(now != screen) Console.WriteLine("screen: " + (screen = now));
		if(frames % 60 == 0 && GameStatusManager.Instance != null) {
			CarContrllerTwo p = Player;
			Console.WriteLine($"{frames / 60,4}s {State,-8} score {Mathf.Round(p.score),5} speed {p.speed,2} waypoint {p.arrivedCheckPointIndex,2}"
				+ $" traffic {GameStatusManager.Instance.aiManager.transform.childCount} obstacles {Scenes.obstacleManager.transform.childCount}"
				+ $" combo {GameUI.trigger.ReturnCombo()} revives {p.revivalNumber}");
		}
	}

	static string Screen() {
		if(UIManager.Instance == null) return "splash";
		if(UIManager.Instance.MenuUI.activeSelf) {
			MenuUIManager m = MenuUIManager.Instance;
			return m.ADPanel.activeSelf ? "menu, AD panel" : m.IntroduceHowToPlayPanel.activeSelf ? "menu, how to play" : "menu";
		}
		if(UIManager.Instance.GameUI.activeSelf) return GameUI.InGame.activeSelf ? "game" : "game, intro prompt";
		GameOverUIManager o = GameOverUI;
		return o.UnlessRevivalCoinsToast.activeSelf ? "game over, no-coins toast" : o.revivalPrompt.activeSelf ? "game over, revive prompt" : "game over, final screen";
	}
}
