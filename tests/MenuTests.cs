/*
 * Opens the in-game menu from the bar, cycles the subtitle speed and answers the quit question,
 * all with taps in game pixels. It checks each menu's visibility and the quit flag, and that a tap
 * outside closes the top menu.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void SpeedThenQuitAnsweredNoThenYes()
	{
		ShowBar();
		Host.Tap(416, 736);
		Assert.True(game.menuInGame.IsVisible());
		Assert.False(game.m_cursorVisible);
		Host.Tap(400, 330);
		Assert.Equal(SUBTITLE.FAST, game.m_speedSubtitles);
		Assert.Equal("Fast subtitles", game.menuInGame.GetSpeedText());
		// Two more taps go from fast through to none.
		Host.Tap(400, 330);
		Host.Tap(400, 330);
		Assert.Equal(SUBTITLE.NONE, game.m_speedSubtitles);
		Host.Tap(400, 430);
		Assert.Equal("Quit the game?", game.menuYesNo.m_question.GetText());
		Host.Tap(600, 530);
		Assert.False(game.menuYesNo.IsVisible());
		Assert.True(game.menuInGame.IsVisible());
		Assert.False(Application.isQuitting);
		Host.Tap(400, 430);
		Host.Tap(400, 530);
		Assert.True(Application.isQuitting);
	}

	[Fact]
	public void TapElsewhereClosesEither()
	{
		ShowBar();
		Host.Tap(416, 736);
		Host.Tap(400, 430);
		Host.Tap(100, 100);
		Assert.False(game.menuYesNo.IsVisible());
		Host.Tap(100, 100);
		Assert.False(game.menuInGame.IsVisible());
		Assert.False(Application.isQuitting);
	}
}
