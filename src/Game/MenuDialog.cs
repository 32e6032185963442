/*
 * Runs a branching conversation over linked Sentence objects. Show starts at the dialog's first
 * sentence; Next works out, from the finished sentence's flags and branches, which sentence the
 * speaker says next or which choices to show; Quit stops sound, runs the quit script and clears
 * all state. Each Update either tracks the hovered choice and scrolls text too wide for the
 * screen, or calls Next once the speaker stops; OnEvent handles taps. Visibility is just m_dialog
 * != null, and Next and Quit do nothing while it is false.
 */
using System.Collections.Generic;

public class MenuDialog : Menu
{
	/// <summary>
	/// Pixel margins of choice text from the left and bottom screen edges.
	/// </summary>
	private const int TEXT_OFFSET_X = 20;
	private const int TEXT_OFFSET_Y = 20;

	/// <summary>
	/// Compared before and after a sentence's action script; a change makes Next stop there.
	/// </summary>
	public int m_delayDisplay;
	public Dialog m_dialog;
	public SceneObj m_speaker;
	public Sentence m_sentence;
	public bool m_displayChoice;
	public bool m_locked;
	public int m_curChoice; // Hover choice
	/// <summary>
	/// Leftward scroll in pixels of the current overflowing choice.
	/// </summary>
	public float m_directSpeechOffsetX;
	public float m_speechWaitTime;
	/// <summary>
	/// Line index handed to the speaker's Say and stored per choice.
	/// </summary>
	public int m_curWord;
	public List<ChoiceRectangle> m_coords;

	public MenuDialog()
	{
	}

	public void Reset()
	{
		Quit();
		m_delayDisplay = 0;
	}

	public void Show(Dialog dialog)
	{
		m_dialog = dialog;
		Next(dialog.m_firstSentence, false, true);
	}

	public void Quit()
	{
		if (!IsVisible())
		  return;

		if (m_speaker != null)
		  m_speaker.StopSound();

		m_dialog.m_quitScript.Go();
		m_dialog = null;
		m_speaker = null;
		m_sentence = null;
		m_displayChoice = false;
		m_locked = false;
		m_curChoice = -1;
		m_directSpeechOffsetX = 0;
		m_speechWaitTime = 0;
		m_curWord = 0;

		Scene scene = G.game.GetScene();
		if (scene != null)
		  scene.UpdateScaleBar();
	}

	public bool IsVisible()
	{
		return (m_dialog != null);
	}

