/*
 * Plays runs through World to check how they end or are saved from ending. The cases are obstacle
 * crashes, ramming AI cars for combo score and invincibility, the side walls, falling onto the
 * return point, and the game-over screen's revive and exit buttons. Time moves through World.Run
 * and World.RunUntil in seconds, with World.Frame as one step. The names of ad and vibration calls
 * are looked for in World.Printed's text.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using State = GameStatusManager.GameState;

/// <summary>Crashes, ramming, invincibility, side walls, falling off, game over.</summary>
public class EndTests {
	[Fact]
	public void AnObstacleEndsTheRunAndRemovesAboutFortyInAHundredAICars() {
		World.Load();
		World.StartRun();
		string said = World.Printed(World.Crash);
		Assert.Contains("vibrates", said);
		Assert.Equal(State.PAUSE, World.State);
		Assert.True(UIManager.Instance.GameOverUI.activeSelf && !UIManager.Instance.GameUI.activeSelf);
		Assert.False(World.Music.isPlaying);
		// Reviving and restarting first puts the run back in play; the obstacle then goes on
		// waypoint 40, where every test car is placed with a last argument of 0.
		World.GameOverUI.OnADRevivalButtonClick();
		World.GameUI.OnStartButtonClick();
		World.Obstacle(40);
		var cars = Enumerable.Range(0, 100).Select(i => {
			World.Track.waypoints[40].InitAI(GameStatusManager.Instance.aiManager.AI, World.Traffic, "car", 40, 0);
			return World.Traffic.GetChild(World.Traffic.childCount - 1).GetComponent<CarContrllerTwo>();
		}).ToList();
		World.Run(3 * World.Frame);
		// A destroyed car compares equal to null through Object's ==, yet its fields stay
		// readable. The range 25 to 55 leaves room for chance around forty in a hundred.
		var removed = cars.Where(c => c == null).ToList();
		Assert.InRange(removed.Count, 25, 55);
		Assert.All(removed, c => Assert.True(c.isHitObstacle));
		Assert.Empty(World.Named("HitEffect(Clone)"));
	}

	[Fact]
	public void RammingBuildsTheComboScoreAndTilesAndLeavesAHitEffectThatGoes() {
		World.Load();
		World.StartRun();
		CarContrllerTwo p = World.Player;
		GameUIManager ui = World.GameUI;
		float score = p.score;
		World.Ram();
		Assert.InRange(p.score - score, 100, 102);
		World.Run(World.Frame);
		Assert.True(ui.ComboPanel.activeSelf);
		Assert.Equal("x1", ui.ComboText.text);
		Assert.Equal("+ 100", ui.AddScoreText.text);
		Assert.Single(World.Named("HitEffect(Clone)"));
		World.Run(1.1f);
		Assert.Empty(World.Named("HitEffect(Clone)"));
		World.Ram();
		World.Run(World.Frame);
		// The second ram within the combo scores 200 and shows the great tile, which hides again
		// within 1.1 seconds.
		Assert.Equal("+ 200", ui.AddScoreText.text);
		Assert.True(ui.ComboTileImage.IsActive());
		Assert.Same(ui.comboTileGreatImage, ui.ComboTileImage.sprite);
		World.Run(1.1f);
		Assert.False(ui.ComboTileImage.IsActive());
		World.Ram();
		World.Ram();
		// The 1.1-second pause before the fifth ram is well inside the five-second lapse, so the
		// count reaches x5 with the excellent tile and invincibility.
		World.Run(1.1f);
		World.Ram();
		World.Run(World.Frame);
		Assert.Equal("x5", ui.ComboText.text);
		Assert.True(ui.ComboTileImage.IsActive());
		Assert.Same(ui.comboExcelentImage, ui.ComboTileImage.sprite);
		Assert.True(p.isInvincible);
		int index = (p.arrivedCheckPointIndex + 4) % World.Track.waypoints.Count;
		World.Track.waypoints[index].InitAI(GameStatusManager.Instance.aiManager.AI, World.Traffic, "passed", index, 0);
		World.Run(World.Frame);
		World.Traffic.GetChild(0).position += p.transform.right * 3.5f;
		// That car sits four waypoints ahead, wrapped by the track length, and is shifted 3.5
		// along the player's right. It must leave the traffic within 3 seconds, after which the
		// combo reads 0 and its panel is hidden.
		World.RunUntil(() => World.Traffic.childCount == 0, 3);
		Assert.Equal(0, ui.trigger.ReturnCombo());
		Assert.False(ui.ComboPanel.activeSelf);
	}

	[Fact]
	public void TheComboLapsesFiveSecondsAfterTheLastRam() {
		World.Load();
		World.StartRun();
		World.Ram();
		// 4.9 and then 5.1 seconds after the ram bracket the five-second lapse.
		World.Run(4.9f);
		Assert.Equal(1, World.GameUI.trigger.ReturnCombo());
		World.Run(0.2f);
		Assert.Equal(0, World.GameUI.trigger.ReturnCombo());
	}

	[Fact]
	public void TheFifthAndTheTenthRamMakeThePlayerInvincible() {
		World.Load();
		World.StartRun();
		CarContrllerTwo p = World.Player;
		for(int i = 1; i <= 4; i++) World.Ram();
		Assert.False(p.isInvincible);
		World.Ram();
		Assert.True(p.isInvincible);
		// Rams 1.2 seconds apart stay inside the five-second lapse, so the count climbs to 10. 7.5
		// seconds after the tenth still falls inside the invincible span, which the next test
		// shows ending between 5.85 and 8.15 seconds.
		for(int i = 6; i <= 10; i++) {
			World.Run(1.2f);
			World.Ram();
		}
		Assert.Equal(10, World.GameUI.trigger.ReturnCombo());
		World.Run(7.5f);
		Assert.True(p.isInvincible);
	}

	[Fact]
	public void InvincibilityShowsFiveSecondsBlinksEveryThreeTenthsAndLetsObstaclesPass() {
		World.Load();
		World.StartRun();
		CarContrllerTwo p = World.Player;
		AudioSource horn = p.GetComponent<AudioSource>();
		for(int i = 1; i <= 5; i++) World.Ram();
		Material normal = p.CarBodyMaterialList[0], shining = p.CarBodyMaterialList[1];
		// An obstacle ends a run, so the state still being GAME at 4.8 seconds shows that
		// invincibility let this one pass.
		World.Obstacle(p.arrivedCheckPointIndex + 3);
		World.Run(4.8f);
		Assert.Equal(State.GAME, World.State);
		Assert.Same(shining, p.CarBody.material);
		Assert.True(horn.isPlaying);
		// Counting from the fifth ram, the body is shining at 4.8, plain at 5.25, shining at 5.55
		// and plain at 5.85, each reading falling between flips 0.3 seconds apart; by 8.15 all
		// three have stopped.
		World.Run(0.45f);
		Assert.Same(normal, p.CarBody.material);
		World.Run(0.3f);
		Assert.Same(shining, p.CarBody.material);
		World.Run(0.3f);
		Assert.Same(normal, p.CarBody.material);
		World.Run(2.3f);
		Assert.False(p.isInvincible);
		Assert.False(horn.isPlaying);
		Assert.Same(normal, p.CarBody.material);
	}

	[Fact]
	public void ASideTriggerSparksAndSlowsUntilItsRayFindsTheWallAway() {
		World.Load();
		World.StartRun();
		CarContrllerTwo p = World.Player;
		ParticleSystem sparks = p.transform.Find("Right").GetComponent<ParticleSystem>();
		World.Run(0.5f);
		// Setting the position by hand also drops any MovePosition still waiting for the physics
		// step, so the car is not pulled back.
		p.transform.position = p.transform.position + new Vector3(3.85f, 0, 0);
		World.Run(World.Frame);
		Assert.True(sparks.isPlaying);
		Assert.Equal(6, p.speed);
		World.Run(0.5f);
		Assert.True(sparks.isPlaying);
		Assert.Equal(6, p.speed);
		p.transform.position = p.transform.position - new Vector3(3.85f, 0, 0);
		World.Run(World.Frame);
		Assert.False(sparks.isPlaying || p.slowDown);
		World.Run(World.Frame);
		Assert.Equal(8, p.speed);
	}

	[Fact]
	public void FallingOntoTheReturnPointRevivesAtTheLastWaypointAndRemovesAICars() {
		World.Load();
		World.StartRun(traffic: true);
		CarContrllerTwo p = World.Player;
		World.Run(1);
		int reached = p.arrivedCheckPointIndex;
		CarContrllerTwo car = World.Traffic.GetChild(0).GetComponent<CarContrllerTwo>();
		car.transform.position = Scenes.returnPoint.position;
		p.transform.position = Scenes.returnPoint.position;
		World.Run(2 * World.Frame);
		Assert.True(car == null);
		Assert.Equal(State.PAUSE, World.State);
		// A run starts with 3 revives, as the game-over test sees after a reset, so 2 means the
		// fall used one.
		Assert.Equal(2, p.revivalNumber);
		Assert.True(p.isInvincible);
		Assert.Equal(0, Vector3.Distance(World.Track.waypoints[reached].transform.position + Vector3.up * 0.25f, p.transform.position), 3);
		// Paused at 1.9 seconds and playing by 2.1, so the run resumes about two seconds after the
		// revive.
		World.Run(1.9f);
		Assert.Equal(State.PAUSE, World.State);
		World.Run(0.2f);
		Assert.Equal(State.GAME, World.State);
	}

	[Fact]
	public void GameOverOffersRevivesByAdOrCoinThenTheFinalScreenAgainAndMenu() {
		World.Load();
		UIManager ui = UIManager.Instance;
		GameOverUIManager over = World.GameOverUI;
		CarContrllerTwo p = World.Player;
		World.StartRun(traffic: true);
		World.Crash();
		Assert.True(over.revivalPrompt.activeSelf && !over.gameOverPrompt.activeSelf);
		int background = ui.UseBG;
		Assert.Contains("ShowNative", World.Printed(over.OnADRevivalButtonClick));
		Assert.Equal(2, p.revivalNumber);
		Assert.True(p.isInvincible && World.Music.isPlaying);
		Assert.Equal(background, ui.UseBG);
		Assert.True(ui.GameUI.activeSelf && World.GameUI.IntroducePrompt.activeSelf && !ui.GameOverUI.activeSelf);
		World.GameUI.OnStartButtonClick();
		World.Crash();
		// With no coins, a coin revive only shows the toast, which is gone within 1.1 seconds.
		// Once a coin is added, the revive spends it and uses up one revive.
		over.OnRevivalCoinsRevivalButtonClick();
		Assert.True(over.UnlessRevivalCoinsToast.activeSelf);
		Assert.Equal(2, p.revivalNumber);
		World.Run(1.1f);
		Assert.False(over.UnlessRevivalCoinsToast.activeSelf);
		DataManager.Instance.AddRevivalCoins(1);
		over.OnRevivalCoinsRevivalButtonClick();
		Assert.Equal(0, DataManager.Instance.ReturnRevivalCoins());
		Assert.Equal(1, p.revivalNumber);
		World.GameUI.OnStartButtonClick();
		World.Run(1);
		World.Crash();
		string said = World.Printed(() => { over.OnCloseButtonClick(); World.Run(World.Frame); });
		Assert.Contains("ShowInsert", said);
		Assert.Equal(State.GAMEOVER, World.State);
		Assert.Equal(0, World.Traffic.childCount);
		Assert.True(over.gameOverPrompt.activeSelf && !over.revivalPrompt.activeSelf);
		float score = p.score;
		over.OnAgainButtonClick();
		// Playing again saves the rounded score as the best, zeroes the score and restores all 3
		// revives.
		Assert.Equal(Mathf.Round(score), DataManager.Instance.ReturnHistoryRecord());
		Assert.Equal(0, p.score);
		Assert.Equal(3, p.revivalNumber);
		Assert.True(ui.GameUI.activeSelf && World.GameUI.IntroducePrompt.activeSelf);
		World.GameUI.OnStartButtonClick();
		World.Run(0.5f);
		World.Crash();
		Assert.Contains("CloseBanner", World.Printed(over.OnReturnMenuButtonClick));
		Assert.Equal(State.MENU, World.State);
		Assert.True(ui.MenuUI.activeSelf);
	}

	[Fact]
	public void AfterThreeRevivesTheNextCrashShowsTheFinalScreenAtOnce() {
		World.Load();
		World.StartRun();
		GameOverUIManager over = World.GameOverUI;
		// Three revives take revivalNumber from 3 to 0, so the fourth crash skips the revive
		// prompt.
		for(int i = 0; i < 3; i++) {
			World.Crash();
			Assert.True(over.revivalPrompt.activeSelf);
			over.OnADRevivalButtonClick();
			World.GameUI.OnStartButtonClick();
		}
		string said = World.Printed(World.Crash);
		Assert.Contains("ShowInsert", said);
		Assert.True(over.gameOverPrompt.activeSelf && !over.revivalPrompt.activeSelf);
		Assert.Equal(DataManager.Instance.ReturnHistoryRecord().ToString(), over.HistoryRecordText.text);
	}
}
