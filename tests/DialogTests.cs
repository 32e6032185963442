/*
 * Drives the owl's dialog from the example's game with taps and waits. It reads who speaks from
 * the scene's speaking object, and the choices from the menu's coordinates. Other tests build
 * small dialogs with Ask and show them directly on the dialog menu.
 */
using System.Linq;
using Xunit;

public class DialogTests : GameTest
{
	MenuDialog menu { get { return G.game.menuDialog; } }

	string Said()
	{
		// Gives the first object speaking in the current scene, or null when none is.
		SceneObj speaker = game.GetScene().m_objs.FirstOrDefault(o => o.IsPlayingSentence());
		return speaker == null ? null : speaker.m_obj.m_name + ": " + speaker.m_line;
	}

	void Pick(string text)
	{
		// Waits half a second for the choices to show, then taps 5 pixels inside the chosen rect.
		// Single fails when no choice, or more than one, has the text.
		Host.Wait(0.5f);
		Rectangle rc = menu.m_coords.Single(c => c.m_text == text).m_rect;
		Host.Tap(rc.x + 5, rc.y + 5);
	}

	[Fact]
	public void TalkThroughLinesChoicesABranchAndQuit()
	{
		// A tap on the owl walks Alice there; reaching it fires the hall's ENTER event, which
		// shows the dialog.
		Host.Tap(750, 300);
		Host.Wait(1.5f);
		Assert.Equal("owl: Hoo! Hello, traveller.", Said());
		Host.Wait(0.5f);
		Host.Tap(500, 300);
		Assert.Equal("owl: Who goes there?", Said());
		Host.Wait(2.5f);
		Assert.Equal(new[] { "Where is the key?", "What is behind the gate?", "Goodbye." }, menu.m_coords.Select(c => c.m_text));
		Pick("Where is the key?");
		Assert.Equal("alice: Where is the key?", Said());
		Host.Wait(2.5f);
		Assert.Equal("owl: You hold it, little one.", Said());
		Host.Frame();
		Assert.True(game.m_voice.IsPlaying());
		Host.Wait(2.5f);
		// The choice already said is hidden, as Sentence.NextWord sets.
		Assert.Equal(new[] { "What is behind the gate?", "Goodbye." }, menu.m_coords.Select(c => c.m_text));
		Pick("What is behind the gate?");
		Host.Wait(2.5f);
		Assert.Equal("owl: A garden. Hoo.", Said());
		Host.Wait(2.5f);
		Pick("Goodbye.");
		Assert.Equal("alice: Goodbye.", Said());
		Host.Wait(2.5f);
		Assert.False(menu.IsVisible());
		Assert.Equal("talked", Var("owl"));
	}

	Sentence Line(string speaker, string text)
	{
		return new Sentence { m_speaker = speaker, m_text = Host.Text(text) };
	}

	// a question whose choices are the given ones
	Dialog Ask(params Sentence[] choices)
	{
		Dialog dialog = new Dialog { m_firstSentence = Line("owl", "Well?"), m_quitScript = Host.Do(() => Host.Set("quit", "1")) };
		dialog.m_firstSentence.m_logicalNexts = choices;
		foreach (Sentence choice in choices)
		{
			choice.m_parent = dialog;
			choice.m_choice = true;
			choice.m_nextSentence = dialog.m_firstSentence;
		}
		return dialog;
	}

	[Fact]
	public void ChoiceWithNoTextBranchesByItself()
	{
		// A choice with no text is not offered: the dialog goes straight to its branch.
		Dialog dialog = Ask(Line("alice", ""));
		dialog.m_firstSentence.m_logicalNexts[0].m_targetBranch = 2;
		dialog.m_branches[2] = Line("owl", "Branch two.");
		menu.Show(dialog);
		Host.Wait(2.1f);
		Assert.Equal("owl: Branch two.", Said());
	}

	[Fact]
	public void SpeakerAbsentFromTheSceneEndsTheDialog()
	{
		// Bob stands in the garden, not the hall, so the first speaker is missing. The dialog
		// quits at once and runs its quit script.
		menu.Show(new Dialog { m_firstSentence = Line("bob", "Hi."), m_quitScript = Host.Do(() => Host.Set("quit", "1")) });
		Assert.False(menu.IsVisible());
		Assert.Equal("1", Var("quit"));
	}

	[Fact]
	public void LockedChoicesStayAndOpenOnesCloseOnTheToggle()
	{
		Dialog dialog = Ask(Line("alice", "Yes."));
		dialog.m_firstSentence.m_logicalNexts[0].m_locked = true;
		menu.Show(dialog);
		Host.Wait(2.6f);
		// (990, 30) toggles the bar; while the menu is locked, its choices stay shown.
		Host.Tap(990, 30);
		Assert.True(menu.m_displayChoice);
		menu.m_locked = false;
		Host.Tap(990, 30);
		Assert.False(menu.IsVisible());
	}

	[Fact]
	public void ManualSpeedWaitsForATap()
	{
		game.m_speedSubtitles = SUBTITLE.MANUAL;
		Dialog dialog = Ask(Line("alice", "Yes."));
		menu.Show(dialog);
		Host.Wait(10);
		Assert.Equal("owl: Well?", Said());
		// Under manual speed the line stays until a tap; one more frame then shows the choices.
		Host.Tap(500, 300);
		Host.Frame();
		Assert.True(menu.m_displayChoice);
	}
}
