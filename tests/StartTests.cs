/*
 * Checks the splash scene's hand-off, what the menu's Start button resets and shows, and driving
 * once the game state is GAME. Each test reloads the program through `World`, and the
 * menu-then-game button order sets up a run. Camera placement is checked against a point 17 up and
 * 15 behind the player.
 */
using UnityEngine;
using System.Linq;
using Xunit;
using State = GameStatusManager.GameState;

/// <summary>The splash, starting a run, driving.</summary>
public class StartTests {
	[Fact]
	public void SplashLoadsTheNextSceneStaysAcrossItAndGoesHalfASecondLater() {
		// Loading scene 0 has already moved to scene 1, while the splash object survives until
		// between 0.45 and 0.55 s.
		World.Load(0);
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(GameStatusManager.Instance);
		Assert.True(Scenes.splash != null);
		World.Run(0.45f);
		Assert.True(Scenes.splash != null);
		World.Run(0.1f);
		Assert.True(Scenes.splash == null);
	}

	[Fact]
	public void MenuStartPlacesThePlayerOpensTheGameUIAndTheStartButtonSetsGame() {
		World.Load();
		World.StartRun(traffic: true);
		World.Run(1);
		Assert.NotEqual(0, World.Traffic.childCount);
		// Escape leaves the running game, so the menu's Start must clear the 1 s of traffic and
		// print a banner request.
		Input.PressKey(KeyCode.Escape);
		World.Run(World.Frame);
		string said = World.Printed(() => World.Menu.OnStartButtonClick());
		World.Run(World.Frame);
		Assert.Contains("ShowBanner", said);
		Assert.Equal(0, World.Traffic.childCount);
		CarContrllerTwo p = World.Player;
		Assert.Equal(1, p.arrivedCheckPointIndex);
		// The player sits 0.25 above waypoint 1, with the score at 0 and 3 revivals.
		Assert.Equal(0, Vector3.Distance(World.Track.waypoints[1].transform.position + Vector3.up * 0.25f, p.transform.position), 3);
		Assert.Equal(0, p.score);
		Assert.Equal(3, p.revivalNumber);
		Vector3 behind = p.transform.position + Vector3.up * 17 - p.transform.forward * 15;
		Assert.Equal(0, Vector3.Distance(behind, Camera.main.transform.position), 3);
		UIManager ui = UIManager.Instance;
		Assert.Same(ui.BGList[ui.UseBG], ui.BackGroundImage.mainTexture);
		// Background 0 keeps the light at 1; any other background halves it.
		Assert.Equal(ui.UseBG == 0 ? 1f : 0.5f, ui.light.intensity);
		Assert.Equal(State.PAUSE, World.State);
		GameUIManager game = World.GameUI;
		Assert.True(game.IntroducePrompt.activeSelf && game.startButton.activeSelf && game.propmtSlider.activeSelf);
		World.Run(0.5f);
		// Half a second in, the prompt slider has moved partway, between 0.2 and 0.6.
		Assert.InRange(game.propmtSlider.GetComponent<UnityEngine.UI.Slider>().value, 0.2f, 0.6f);
		game.OnStartButtonClick();
		Assert.Equal(State.GAME, World.State);
		Assert.True(game.InGame.activeSelf);
	}

	[Fact]
	public void InGameThePlayerRunsTheLoopTurningAtTheCornerAndStandsStillOutside() {
		World.Load();
		World.StartRun();
		CarContrllerTwo p = World.Player;
		World.Run(World.Frame);
		Assert.Equal(1, p.arrivedCheckPointIndex);
		World.Run(1);
		Assert.Equal(8, p.speed);
		// At speed 8 for one second, the score reaches 8.
		Assert.Equal(8, p.score, 0);
		World.RunUntil(() => p.arrivedCheckPointIndex == 31);
		Assert.True(p.transform.forward.x > 0.99f);
		// Reaching the corner at waypoint 31 faces +x with the speed at 9, which the score table
		// reaches at 100.
		Assert.Equal(9, p.speed);
		World.Run(1);
		Camera main = Camera.main;
		Assert.True(Vector3.Distance(main.transform.position, p.transform.position + Vector3.up * 17 - p.transform.forward * 15) < 5);
		Camera sky = World.Named("Skybox Camera").First().GetComponent<Camera>();
		main.fieldOfView = 50;
		World.Run(World.Frame);
		// The skybox camera follows the main camera's direction and field of view.
		Assert.Equal(0, Vector3.Angle(main.transform.forward, sky.transform.forward), 2);
		Assert.Equal(50, sky.fieldOfView);
		Input.PressKey(KeyCode.Escape);
		// Escape stops the car: the position stays fixed, brake torque is 10000, and the wheel
		// particles and velocity are zeroed.
		World.Run(2 * World.Frame);
		Vector3 stopped = p.transform.position;
		World.Run(1);
		Assert.Equal(stopped, p.transform.position);
		Assert.Equal(10000, p.LFWheelCoillider.brakeTorque);
		Assert.True(p.LFParticle.isStopped && p.RFParticle.isStopped);
		Assert.Equal(Vector3.zero, p.GetComponent<Rigidbody>().velocity);
	}
}
