/*
 * Holds one image, read from a loose file or a packed asset, with its screen rectangle. Load
 * replaces the previous texture and material, Unload destroys them, and the Set overloads only
 * move or resize m_rect.
 */
using UnityEngine;
using System.IO;

public class Sprite
{
	public int m_offset; // file offset
	public int m_size; // file size
	public string m_fileName = string.Empty; // file name
	public int m_altSize; // file size
	public int m_extra1;
	public int m_extra2;
	public PACKGROUP m_group;
	public string m_uri = string.Empty; // uri
	public Rectangle m_rect = new Rectangle();
	public bool m_visible = true;
	public Texture2D m_texture;
	public Material m_material;

	public Sprite()
	{
	}

	public void Load(Asset asset)
	{
		byte[] buf = null;
		// An offset of zero means a separate file under G.dataPath, and with no file name the old
		// texture is kept.
		if (m_offset == 0) {
			if (m_fileName.Length == 0) {
				return;
			}
			buf = File.ReadAllBytes(Path.Combine(G.dataPath, m_fileName));
		} else if (G.game.m_quality == QUALITY.HIGH) {
			asset.Seek(m_offset);
			buf = asset.ReadBytes(m_size);
		} else {
			// The lower-quality image is stored right after the high-quality one, so it starts at
			// m_offset + m_size and is m_altSize bytes long.
			asset.Seek(m_offset + m_size);
			buf = asset.ReadBytes(m_altSize);
		}

		G.SafeDestroy(m_material);
		m_material = null;
		G.SafeDestroy(m_texture);
		m_texture = null;
		// 4x4 is only a starting size, since LoadImage resizes the texture to the decoded image.
		m_texture = new Texture2D(4, 4, TextureFormat.RGB24, false);
		m_texture.LoadImage(buf);
		m_texture.filterMode = FilterMode.Bilinear;
		m_texture.wrapMode = TextureWrapMode.Clamp;

		m_material = new Material(G.game.GetShader(G.game.m_alphaPost ? SHADER.ALPHAPOST : SHADER.ALPHAPRE));
		m_material.mainTexture = m_texture;
		m_material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}

	public void Unload()
	{
		G.SafeDestroy(m_material);
		m_material = null;
		G.SafeDestroy(m_texture);
		m_texture = null;
	}

	public void Set(int x, int y)
	{
		m_rect.x = x;
		m_rect.y = y;
	}

	public void Set(int x, int y, int w, int h)
	{
		m_rect.x = x;
		m_rect.y = y;
		m_rect.width = w;
		m_rect.height = h;
	}

	public void Set(Rectangle rc)
	{
		m_rect.x= rc.x;
		m_rect.y= rc.y;
		m_rect.width = rc.width;
		m_rect.height = rc.height;
	}

	public int GetX()
	{
		return m_rect.x;
	}

	public int GetY()
	{
		return m_rect.y;
	}
}
