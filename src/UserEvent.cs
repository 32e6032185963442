/// <summary>
/// Describes one event as a numeric type from the constants below, a target name, a parameter
/// string and its own Script; the text fields start empty rather than null.
/// </summary>
public class UserEvent
{
	public const int NONE = 0;
	public const int SELECT = 1;
	public const int SELECTEX = 2;
	public const int LABEL = 3;
	public const int DOOR = 4;
	public const int USE = 5;
	public const int USELABEL = 6;
	public const int CELLIN = 7;
	public const int CELLOUT = 8;
	public const int SPOT = 9;
	public const int POST = 10;
	public const int ENTER = 11;
	public const int EXECUTE = 12;
	public const int EXIT = 13;
	public const int LOAD = 14;
	public const int CLICK = 15;
	public const int DELAY = 16;
	public const int FADE = 17;
	public const int SHAKE = 18;
	public const int SWITCH = 19;
	public const int CINEMATIC = 20;

	/// <summary>
	/// Holds one of the constants above; its default of 0 is NONE.
	/// </summary>
	public int m_type;
	public string m_target = string.Empty;
	public string m_param = string.Empty;
	public Script m_script = new Script();

	public UserEvent()
	{
	}
}
