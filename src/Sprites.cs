/// <summary>
/// Groups a set of sprites and passes loading, unloading and visibility on to each one in turn.
/// </summary>
public class BackgroundSprite
{
	public int m_columns;
	public int m_rows;
	public int m_width;
	public int m_height;
	/// <summary>
	/// No constructor fills this; it must be assigned before any method is called.
	/// </summary>
	public Sprite[] m_sprites; // array

	public BackgroundSprite()
	{
	}

	public void Load(Asset asset)
	{
		for (int i = 0; i < m_sprites.Length; i++) {
			m_sprites[i].Load(asset);
		}
	}

	public void Unload()
	{
		for (int i = 0; i < m_sprites.Length; i++) {
			m_sprites[i].Unload();
		}
	}

	public int GetCount()
	{
		return m_sprites.Length;
	}

	public void SetVisible(bool visible)
	{
		for (int i = 0; i < m_sprites.Length; i++) {
			m_sprites[i].m_visible = visible;
		}
	}

	public bool IsVisible()
	{
		// Needs at least one sprite; the first one stands for the group, which holds after
		// SetVisible.
		return m_sprites[0].m_visible;
	}
}
