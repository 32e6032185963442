/*
 * Loads a bitmap font (atlas texture, shader material, glyph rectangles and metrics) either from
 * Resources or from a pair of asset streams, then measures strings and draws them. Both loaders
 * fill the same fields: each character of m_chars is mapped to the rectangle at the same index in
 * m_rects. StringToRect sums glyph widths in pixels. DrawString builds one quad per glyph in clip
 * space, with y pointing down, and hands the mesh to G.Render. Two meshes are used in turn.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FontType
{
	public Shader shader;
	public Texture2D texture;
	public Material material;

	public int m_textureSize;

	/// <summary>
	/// Maps each glyph character to its index in m_rects. Finish clears it, and it has to run
	/// between loads because Dictionary.Add throws on a character that is already present.
	/// </summary>
	public Dictionary<char, int> m_code2Rect = new Dictionary<char, int>();

	public int m_fontSize, m_spaceWidth, m_rectsCount;
	public string m_chars;
	public Rectangle[] m_rects;
	public float scale = 1f;

	//Components to render strings
	public int m_currentMesh;
	/// <summary>
	/// Each DrawString call fills m_meshes[m_currentMesh] and then flips the index, so the mesh
	/// queued by the previous call is not cleared by the next one.
	/// </summary>
	public Mesh[] m_meshes = new Mesh[2];
	public Vector3[] m_vertices;
	public Vector2[] m_uvs;
	public int[] m_triangles;

	public void Init()
	{
		texture = (Texture2D)Resources.Load("Textures/font", typeof(Texture2D));
		shader = Shader.Find("AGE/Text");
		material = new Material(shader);
		material.mainTexture = texture;

		// Each G.Next* call reads at ptr and moves it forward, so these reads must stay in the
		// file's field order.
		int ptr = 0;
		//read binary data
		TextAsset fontBinData = (TextAsset)Resources.Load("Texts/font", typeof(TextAsset));
		m_textureSize = G.NextInt(fontBinData.bytes, ref ptr);
		m_fontSize = G.NextShort(fontBinData.bytes, ref ptr);
		m_spaceWidth = G.NextShort(fontBinData.bytes, ref ptr);
		m_rectsCount = G.NextShort(fontBinData.bytes, ref ptr);
		m_chars = G.NextString(fontBinData.bytes, ref ptr);
		m_rects = new Rectangle[m_rectsCount];
		for (int i = 0; i < m_rectsCount; i++)
		{
			m_rects[i] = new Rectangle();
			m_rects[i].x = G.NextInt(fontBinData.bytes, ref ptr);
			m_rects[i].y = G.NextInt(fontBinData.bytes, ref ptr);
			m_rects[i].width = G.NextInt(fontBinData.bytes, ref ptr);
			m_rects[i].height = G.NextInt(fontBinData.bytes, ref ptr);
		}

		for (int i = 0; i < m_chars.Length; i++)
		{
			// Index i here is also the index into m_rects, so the glyph order in m_chars must
			// match the rectangle order.
			m_code2Rect.Add(m_chars[i], i);
		}

		for (int i = 0; i < m_meshes.Length; i++)
		{
			m_meshes[i] = new Mesh();
			m_meshes[i].MarkDynamic();
		}
	}

	public void LoadTTFont(Asset mediaAssets, Asset mediaGraphicsAssets)
	{
		// The two sizes come from mediaAssets, while the image bytes come from mediaGraphicsAssets
		// after skipping pngsize bytes.
		int pngsize = mediaAssets.ReadLittleInt32();
		int binSize = mediaAssets.ReadLittleInt32();
		mediaGraphicsAssets.Skip(pngsize);
		byte[] data = mediaGraphicsAssets.ReadBytes(binSize);
		// The 4x4 size is only a placeholder; LoadImage replaces it with the decoded image's size.
		texture = new Texture2D(4, 4, TextureFormat.RGB24, false);
		texture.LoadImage(data);
		texture.filterMode = FilterMode.Bilinear;
		texture.wrapMode = TextureWrapMode.Clamp;

		shader = Shader.Find("AGE/Text");
		material = new Material(shader);
		material.mainTexture = texture;
		
		m_textureSize = mediaAssets.ReadInt32();
		m_fontSize = mediaAssets.ReadInt16();
		m_spaceWidth = mediaAssets.ReadInt16();
		m_rectsCount = mediaAssets.ReadInt16();
		m_chars = mediaAssets.ReadString();
		m_rects = new Rectangle[m_rectsCount];
		for (int i = 0; i < m_rectsCount; i++)
		{
			m_rects[i] = new Rectangle();
			m_rects[i].x = mediaAssets.ReadInt32();
			m_rects[i].y = mediaAssets.ReadInt32();
			m_rects[i].width = mediaAssets.ReadInt32();
			m_rects[i].height = mediaAssets.ReadInt32();
		}
		
		for (int i = 0; i < m_chars.Length; i++)
		{
			m_code2Rect.Add(m_chars[i], i);
		}
		
		for (int i = 0; i < m_meshes.Length; i++)
		{
			m_meshes[i] = new Mesh();
			m_meshes[i].MarkDynamic();
		}
	}

	public void Finish()
	{
		for (int i = 0; i < m_meshes.Length; i++)
			m_meshes[i] = null;
		m_vertices = null;
		m_uvs = null;
		m_triangles = null;

		G.SafeDestroy(material);
		material = null;
		G.SafeDestroy(texture);
		texture = null;

		shader = null;
		m_rects = null;
		m_chars = string.Empty;
		m_code2Rect.Clear();

		m_rectsCount = 0;
		m_spaceWidth = 0;
		m_fontSize = 0;
		m_textureSize = 0;
	}

	public Point StringToRect(string text)
	{
		if (text.Length == 0)
			return new Point(0, 0);
		int width = 0;
		int height = 0;
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] == ' ' || text[i] == '\u0001')
			{
				width += m_spaceWidth;
				continue;
			}
			char c = text[i];
			if (!m_code2Rect.TryGetValue(c, out int rec))
			{
				width += m_spaceWidth;
				continue;
			}
			width += m_rects[rec].width;
			if (m_rects[rec].height > height)
				height = m_rects[rec].height;
		}

		
		return new Point((int)(width * scale), (int)(height * scale));
	}

	public void DrawString(string text, int x, int y, Color color, float opacity = 1f)
	{
		string[] lines = new string[] { text };
		Point[] positions = new Point[] { new Point(x, y) };
		DrawString(color, ref lines, ref positions, opacity);
	}

	public void DrawString(Color color, ref string[] lines, ref Point[] positions, float opacity = 1f)
	{
		float ratioX = G.gameRatioX;
		float width = G.game.m_screenSize.width;
		float height = G.game.m_screenSize.height;
		// Pixel sizes are turned into clip-space units, where the full screen spans 2. Example:
		// fontSize 20, scale 1, height 600 gives 20/600*2 ≈ 0.067. Horizontal values are also
		// multiplied by ratioX.
		float quadHeight = m_fontSize * scale / height * 2f;
		float quadSpace = m_spaceWidth * scale / width * 2f * ratioX;
		int totalChars = 0;
		for (int i = 0; i < lines.Length; i++)
		{
			for (int j = 0; j < lines[i].Length; j++)
			{
				// Characters missing from the map are counted here but skipped below. Array
				// entries left unused stay zero.
				if (lines[i][j] != ' ' && lines[i][j] != '\u0001')
				{
					totalChars++;
				}
			}
		}
		if (totalChars == 0)
			return;
		m_meshes[m_currentMesh].Clear(false);
		m_vertices = new Vector3[totalChars * 4];
		m_uvs = new Vector2[totalChars * 4];
		m_triangles = new int[totalChars * 6];
		int iterChars = 0;
		for (int iter = 0; iter < lines.Length; iter++)
		{
			// Example: x 400 on an 800-pixel-wide screen gives 400/800*2-1 = 0, the horizontal
			// centre, before ratioX is applied.
			float currentX = positions[iter].x / width * 2f - 1f;
			currentX *= ratioX;
			float currentY = positions[iter].y / height * 2f - 1f;
			for (int j = 0; j < lines[iter].Length; j++)
			{
				if (lines[iter][j] == ' ' || lines[iter][j] == '\u0001')
				{
					currentX += quadSpace;
					continue;
				}
				int currentVertex = iterChars * 4;
				int currentTri = iterChars * 6;
				char c = lines[iter][j];
				if (!m_code2Rect.TryGetValue(c, out int rec))
				{
					currentX += quadSpace;
					continue;
				}
				float w = m_rects[rec].width * scale / width * 2f;
				w *= ratioX;
				m_vertices[currentVertex].z = 0f;
				m_vertices[currentVertex + 1].z = 0f;
				m_vertices[currentVertex + 2].z = 0f;
				m_vertices[currentVertex + 3].z = 0f;
				m_vertices[currentVertex].x = currentX;
				// Y is negated so that larger pixel y values move down. Every quad is m_fontSize
				// tall, whatever the glyph rectangle's height.
				m_vertices[currentVertex].y = -currentY;
				m_vertices[currentVertex + 1].x = currentX + w;
				m_vertices[currentVertex + 1].y = -currentY;
				m_vertices[currentVertex + 2].x = currentX + w;
				m_vertices[currentVertex + 2].y = -(currentY + quadHeight);
				m_vertices[currentVertex + 3].x = currentX;
				m_vertices[currentVertex + 3].y = -(currentY + quadHeight);

				m_uvs[currentVertex].x = (float)m_rects[rec].x / m_textureSize;
				// Atlas rectangles are measured from the top, so v is flipped with 1 -
				// y/textureSize.
				m_uvs[currentVertex].y = 1.0f - (float)m_rects[rec].y / m_textureSize;
				m_uvs[currentVertex + 1].x = (float)m_rects[rec].Right() / m_textureSize;
				m_uvs[currentVertex + 1].y = 1.0f - (float)m_rects[rec].y / m_textureSize;
				m_uvs[currentVertex + 2].x = (float)m_rects[rec].Right() / m_textureSize;
				m_uvs[currentVertex + 2].y = 1.0f - (float)m_rects[rec].GetBottom() / m_textureSize;
				m_uvs[currentVertex + 3].x = (float)m_rects[rec].x / m_textureSize;
				m_uvs[currentVertex + 3].y = 1.0f - (float)m_rects[rec].GetBottom() / m_textureSize;
				// Two triangles, 0-1-2 and 2-3-0, cover each glyph quad.
				m_triangles[currentTri] = currentVertex;
				m_triangles[currentTri + 1] = currentVertex + 1;
				m_triangles[currentTri + 2] = currentVertex + 2;
				m_triangles[currentTri + 3] = currentVertex + 2;
				m_triangles[currentTri + 4] = currentVertex + 3;
				m_triangles[currentTri + 5] = currentVertex;
				currentX += w;
				iterChars++;
			}
		}
		m_meshes[m_currentMesh].vertices = m_vertices;
		m_meshes[m_currentMesh].uv = m_uvs;
		m_meshes[m_currentMesh].triangles = m_triangles;
		// Opacity replaces the alpha of the given color on the shared material.
		material.color = new Color(color.r, color.g, color.b, opacity);
		G.Render.AddMeshQle(m_meshes[m_currentMesh], material);
		m_currentMesh = 1 - m_currentMesh;
	}
}
