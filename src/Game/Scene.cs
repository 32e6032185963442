/*
 * A scene's background, objects, zones, events and running scripts. Hit tests take background
 * pixels, which ToBgX/ToBgY derive from screen pixels, while walks use tenths of screen pixels.
 * RunEvent starts the script of the first matching event. Update steps each running script once a
 * frame, drops the finished ones, then updates the objects.
 */
using System.Collections.Generic;

public class Scene
{
	public BackgroundSprite m_background = new BackgroundSprite();
	public Effect m_effect;
	public List<SceneObj> m_objs = new List<SceneObj>();
	public List<SceneLabel> m_labels = new List<SceneLabel>();
	public List<SceneDoor> m_doors = new List<SceneDoor>();
	public List<UserEvent> m_events = new List<UserEvent>();
	public List<Script> m_scripts = new List<Script>(); // running
	public SceneLabel m_highlightedZone;

	// screen pixels to background pixels: the background is stretched over the game screen
	public int ToBgX(int x)
	{
		// With a 2048-wide background on the 1024-wide screen, screen x 100 gives 100 * 2048 /
		// 1024 = 200; integer division rounds down.
		return x * m_background.m_width / G.game.m_screenSize.width;
	}

	public int ToBgY(int y)
	{
		return y * m_background.m_height / G.game.m_screenSize.height;
	}

	public int ConvertX(int x)
	{
		return System.Math.Clamp(x, 0, m_background.m_width - 1);
	}

	public int ConvertY(int y)
	{
		return System.Math.Clamp(y, 0, m_background.m_height - 1);
	}

	// background pixels to tenths of game screen pixels, the unit of cells and walks
	public void ToBgVector(ref Point p)
	{
		// Multiplies before dividing. Background x 200 on a 2048-wide background gives 200 * 10 *
		// 1024 / 2048 = 1000 tenths, which is 100 screen pixels.
		p.x = p.x * 10 * G.game.m_screenSize.width / m_background.m_width;
		p.y = p.y * 10 * G.game.m_screenSize.height / m_background.m_height;
	}

	static T Hit<T>(List<T> zones, int x, int y) where T : SubObj
	{
		return zones.Find(z => z.m_rect.IsInside(x, y));
	}

	public SceneLabel GetLabel(int x, int y, bool front)
	{
		// With front set, only front labels match; otherwise any label under the point does.
		return m_labels.Find(l => (l.m_front || !front) && l.m_rect.IsInside(x, y));
	}

	// the topmost
	public SceneObj GetObj(int x, int y, bool skipPlayer)
	{
		SceneObj player = skipPlayer ? G.game.GetPlayer().m_curScene : null;
		// Searches from the end of the list, so the last-added object at the point wins.
		return m_objs.FindLast(o => o != player && o.m_rect.IsInside(x, y));
	}

	public SubObj GetSubObj(SceneObj obj, int x, int y)
	{
		return Hit(obj.m_subObjs, x, y);
	}

	public SceneDoor GetDoor(int x, int y)
	{
		return Hit(m_doors, x, y);
	}

	// runs the first event that matches
	public bool RunEvent(int type, string target, string param)
	{
		UserEvent e = m_events.Find(u => u.m_type == type && G.Compare(u.m_target, target) == 0 && G.Compare(u.m_param, param) == 0);
		if (e != null)
			e.m_script.Go();
		return e != null;
	}

	public void EnterLabel(SceneLabel label)
	{
		m_highlightedZone = label;
		RunEvent(UserEvent.LABEL, label.m_name, string.Empty);
	}

	public void UseLabel(Obj obj, SceneLabel label)
	{
		RunEvent(UserEvent.USELABEL, obj.m_name, label.m_name);
	}

	public void UseDoor(SceneDoor door)
	{
		RunEvent(UserEvent.DOOR, door.m_name, string.Empty);
		G.game.PlayerEnterInScene(door.m_target, null);
	}

	public void RemoveHighlightedZone()
	{
		m_highlightedZone = null;
	}

	// the bar at the bottom: left arrow, the visible tools, right arrow, menu button, the heroes from the right; its toggle at the top
	public void UpdateScaleBar()
	{
		Game game = G.game;
		int n = game.m_nbVisibleTools;
		int y = game.m_screenSize.height - game.m_cursorHeight;
		// Holds n + 4 rectangles: n + 3 in a row from the left at the bottom, then the toggle at
		// the top right. With 4 tools and 64-pixel cells, the arrows sit at x 0 and 320, the tools
		// at 64 to 256 and the menu button at 384.
		game.m_buttonRc = new Rectangle[n + 4];
		for (int i = 0; i < n + 3; i++)
			game.m_buttonRc[i] = new Rectangle(i * game.m_cursorWidth, y, game.m_cursorWidth, game.m_cursorHeight);
		game.m_buttonRc[n + 3] = new Rectangle(game.m_screenSize.width - game.m_cursorWidth, 0, game.m_cursorWidth, game.m_cursorHeight);
		for (int i = 0; i < game.m_players.Count; i++)
			game.m_players[i].m_iconRc.Set(game.m_screenSize.width - (i + 1) * game.m_cursorWidth, y, game.m_cursorWidth, game.m_cursorHeight);
	}

	// drops the start and end scripts of the goal's states that still run
	public void OnStopGoal(Goal goal)
	{
		foreach (GoalState state in goal.states)
		{
			m_scripts.Remove(state.startScript);
			m_scripts.Remove(state.endScript);
		}
	}

	public void Update()
	{
		foreach (Script script in m_scripts.ToArray())
		{
			// Iterates over a copy. The Contains check skips scripts that an earlier script's step
			// removed in this frame.
			if (m_scripts.Contains(script) && !script.Step())
				m_scripts.Remove(script);
		}
		foreach (SceneObj obj in m_objs.ToArray())
			obj.Update();
	}

	public void Render()
	{
		G.graphicsDevice.Draw(m_background, G.game.m_screenSize, m_effect);
		foreach (SceneObj obj in m_objs)
		{
			if (obj.IsPlayingSentence())
				G.game.m_font.DrawString(obj.m_line, (G.game.m_screenSize.width - G.game.m_font.StringToRect(obj.m_line).x) / 2, 20, G.game.m_menuChoiceTextColor);
		}
	}
}
