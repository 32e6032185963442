/*
 * Two text menus drawn with the shared font. The in-game menu cycles the subtitle speed on its
 * speed line, opens the quit question on its quit line and hides on any other tap. The question
 * shows while it holds a Term; any click clears it, and only a click in the yes box quits.
 */
using UnityEngine;

// the subtitle speed and quit
public class MenuInGame : Menu
{
	public bool m_visible;
	public Rectangle m_speedRc = new Rectangle(312, 300, 400, 64);
	public Rectangle m_quitRc = new Rectangle(312, 400, 400, 64);

	public void Show(int page, bool reset, bool animated)
	{
		m_visible = true;
	}

	public bool IsVisible()
	{
		return m_visible;
	}

	public string GetSpeedText()
	{
		Term[] terms = { Localization.hideSubtitlesText, Localization.slow, Localization.fast, Localization.showSubtitlesText };
		// The enum value indexes this array, and the cycle in OnEvent keeps it within 0 to 3.
		return terms[(int)G.game.m_speedSubtitles].GetText();
	}

	// the speed cycles, quit asks, a tap elsewhere closes
	public void OnEvent(int x, int y)
	{
		if (m_speedRc.IsInside(x, y))
			G.game.m_speedSubtitles = (SUBTITLE)(((int)G.game.m_speedSubtitles + 1) % 4);
		else if (m_quitRc.IsInside(x, y))
			G.game.menuYesNo.Show(Localization.quitGameText);
		else
			m_visible = false;
	}

	public override void Render()
	{
		if (m_visible)
		{
			G.game.m_font.DrawString(GetSpeedText(), m_speedRc.x, m_speedRc.y, G.game.m_menuChoiceTextColor);
			G.game.m_font.DrawString(Localization.abortGameText.GetText(), m_quitRc.x, m_quitRc.y, G.game.m_menuChoiceTextColor);
		}
	}
}

public class MenuYesNo : Menu
{
	public Term m_question;
	public Rectangle m_yesRc = new Rectangle(312, 500, 200, 64);
	public Rectangle m_noRc = new Rectangle(512, 500, 200, 64);

	public void Show(Term question)
	{
		m_question = question;
	}

	public bool IsVisible()
	{
		return m_question != null;
	}

	// at the finger: yes quits the game, anything else closes the question
	public void OnClick()
	{
		// Cleared before the test, so a tap on no or outside both boxes just closes the question.
		m_question = null;
		if (m_yesRc.IsInside(G.game.m_mouseMoveX, G.game.m_mouseMoveY))
			G.game.QuitGame();
	}

	public override void Render()
	{
		if (IsVisible())
		{
			G.game.m_font.DrawString(m_question.GetText(), m_yesRc.x, 400, G.game.m_menuChoiceTextColor);
			G.game.m_font.DrawString(Localization.yes.GetText(), m_yesRc.x, m_yesRc.y, G.game.m_menuChoiceTextColor);
			G.game.m_font.DrawString(Localization.no.GetText(), m_noRc.x, m_noRc.y, G.game.m_menuChoiceTextColor);
		}
	}
}
