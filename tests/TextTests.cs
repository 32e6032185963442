/*
 * Checks text terms, subtitle timing and bitmap fonts. The tests cover placeholders filled from
 * variables and object names, splitting into lines and subtitles, and the localized terms loaded
 * at startup. They also cover display times for each subtitle speed and fonts measured and drawn
 * into the render queue.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TextTests : GameTest
{
	[Fact]
	public void TermFillsVariablesAndObjectsAndLeavesUnknownOnes()
	{
		Host.Set("a", "xy");
		Host.Set("b", "z");
		// Known variables and object names are filled in, with key becoming Key, while unknown
		// names and the unclosed brace stay as written.
		Assert.Equal("xyz Key {nope} [nobody] {open", Host.Text("{a}{b} [key] {nope} [nobody] {open").GetText());
	}

	[Fact]
	public void TermSubtitleAndLines()
	{
		Term term = Host.Text("one\u0002two|three");
		Assert.Equal(new[] { "one", "two" }, term.GetLines());
		term.m_sub = 1;
		Assert.Equal(new[] { "three" }, term.GetLines());
		term.m_sub = 5;
		Assert.Equal("one\u0002two|three", term.GetText());
	}

	[Fact]
	public void MainLoadsTheThirtyFourTerms()
	{
		Assert.Equal("Subtitles off", Localization.hideSubtitlesText.GetText());
		Assert.Equal("Quit the game?", Localization.quitGameText.GetText());
		Assert.Equal("Save", Localization.saveText.GetText());
	}

	[Theory]
	[InlineData(SUBTITLE.SLOW, 10, 4.4f)]
	[InlineData(SUBTITLE.SLOW, 1, 2.0f)]
	[InlineData(SUBTITLE.FAST, 10, 4.0f)]
	[InlineData(SUBTITLE.NONE, 10, 0.5f)]
	[InlineData(SUBTITLE.MANUAL, 10, -1.0f)]
	public void SentenceDisplayTime(SUBTITLE speed, int words, float time)
	{
		game.m_speedSubtitles = speed;
		// Times are compared to three decimal places.
		Assert.Equal(time, Localization.GetSentenceDisplayTime(words), 3);
	}

	[Fact]
	public void FontFromResourcesMeasuresAndDrawsIntoTheQueue()
	{
		FontType font = game.m_font;
		Assert.Equal(24, font.m_fontSize);
		Assert.Equal(256, font.texture.width);
		Assert.Equal(new Point(24, 24), font.StringToRect("Hi!"));
		Assert.Equal(new Point(12 + 8 + 8, 24), font.StringToRect("H é"));
		font.DrawString("Hi !", 10, 10, new Color(1, 0, 0, 1), 0.5f);
		// Drawing four characters gives 12 vertices, which is three quads of four vertices.
		Assert.Equal(12, G.Render.m_meshes[0].vertices.Length);
		Assert.Equal(0.5f, G.Render.m_materials[0].color.a);
		// Flush empties the queued meshes.
		G.Render.Flush();
		Assert.Empty(G.Render.m_meshes);
	}

	[Fact]
	public void FontFromTwoPacks()
	{
		byte[] png = File.ReadAllBytes(Path.Combine(G.dataPath, "media.pak")).Skip(4).Take(91).ToArray();
		byte[] metrics = new byte[] { 10, 0, 0, 0, 91, 0, 0, 0, 0, 0, 1, 0, 0, 16, 0, 4, 0, 1, 0, 1, (byte)'A', 0, 0, 0, 2, 0, 0, 0, 3, 0, 0, 0, 9, 0, 0, 0, 16 };
		FontType font = new FontType();
		// The font is built from a metrics asset and an image asset that has ten zero bytes before
		// the image.
		font.LoadTTFont(new Asset(metrics), new Asset(new byte[10].Concat(png).ToArray()));
		Assert.Equal(64, font.texture.width);
		Assert.Equal(new Point(9 + 4 + 4, 16), font.StringToRect("A B"));
	}
}
