/*
 * Holds the game-wide state: the screen, settings, playing sounds, players, objects, variables,
 * finger, bar layout and the three menus. Name lookups compare through G.Compare and return the
 * first match or null. The current scene is the current player's SceneObj's scene, so it is null
 * until a player standing in a scene is set. UseObject and PlayerEnterInScene use that scene
 * without a null check.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game
{
	// the game screen
	public Rectangle m_screenSize = new Rectangle(0, 0, 1024, 768);
	public Rectangle m_screenTextBound = new Rectangle(0, 0, 1024, 768);
	public float m_time;
	public float m_deltaTime;

	// settings
	public QUALITY m_quality = QUALITY.HIGH;
	public bool m_alphaPost;
	public bool m_useMultiplicativeTint;
	public string[] m_languages = { "English" };
	public int m_languageID;
	public string[] m_voicePacks = { "English" };
	public int m_voicePackID;
	public SUBTITLE m_speedSubtitles = SUBTITLE.SLOW;
	public float m_sfxVolume = 10;
	public float m_voiceVolume = 10;
	public float m_musicVolume = 10;
	public bool m_engineLock;
	public bool m_wheelPressed;
	public bool m_menuAnimated;
	public bool m_popupMenuAllowed;

	// sounds playing
	public List<Sound> m_sfx = new List<Sound>();
	public Sound m_voice;
	public Sound m_music;

	// the world
	public List<Player> m_players = new List<Player>();
	public Player m_player;
	public List<Obj> m_objs = new List<Obj>();
	public List<Variable> m_variables = new List<Variable>();
	/// <summary>
	/// Ids of switched-off exec blocks; AllowExecBlock is false for any id listed here.
	/// </summary>
	public List<int> m_execBlocksOff = new List<int>();

	// the finger
	public int m_mouseX;
	public int m_mouseY;
	public int m_mouseMoveX;
	public int m_mouseMoveY;
	public Rectangle m_mouseRc = new Rectangle();

	// the bar: left arrow, the visible tools, right arrow, menu button, and the bar's toggle
	public Rectangle[] m_buttonRc = new Rectangle[0];
	public int m_nbVisibleTools = 4;
	public int m_cursorWidth = 64;
	public int m_cursorHeight = 64;
	public bool m_cursorVisible;
	public Obj m_selectedObj;

	public FontType m_font = new FontType();
	public Sprite m_choiceBackground = new Sprite();
	public Color m_menuChoiceTextColor = new Color(1, 1, 1, 1);
	public Color m_menuChoiceTextOverColor = new Color(1, 0.8f, 0, 1);

	public MenuDialog menuDialog = new MenuDialog();
	public MenuInGame menuInGame = new MenuInGame();
	public MenuYesNo menuYesNo = new MenuYesNo();

	public Shader GetShader(SHADER shader)
	{
		// Looks the shader up by the enum value's name under an AGE/ prefix, so SHADER.OPAQUE
		// gives "AGE/OPAQUE"; Shader.Find gives null when there is none.
		return Shader.Find("AGE/" + shader);
	}

	public Variable GetVariable(string name)
	{
		return m_variables.Find(v => G.Compare(v.m_name, name) == 0);
	}

	public Obj GetObj(string name)
	{
		return m_objs.Find(o => G.Compare(o.m_name, name) == 0);
	}

	public Player GetPlayer()
	{
		return m_player;
	}

	public void SetCurrentPlayer(int id)
	{
		// Find gives null for an unknown id; GetScene is then null too, and the bar is not
		// rebuilt.
		m_player = m_players.Find(p => p.m_ID == id);
		Scene scene = GetScene();
		if (scene != null)
			scene.UpdateScaleBar();
	}

	// another hero whose icon holds the point
	public Player GetHero(int x, int y)
	{
		return m_players.Find(p => p != m_player && p.m_iconRc.IsInside(x, y));
	}

	public Scene GetScene()
	{
		return (m_player == null || m_player.m_curScene == null) ? null : m_player.m_curScene.m_scene;
	}

	public bool isInGame()
	{
		return m_player != null;
	}

	public bool IsPopupMenuAllowed()
	{
		return m_popupMenuAllowed;
	}

	public bool AllowExecBlock(int id)
	{
		return !m_execBlocksOff.Contains(id);
	}

	// a used on b (or on its subobject); twice: both in the inventory, so b on a as well
	public void UseObject(Obj a, Obj b, SubObj sub, bool twice)
	{
		Scene scene = GetScene();
		// The subobject's use event goes first. The use on b itself runs only when there is no
		// subobject or no event matched it.
		if (sub == null || !scene.RunEvent(UserEvent.USE, a.m_name, sub.m_name))
			scene.RunEvent(UserEvent.USE, a.m_name, b.m_name);
		if (twice)
			scene.RunEvent(UserEvent.USE, b.m_name, a.m_name);
	}

	public void PlayerEnterInScene(Obj obj, SubObj sub)
	{
		SceneObj me = m_player.m_curScene;
		// When obj leads into another scene, the player's SceneObj drops its walk and moves
		// between the two scenes' object lists; otherwise it stays where it is.
		if (obj.m_scene != null && obj.m_scene != me.m_scene)
		{
			me.AbortGetCell(false);
			me.m_scene.m_objs.Remove(me);
			obj.m_scene.m_objs.Add(me);
			me.m_scene = obj.m_scene;
		}
		// GetScene follows me.m_scene, so the enter event runs in the scene just entered.
		GetScene().RunEvent(UserEvent.ENTER, obj.m_name, sub == null ? string.Empty : sub.m_name);
	}

	public void QuitGame()
	{
		Application.Quit();
	}
}