	public void Next(Sentence sentence, bool byUser, bool init)
	{
		if (!IsVisible())
		  return;

		m_speechWaitTime = G.game.m_time;

		// Except on the first call, the finished sentence is marked proceeded and its terms
		// counted on its parent.
		if (!init)
		{
			m_sentence.m_proceeded = true;
			if (m_sentence.m_terms != null)
				for (int i = 0 ; i < m_sentence.m_terms.Length ; ++i)
					m_sentence.m_parent.IncNbUseTerm(m_sentence.m_terms[i]);
		}

		if (!init && m_sentence.m_actionScript != null)
		{
			// If the action script closed the dialog or changed m_delayDisplay, Next stops so the
			// script's own flow is kept.
			int delay = m_delayDisplay;
			m_sentence.m_actionScript.Go();
			if (!IsVisible() || delay != m_delayDisplay)
				return;
		}

		if (!init && m_sentence.m_directSpeech)
		{
			for (Sentence i = m_sentence ; i != null ; i = i.m_nextSentence)
			{
				if (i.m_choice)
					i.m_active = false;
			}
		}

		if (!init && m_sentence.m_quitDialog)
		{
			Quit();
			return;
		}

		// targetBranch -1 jumps to the quit sentence and other non-zero values to that branch; a
		// direct speech with no branch also goes to the quit sentence, said as if chosen by the
		// user.
		if (!init && m_sentence.m_targetBranch != 0)
		{
			if (m_sentence.m_targetBranch == -1) // Stop dialog
				sentence = m_dialog.m_quitSentence;
			else
				sentence = m_dialog.GetBranch(m_sentence.m_targetBranch);
		}

		if (!init && m_sentence.m_directSpeech && m_sentence.m_targetBranch == 0)
		{
			sentence = m_dialog.m_quitSentence;
			byUser = true;
		}

		Sentence firstSentence = m_sentence;
		Sentence requestedSentence = sentence;

		// Without an explicit next, the first logical next is tried, then GetLastNexts; a choice
		// whose follow-up has voice file 0 also jumps to GetLastNexts. Nothing left ends the
		// dialog.
		if (sentence == null && m_sentence.m_logicalNexts != null)
			sentence = m_sentence.m_logicalNexts[0];

		if (sentence == null)
			sentence = m_sentence.GetLastNexts();
		else if (sentence.m_choice && sentence.m_nextSentence.GetVoiceFile() == 0)
			sentence = sentence.GetLastNexts();

		if (sentence == null)
		{
			Quit();
			return;
		}

		m_sentence = sentence;
		m_locked = (m_sentence == null) ? false : m_sentence.m_locked;
		m_speaker = m_sentence.GetSpeaker();

		if (m_speaker == null)
		{
			Quit();
			return;
		}

		// User-driven: the speaker says the sentence at once; a doNotSay sentence is not spoken
		// and Next runs again to move past it.
		if (byUser)
		{
			if (m_sentence.m_choice && !m_sentence.m_neverHide)
				m_sentence.NextWord();
			m_displayChoice = false;
			if (!m_sentence.m_doNotSay)
				m_curWord = m_speaker.Say(m_sentence, m_curWord);
			else
				Next(null, false, false); // Do not say but execute every possible label
		}
		else
		{
			// Inactive choice: scans the options after it, stopping at an active choice or taking
			// the first active plain sentence; an empty-text choice moves on to the option after
			// it, and running out of options or a closeAction ends the dialog.
			if (m_sentence.m_choice && !m_sentence.m_active && m_sentence.m_nextSentence != null)
			{
				for (int i = 0 ; i < m_sentence.m_nextSentence.m_logicalNexts.Length ; ++i)
				{
					Sentence item = m_sentence.m_nextSentence.m_logicalNexts[i];
					if (item.m_choice)
					{
						if (item.m_active)
						  break;
						if (item.m_text.GetText().Length == 0)
						{
							if (i + 1 == m_sentence.m_nextSentence.m_logicalNexts.Length)
							{
								Quit();
								return;
							}
							m_sentence = m_sentence.m_nextSentence.m_logicalNexts[i + 1];
							m_speaker = m_sentence.GetSpeaker();
							if (m_speaker == null)
							{
								Quit();
								return;
							}
						}
					}
					else if (item.m_active)
					{
						if (item.m_closeAction)
						{
							Quit();
							return;
						}
						m_sentence = item;
						m_speaker = m_sentence.GetSpeaker();
						if (m_speaker == null)
						{
							Quit();
							return;
						}
						break;
					}
				}
			}

			// A choice with no text is taken automatically; otherwise the options listed after it
			// are laid out.
			if (m_sentence.m_choice)
			{
				if (m_sentence.m_text.GetText().Length == 0)
				{
					// Automatically branch if there is no text
					Next(m_sentence, true, false);
					return;
				}
				m_displayChoice = true;
				m_sentence = m_sentence.m_nextSentence;
				BuildChoices();
			}
			else
			{
				// Nothing new was reached, so the dialog ends; a sentence with no next is passed
				// back to Next as if chosen by the user.
				if (requestedSentence == null && m_sentence == firstSentence)
				{
					Quit();
					return;
				}
				if (m_sentence.m_nextSentence == null)
				{
					Next(m_sentence, true, false);
					return;
				}
				m_displayChoice = false;
				m_curWord = m_speaker.Say(m_sentence, m_curWord);
			}
		}
	}

	public void BuildChoices()
	{
		m_coords = new List<ChoiceRectangle>();
		if (!m_displayChoice)
			return;

		// Lays out lines bottom-up: walking options and lines in reverse while inserting at index
		// 0 leaves m_coords in top-to-bottom order. Example: bottom 600 and a 30-high line place
		// the first line at y 550.
		int y = G.game.m_screenSize.GetBottom() - TEXT_OFFSET_Y;
		for (int i = m_sentence.m_logicalNexts.Length - 1 ; i >= 0 ; --i)
		{
			if (!m_sentence.m_logicalNexts[i].m_active || !m_sentence.m_logicalNexts[i].m_choice)
				continue;

			bool randomText = m_sentence.m_logicalNexts[i].m_randomText;
			string[] lines = m_sentence.m_logicalNexts[i].m_text.GetLines();
			for (int j = lines.Length - 1 ; j >= 0 ; --j)
			{
				// Random-text options contribute one randomly picked line, then the break ends
				// their loop.
				if (randomText)
					j = G.Random(lines.Length);

				ChoiceRectangle choice = new ChoiceRectangle();
				choice.m_curSentence = i;
				choice.m_curWord = j;
				choice.m_text = lines[j];
				choice.m_size = G.game.m_font.StringToRect(choice.m_text);
				choice.m_rect.width = choice.m_size.x;
				choice.m_rect.height = choice.m_size.y;
				choice.m_rect.x = TEXT_OFFSET_X;
				choice.m_rect.y = y - choice.m_rect.height;
				m_coords.Insert(0, choice);
				y = choice.m_rect.y;

				if (randomText)
					break;
			}
		}
	}

