public class Obj
{
	public string m_name = string.Empty;
	public Term m_text; // shown name
	public Scene m_scene; // the scene it leads into
	public Script[] m_scripts = new Script[0];
	public Rectangle m_curSpriteRc = new Rectangle();
	public Rectangle m_curSpriteRcAlt; // only with a second sprite

	public Script GetScript(int index)
	{
		return (index >= 0 && index < m_scripts.Length) ? m_scripts[index] : null;
	}
}

// a zone of a scene, in background pixels, with the cell a walker stands on to reach it
public class SubObj
{
	public string m_name = string.Empty;
	public Rectangle m_rect = new Rectangle();
	public SceneCell m_cell;
}

public class SceneLabel : SubObj
{
	public bool m_front;
}

public class SceneDoor : SubObj
{
	public Obj m_target;
}

public class SceneCell
{
	public int m_x; // tenths
	public int m_y;
	public int m_execBlockLookId;
	public int m_execBlockLookScript;
	public string m_execBlockLookName;
	public int m_execBlockMoveId;
	public int m_execBlockMoveScript;
	public string m_execBlockMoveName;
	public int m_execBlockUseDoorId;
	public int m_execBlockUseDoorScript;
	public string m_execBlockUseDoorName;
	public int m_execBlockUseLabelId;
	public int m_execBlockUseLabelScript;
	public string m_execBlockUseLabelName;
	public int m_execBlockUseObjId;
	public int m_execBlockUseObjScript;
	public string m_execBlockUseObjName;

	public int GetX()
	{
		return m_x;
	}

	public int GetY()
	{
		return m_y;
	}
}

// what a walker does on arrival
public class Message
{
	public int m_code;
	public int m_messageId;
	public int m_scriptExecMode;
	public Player m_curPlayer;
	public SceneObj m_curScene;
	public SubObj m_subObj;
	public SceneLabel m_label;
	public SceneDoor m_door;
	public Obj m_objA;
	public Obj m_objB;
	public bool m_twice;
	public Script m_script;
	public string m_scriptName;
}
