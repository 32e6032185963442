/*
 * A hero with its scene presence and its inventory, which the bar's visible slots scroll through.
 */
using System.Collections.Generic;

public class Player
{
	public int m_ID;
	public Obj m_obj;
	public SceneObj m_curScene;
	public List<Obj> m_inventory = new List<Obj>();
	public int m_inventoryOffsetX;
	public Rectangle m_iconRc = new Rectangle();

	// the object in the visible slot under the point
	public Obj GetOfInventory(int x, int y)
	{
		for (int i = 0; i < G.game.m_nbVisibleTools; i++)
		{
			int n = m_inventoryOffsetX + i;
			if (G.game.m_buttonRc[i + 1].IsInside(x, y))
				return n < m_inventory.Count ? m_inventory[n] : null;
		}
		return null;
	}

	public void OnModifyOffsetInventory()
	{
		// Keeps the offset within 0..Count-slots: with 6 objects and 4 slots that is 0..2, and
		// with fewer objects than slots it is 0.
		m_inventoryOffsetX = System.Math.Max(0, System.Math.Min(m_inventoryOffsetX, m_inventory.Count - G.game.m_nbVisibleTools));
	}
}
