/// <summary>
/// Data holder pairing a parent object with a time and an x, y position.
/// </summary>
public class Taker
{
	public Obj m_parent; // parent
	public float m_time;
	public int m_x;
	public int m_y;

	public Taker()
	{
	}
}