	public void OnEvent(int x, int y)
	{
		// Taps within 0.5 seconds of the last Next are ignored.
		if (IsVisible() && (G.game.m_time - m_speechWaitTime) > 0.5f)
		{
			if (m_displayChoice)
			{
				bool stay = true;
				for (int i = 0 ; i < m_coords.Count ; ++i)
				{
					if (m_coords[i].m_rect.IsInside(x, y))
					{
						stay = false;
						m_curWord = m_coords[i].m_curWord;
						Next(m_sentence.m_logicalNexts[m_coords[i].m_curSentence], true, false);
						m_curChoice = -1;
						break;
					}
				}
				
				// A tap outside every choice: a locked dialog ignores it; no choices, or the
				// top-strip button, closes it.
				if (stay)
				{
				  if (m_locked)
					return;

				  if (m_coords.Count == 0)
				  {
					  Quit();
					  return;
				  }

				  if (y < G.game.m_cursorHeight && G.game.m_buttonRc[G.game.m_buttonRc.Length - 1].IsInside(x, y))
				  {
					  Quit();
					  return;
				  }
				}
			}
			else if (m_speaker != null)
			{
				// With no choices shown, a tap skips the current line.
				m_speaker.SkipSentence();
				m_curChoice = -1;
			}
		}
	}

	public override void Update()
	{
		if (IsVisible())
		{
			if (m_displayChoice)
			{
				int hover = -1;
				for (int i = 0 ; i < m_coords.Count ; ++i)
				{
					if (m_coords[i].m_rect.IsInside(G.game.m_mouseMoveX, G.game.m_mouseMoveY))
					{
						hover = i;
						break;
					}
				}
				int cursorOffsetX = 0;
				if (hover != -1)
				  cursorOffsetX = m_coords[hover].m_size.x;
				if (hover != m_curChoice)
				{
					m_directSpeechOffsetX = 0;
					// A hovered choice becomes current only when wider than the screen width minus
					// TEXT_OFFSET_X, so only overflowing text scrolls.
					m_curChoice = cursorOffsetX <= G.game.m_screenSize.width - TEXT_OFFSET_X ? -1 : hover;
				}

				if (m_curChoice != -1)
				{
					// The offset grows over time at a speed derived from the font size and stops
					// at the overflow. Example: screen width 800 and text width 900 stop it at 120
					// pixels.
					float scrollSpeed = G.game.m_font.m_fontSize * G.game.m_font.scale / G.game.m_screenSize.height * 2000f;
					m_directSpeechOffsetX += G.game.m_deltaTime * scrollSpeed;
					float maxOffsetX = cursorOffsetX - (G.game.m_screenSize.width - TEXT_OFFSET_X);
					if (m_directSpeechOffsetX > maxOffsetX)
						m_directSpeechOffsetX = maxOffsetX;
				}
			}
			else if (m_speaker != null && !m_speaker.IsPlayingSentence())
			{
				Next(null, false, false);
				m_curChoice = -1;
			}
		}
		base.Update();
	}

	public override void Render()
	{
		if (IsVisible() && m_displayChoice)
		{
			// The background spans from 8 pixels above the top choice to the bottom of the screen.
			int hoverTop = m_coords.Count == 0 ? 0 : m_coords[0].m_rect.y - 8;
			G.graphicsDevice.Draw(G.game.m_choiceBackground.m_material, new Rectangle(0, hoverTop, G.game.m_screenSize.width, G.game.m_screenSize.height - hoverTop), 1.0f);

			for (int i = 0 ; i < m_coords.Count ; ++i)
			{
				Sentence choice = m_sentence.m_logicalNexts[m_coords[i].m_curSentence];
				if (!choice.m_active || !choice.m_choice) continue;
				UnityEngine.Color colorText = m_coords[i].m_rect.IsInside(G.game.m_mouseMoveX, G.game.m_mouseMoveY) ? G.game.m_menuChoiceTextOverColor : G.game.m_menuChoiceTextColor;
				int curChoiceOffsetX = (i == m_curChoice) ? (int)m_directSpeechOffsetX : 0;
				G.game.m_font.DrawString(m_coords[i].m_text, m_coords[i].m_rect.x - curChoiceOffsetX, m_coords[i].m_rect.y, colorText, 1.0f);
			}
		}

		base.Render();
	}
}

/// <summary>
/// Layout record for one line of choice text, built by BuildChoices and read by OnEvent, Update and
/// Render.
/// </summary>
public class ChoiceRectangle
{
	/// <summary>
	/// Index into m_sentence.m_logicalNexts of the option this line belongs to.
	/// </summary>
	public int m_curSentence;
	/// <summary>
	/// Index of this line within that option's text.
	/// </summary>
	public int m_curWord;
	public string m_text;
	public Point m_size;
	public Rectangle m_rect = new Rectangle(0, 0, 0, 0);
}
