/*
 * Drives the menu through World to check what it shows at start: the how-to panel, the music
 * switch, the gift ad and its wait, the coin hint and the Escape key. It also checks that what is
 * chosen or earned survives a reload with the same prefs file.
 */
using UnityEngine;
using Xunit;
using State = GameStatusManager.GameState;

/// <summary>The menu and what it saves.</summary>
public class MenuTests {
	[Fact]
	public void TheGameOpensInTheMenuWithMusicCoinsAndTheHowToPlayPanel() {
		World.Load();
		Assert.Equal(State.MENU, World.State);
		Assert.True(UIManager.Instance.MenuUI.activeSelf && !UIManager.Instance.GameUI.activeSelf && !UIManager.Instance.GameOverUI.activeSelf);
		Assert.True(World.Music.isPlaying);
		Assert.Equal("0", World.Menu.RevivalCoinsNumberText.text);
		Assert.True(World.Menu.IntroduceHowToPlayPanel.activeSelf);
		World.Menu.OnIntroduceCloseButtonClick();
		Assert.False(World.Menu.IntroduceHowToPlayPanel.activeSelf);
		World.Menu.OnIntroduceButtonClick();
		Assert.True(World.Menu.IntroduceHowToPlayPanel.activeSelf);
	}

	[Fact]
	public void TheHowToPlayPanelOpensByItselfOnTheFirstOpenOnly() {
		// Both loads share one prefs file, so the second load sees that the panel has already
		// opened once.
		string prefs = World.NewPrefs();
		World.Load(prefs: prefs);
		Assert.True(World.Menu.IntroduceHowToPlayPanel.activeSelf);
		World.Load(prefs: prefs);
		Assert.False(World.Menu.IntroduceHowToPlayPanel.activeSelf);
	}

	[Fact]
	public void TheAudioButtonTogglesTheMusicAndTheChoiceSurvivesARestart() {
		string prefs = World.NewPrefs();
		World.Load(prefs: prefs);
		World.Menu.OnAudioButtonClick();
		Assert.False(World.Music.isPlaying);
		Assert.Same(World.Menu.closeAudio, World.Menu.audioButton.sprite);
		World.Load(prefs: prefs);
		Assert.False(World.Music.isPlaying);
		Assert.Same(World.Menu.closeAudio, World.Menu.audioButton.sprite);
		// ContrlBGM(1) must not bring the music back while the saved choice is off; only the
		// button does.
		UIManager.Instance.ContrlBGM(1);
		Assert.False(World.Music.isPlaying);
		World.Menu.OnAudioButtonClick();
		Assert.True(World.Music.isPlaying);
		Assert.Same(World.Menu.openAudio, World.Menu.audioButton.sprite);
	}

	[Fact]
	public void WatchingTheGiftAdGrantsTwoCoinsAndHidesTheGiftButtonForTheWait() {
		string prefs = World.NewPrefs();
		World.Load(prefs: prefs);
		GameObject gift = Scenes.giftButton;
		float y = gift.transform.localPosition.y;
		World.Run(0.5f);
		Assert.True(gift.transform.localPosition.y > y);
		World.Menu.OnGiftButtonClick();
		Assert.True(World.Menu.ADPanel.activeSelf);
		World.Menu.OnADCloseButtonClick();
		Assert.False(World.Menu.ADPanel.activeSelf);
		World.Menu.OnGiftButtonClick();
		Assert.Contains("ShowNativeHall", World.Printed(() => World.Menu.OnADAddRevivalCoinButtonClick()));
		Assert.False(World.Menu.ADPanel.activeSelf);
		Assert.False(gift.activeSelf);
		World.Run(World.Frame);
		Assert.Equal("2", World.Menu.RevivalCoinsNumberText.text);
		World.Load(prefs: prefs);
		Assert.Equal(2, DataManager.Instance.ReturnRevivalCoins());
		Assert.False(Scenes.giftButton.activeSelf);
		// The gift wait counts across the reload: the button is hidden at waitTime - 1 seconds,
		// shown by waitTime + 0.1, and still shown on the next load.
		World.Run(TimeManager.instance.waitTime - 1);
		Assert.False(Scenes.giftButton.activeSelf);
		World.Run(1.1f);
		Assert.True(Scenes.giftButton.activeSelf);
		World.Load(prefs: prefs);
		Assert.True(Scenes.giftButton.activeSelf);
	}

	[Fact]
	public void TheCoinHintShowsForFiveSecondsOrUntilAPress() {
		World.Load();
		World.Menu.OnRevivalCoinsPromptButtonClick();
		// 4.9 and then 5.1 seconds bracket the hint's five seconds.
		World.Run(4.9f);
		Assert.True(World.Menu.revivalPanel.activeSelf);
		World.Run(0.2f);
		Assert.False(World.Menu.revivalPanel.activeSelf);
		World.Menu.OnRevivalCoinsPromptButtonClick();
		World.Run(1);
		// A mouse press one second in closes the hint before its five seconds end.
		Input.SetMouse(true, new Vector3(10, 10, 0));
		World.Run(World.Frame);
		Assert.False(World.Menu.revivalPanel.activeSelf);
	}

	[Fact]
	public void EscapeLeavesARunForTheMenuAndInTheMenuIsTheBackPress() {
		World.Load();
		World.StartRun();
		World.Run(0.5f);
		Input.PressKey(KeyCode.Escape);
		// In a run, Escape goes to the menu and closes the banner; in the menu, the same key
		// counts as a back press and closes no banner.
		string said = World.Printed(() => World.Run(World.Frame));
		Assert.Contains("CloseBanner", said);
		Assert.Equal(State.MENU, World.State);
		Assert.True(UIManager.Instance.MenuUI.activeSelf && !UIManager.Instance.GameUI.activeSelf);
		Input.PressKey(KeyCode.Escape);
		said = World.Printed(() => World.Run(World.Frame));
		Assert.Contains("OnPressBack", said);
		Assert.DoesNotContain("CloseBanner", said);
	}

	[Fact]
	public void WhatOneSessionOfTheStartSavesTheNextStartShows() {
		string prefs = World.NewPrefs();
		World.Fresh(prefs);
		// Program.Main is given the prefs path and must leave a best score above 0 and 2 coins for
		// the next load to show, with the how-to panel no longer opening by itself.
		string said = World.Printed(() => Program.Main(new[] { prefs }));
		Assert.Contains("session over", said);
		float best = DataManager.Instance.ReturnHistoryRecord();
		Assert.True(best > 0);
		World.Load(prefs: prefs);
		Assert.Equal(best, DataManager.Instance.ReturnHistoryRecord());
		Assert.Equal("2", World.Menu.RevivalCoinsNumberText.text);
		Assert.False(World.Menu.IntroduceHowToPlayPanel.activeSelf);
	}
}
