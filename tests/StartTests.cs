/*
 * Checks the state right after a start: the main menu captions, the banner, a generated map with
 * trees, the default prefs of sound 8, music 7 and width 1280, the menu music, and no logged
 * errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartShowsTheMainMenuOverANewMapWithDefaultPrefsAndMenuMusic()
	{
		Game.Start();

		foreach (var caption in new[] { "NewGame", "Load Game", "Options", "Exit" })
			Assert.True(Game.Shows(caption), caption);
		Assert.Contains(Engine.Scene, o => o.name == "FKBanner");
		Assert.True(Arc.MapGen.TreeCount > 0);
		Assert.Equal(new[] { 8, 7, 1280 }, new[] { Arc.DataCommand.UserSound, Arc.DataCommand.UserMusic, Arc.DataCommand.UserResolution.width });
		Assert.Contains(Engine.Playing, s => s.clip.name == "FK Theme (Menu)");
		Assert.Empty(Engine.Errors);
	}
}
