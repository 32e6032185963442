/// <summary>
/// A rectangle in integer coordinates. IsInside counts the left and top edges but not the right and
/// bottom, so a 64-wide box at x 0 holds 0 to 63.
/// </summary>
public class Rectangle
{
	public int x;
	public int y;
	public int width;
	public int height;

	public Rectangle()
	{
	}

	public Rectangle(int x, int y, int w, int h)
	{
		Set(x, y, w, h);
	}

	public void Set(int x, int y, int w, int h)
	{
		this.x = x;
		this.y = y;
		width = w;
		height = h;
	}

	public bool IsInside(int px, int py)
	{
		return px >= x && px < Right() && py >= y && py < GetBottom();
	}

	public int Right()
	{
		return x + width;
	}

	public int GetBottom()
	{
		return y + height;
	}
}

public struct Point
{
	public int x;
	public int y;

	public Point(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
}
