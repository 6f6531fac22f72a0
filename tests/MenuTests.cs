/*
 * Drives the main menu and the options screen through Game's clicks. It checks which captions
 * show, what values the option arrows step to and where they stop, and that the values persist
 * across a new start in the same home folder. It also checks that Exit stops frames from
 * advancing.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void NewGameOpensScenariosSkirmishAndBackWhichReturnsToTheMainMenu()
	{
		Game.Start();
		Game.Click("NewGame");
		Assert.True(Game.Shows("Scenarios") && Game.Shows("Skirmish") && Game.Shows("Back"));
		Assert.False(Game.Shows("Options"));

		Game.Click("Back");
		Assert.True(Game.Shows("NewGame") && Game.Shows("Options") && Game.Shows("Exit"));
	}

	[Fact]
	public void OptionArrowsStepTheLabelsAndBackSavesThemForTheNextStart()
	{
		Game.Start();
		Game.Click("Options");
		foreach (var caption in new[] { "Resolution", "Fullscreen", "Sound", "Music", "<", ">" })
			Assert.True(Game.Shows(caption), caption);

		// From the default sound of 8, one step up shows 9, and music steps down from its default
		// of 7 to 6.
		Game.Click("SoundUPButton");
		Assert.True(Game.Shows("9"));
		Game.Click("MusicDOWNButton");
		Assert.True(Game.Shows("6"));
		Game.Click("ResolutionDOWNButton");
		// One step down from the default width of 1280 gives 1024x768.
		Assert.True(Game.Shows("1024x768"));
		Game.Click("FullscreenUPButton");
		// The arrow changes only the stored value, so the screen stays windowed here; it only
		// turns fullscreen after the restart below.
		Assert.True(Game.Shows("Fullscreen") && Screen.fullScreen == false);

		Game.Click("Back");
		Assert.True(Game.Shows("NewGame"));
		// Back applies the resolution at once, so the width is already 1024 before any restart.
		Assert.Equal(1024, Screen.width);

		// Passing the same home folder restarts against the prefs saved by Back.
		Game.Start(Game.Home);
		Assert.Equal(new[] { 9, 6, 1024, 1 }, new[] { Arc.DataCommand.UserSound, Arc.DataCommand.UserMusic, Arc.DataCommand.UserResolution.width, Arc.DataCommand.UserFullscreen });
		Assert.True(Screen.fullScreen);
	}

	[Fact]
	public void AStepPastEitherEndOfAnOptionIsIgnored()
	{
		Game.Start();
		Game.Click("Options");
		for (int i = 0; i < 3; i++) Game.Click("ResolutionUPButton");
		Assert.True(Game.Shows("1920x1080"));
		for (int i = 0; i < 4; i++) Game.Click("ResolutionDOWNButton");
		Assert.True(Game.Shows("800x600"));
		Game.Click("FullscreenDOWNButton");
		Assert.Equal(0, Arc.DataCommand.UserFullscreen);
		Game.Click("FullscreenUPButton");
		Game.Click("FullscreenUPButton");
		Assert.Equal(1, Arc.DataCommand.UserFullscreen);
		// Sound goes 8 plus 4 clicks, which would be 12, but stops at 10; music goes 7 minus 8,
		// which would be -1, but stops at 0.
		for (int i = 0; i < 4; i++) Game.Click("SoundUPButton");
		Assert.Equal(10, Arc.DataCommand.UserSound);
		for (int i = 0; i < 8; i++) Game.Click("MusicDOWNButton");
		Assert.Equal(0, Arc.DataCommand.UserMusic);
		Assert.True(Game.Shows("10") && Game.Shows("0"));
	}

	[Fact]
	public void ExitQuitsThePlayer()
	{
		Game.Start();
		Game.Click("Exit");
		Assert.True(Engine.QuitRequested);
		// After Exit, frames no longer advance, so the count read here must not change.
		int frame = Engine.FrameCount;
		Game.Do("frames 5");
		Assert.Equal(frame, Engine.FrameCount);
	}
}
