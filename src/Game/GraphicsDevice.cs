/*
 * Draws textured quads one at a time with DrawMeshNow, reusing a single unit-square mesh for every
 * draw except DrawMesh. Each Draw overload first writes the shared worldMat through one of the
 * SetTransform variants, optionally swaps the mesh UVs with SetUVs, then renders through
 * DrawMaterial, which tints, draws every pass and resets the tint. worldMat and the mesh UVs are
 * shared state, so they must be set right before each draw and the UVs restored afterwards.
 */
using UnityEngine;

public class GraphicsDevice
{
	/// <summary>
	/// The quad every Draw call renders; SetUVs and SetDefaultUVs swap its UVs between draws.
	/// </summary>
	public Mesh mesh;
	public Vector3[] meshVertices;
	public Vector2[] meshUV;
	/// <summary>
	/// Scratch buffer that SetUVs refills and assigns to the mesh on every call.
	/// </summary>
	public Vector2[] meshUVTemp;
	public int[] meshIndices;
	/// <summary>
	/// Model matrix passed to DrawMeshNow; each SetTransform variant overwrites it completely.
	/// </summary>
	public Matrix4x4 worldMat = new Matrix4x4();

	public GraphicsDevice()
	{
		// Create the vertices of the "screen" mesh
		meshVertices   = new Vector3[4];
		// Unit square with its top-left corner at the origin, extending toward +x and -y, so
		// translating to a rectangle's top-left and scaling by its size covers that rectangle.
		meshVertices[0].x =  0.0f; meshVertices[0].y =  0.0f; meshVertices[0].z = 0.0f;
		meshVertices[1].x =  1.0f; meshVertices[1].y =  0.0f; meshVertices[1].z = 0.0f;
		meshVertices[2].x =  1.0f; meshVertices[2].y = -1.0f; meshVertices[2].z = 0.0f;
		meshVertices[3].x =  0.0f; meshVertices[3].y = -1.0f; meshVertices[3].z = 0.0f;

		// Create the UVs of the "screen" mesh
		meshUV         = new Vector2[4];
		// Normal UV
		meshUV[0].x =  0.0f; meshUV[0].y = 1.0f;
		meshUV[1].x =  1.0f; meshUV[1].y = 1.0f;
		meshUV[2].x =  1.0f; meshUV[2].y = 0.0f;
		meshUV[3].x =  0.0f; meshUV[3].y = 0.0f;

		// Create the temp UVs of the "screen" mesh
		meshUVTemp         = new Vector2[4];

		// Create the indices of the "screen" mesh
		meshIndices        = new int[6];
		// Two triangles, 0-1-2 and 2-3-0, share the diagonal from vertex 0 to 2 and fill the
		// square.
		meshIndices[0] = 0; meshIndices[1] = 1; meshIndices[2] = 2;
		meshIndices[3] = 2; meshIndices[4] = 3; meshIndices[5] = 0;

		// Create the "screen" mesh
		mesh = new Mesh();
		mesh.vertices = meshVertices;
		mesh.uv = meshUV;
		mesh.triangles = meshIndices;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		mesh.Optimize();
	}

	public void SetDefaultTransform()
	{
		// Moves the top-left corner to (-1, 1) and doubles the size, so the quad spans -1..1 on x
		// and 1..-1 on y.
		worldMat.SetTRS(new Vector3(-1, 1, 0), Quaternion.identity, new Vector3(2, 2, 1));
	}

	public void SetTransform(Rectangle rc)
	{
		float sx = (float)rc.width  / G.screenSize.width  * G.gameRatioX * 2.0f;
		float sy = (float)rc.height / G.screenSize.height * 2.0f;
		Vector3 tmp = new Vector3(rc.x, rc.y, 0);
		tmp = Camera.main.ScreenToWorldPoint(tmp);
		worldMat.SetTRS(new Vector3(tmp.x, -tmp.y, 0), Quaternion.identity, new Vector3(sx, sy, 1));
	}

	public void SetTransformScreen(Rectangle rc)
	{
		// Maps a rectangle in m_screenSize pixels, y growing downward, into a space spanning
		// -gameRatioX..gameRatioX on x and 1..-1 on y. Example with width 800: rc.x 400 gives v.x
		// 0, rc.y 0 gives v.y 1, and width 400 gives sx equal to gameRatioX.
		float sx = (float)rc.width  / G.game.m_screenSize.width  * G.gameRatioX * 2.0f;
		float sy = (float)rc.height / G.game.m_screenSize.height * 2.0f;
		Vector3 v;
		v.x = (((float)rc.x) / G.game.m_screenSize.width * 2.0f - 1) * G.gameRatioX;
		v.y = (((float)-rc.y) / G.game.m_screenSize.height * 2.0f + 1);
		v.z = 0;
		worldMat.SetTRS(v, Quaternion.identity, new Vector3(sx, sy, 1));
	}

	public void SetTransformBg(Rectangle rc)
	{
		// Same mapping as SetTransformScreen, but every rectangle value is divided by 10 first, so
		// rc.x 4000 on an 800-wide screen lands at the centre.
		float sx = ((float)rc.width / 10)  / G.game.m_screenSize.width  * G.gameRatioX * 2.0f;
		float sy = ((float)rc.height / 10) / G.game.m_screenSize.height * 2.0f;
		Vector3 v;
		v.x = (((float)rc.x / 10) / G.game.m_screenSize.width * 2.0f - 1) * G.gameRatioX;
		v.y = ((float)-rc.y / 10 / G.game.m_screenSize.height * 2.0f + 1);
		v.z = 0;
		worldMat.SetTRS(v, Quaternion.identity, new Vector3(sx, sy, 1));
	}

	public void SetUVs(Rectangle rc, int width, int height, bool rotated = false, bool flipped = false)
	{
		// Converts the source pixel rectangle to normalized UVs, flipping v because v runs
		// bottom-up. Example: on a 256-high texture, rc.y 0 and height 64 give top 1.0 and bottom
		// 0.75.
		float left   = ((float)(rc.x)            / width);
		float right  = ((float)(rc.x + rc.width) / width);
		float top    = 1.0f - ((float)(rc.y)             / height);
		float bottom = 1.0f - ((float)(rc.y + rc.height) / height);

		if (rotated)
		{
			// Rotated gives each corner the UV of the next corner round the rectangle, sampling
			// the region a quarter turn round; flipped swaps left and right to mirror it.
			if (flipped)
			{
				meshUVTemp[0].Set(right, bottom);
				meshUVTemp[1].Set(right, top);
				meshUVTemp[2].Set(left,  top);
				meshUVTemp[3].Set(left,  bottom);
			}
			else
			{
				meshUVTemp[0].Set(right, top);
				meshUVTemp[1].Set(right, bottom);
				meshUVTemp[2].Set(left,  bottom);
				meshUVTemp[3].Set(left,  top);
			}
		}
		else
		{
			if (flipped)
			{
				meshUVTemp[0].Set(right, top);
				meshUVTemp[1].Set(left,  top);
				meshUVTemp[2].Set(left,  bottom);
				meshUVTemp[3].Set(right, bottom);
			}
			else
			{
				meshUVTemp[0].Set(left,  top);
				meshUVTemp[1].Set(right, top);
				meshUVTemp[2].Set(right, bottom);
				meshUVTemp[3].Set(left,  bottom);
			}
		}

		// Mesh.uv copies the array, so meshUVTemp can be refilled next call; the mesh keeps these
		// UVs until SetDefaultUVs.
		mesh.uv = meshUVTemp;
	}

	public void SetDefaultUVs()
	{
		mesh.uv = meshUV;
	}

	public void DrawBorder()
	{
		// Draws the render texture obtained for m_screenTextBound into G.gameScreenRc, clearing
		// mainTexture before the texture is released.
		SetTransform(G.gameScreenRc);
		RenderTexture newRenderTexture = G.GetTextureRender(G.game.m_screenTextBound);
		G.PushRenderTexture();
		G.imageRender.mainTexture = newRenderTexture;
		DrawMaterial(G.imageRender);
		G.imageRender.mainTexture = null;
		G.ReleaseRenderTexture(newRenderTexture);

		// Draw borders
		if (G.gameScreenRc.x > 0)
		{
			// Splits the spare width between the two side bars, giving the odd pixel to the right:
			// 25 spare pixels become 12 on the left and 13 on the right.
			int width = G.screenSize.width - G.gameScreenRc.width;
			int width1 = width / 2;
			int width2 = width / 2 + width % 2;

			SetTransform(new Rectangle(0, 0, width1, G.screenSize.height));
			DrawMaterial(G.imageBorder);
			SetTransform(new Rectangle(G.screenSize.width - width2, 0, width2, G.screenSize.height));
			DrawMaterial(G.imageBorder);
		}
	}

	public void DrawScreenFx(Texture texture, Effect fx)
	{
		SetTransformScreen(G.game.m_screenSize);
		fx.Draw(texture, G.game.m_screenSize, false);
	}

	public void Draw(Material material, Rectangle rc, float opacity = 1.0f)
	{
		SetTransformScreen(rc);
		DrawMaterial(material, opacity);
	}

	public void Draw(Texture2D texture, Effect fx, Rectangle rc)
	{
		SetTransformScreen(rc);
		fx.Draw(texture, rc, true);
	}

	public void Draw(Frame frame, Rectangle rc, float opacity = 1.0f)
	{
		// Restricts the UVs to the frame's source region for this draw only; the defaults are
		// restored so later draws sample the whole texture.
		SetTransformBg(rc);
		SetUVs(frame.m_source, frame.m_sprite.m_texture.width, frame.m_sprite.m_texture.height, frame.m_rotated, frame.m_flipped);
		DrawMaterial(frame.m_sprite.m_material, opacity);
		SetDefaultUVs();
	}

	public void Draw(BackgroundSprite sprite, Rectangle rc, Effect fx)
	{
		// With zero rows the background is a single sprite, index 0, stretched over rc.
		if (sprite.m_rows == 0)
		{
			if (fx == null)
			{
				Draw(sprite.m_sprites[0].m_material, rc, 1);
			}
			else
			{
				Draw(sprite.m_sprites[0].m_texture, fx, rc);
			}
		}
		else
		{
			// Tile size is rc scaled by 1024 over the sprite size, multiplied before dividing so
			// integer division truncates once. Example: rc.width 2048 and m_width 4096 give
			// 512-wide tiles.
			int width = 1024 * rc.width;
			int height = 1024 * rc.height;

			width = width / sprite.m_width;
			height = height / sprite.m_height;

			for (int y = 0; y < sprite.m_rows; ++y)
			{
				for (int x = 0; x < sprite.m_columns; ++x)
				{
					// Sprites are stored row-major, so tile (x, y) is index y * m_columns + x.
					int n = y * sprite.m_columns + x;
					Rectangle gridRc = new Rectangle(rc.x + x * width, rc.y + y * height, width, height);

					SetTransformScreen(gridRc);
					if (fx == null)
					{
						DrawMaterial(sprite.m_sprites[n].m_material, 1);
					}
					else
					{
						fx.Draw(sprite.m_sprites[n].m_texture, gridRc, true);
					}
				}
			}
		}
	}

	public void DrawMaterial(Material material, float opacity = 1.0f)
	{
		// A null material draws nothing. Opacity other than 1 tints the material: the
		// multiplicative mode changes only alpha, the other scales all four channels. The colour
		// is reset to opaque white afterwards so later draws with that material are untinted.
		if (material != null)
		{
			if (opacity != 1)
			{
				if (G.game.m_useMultiplicativeTint)
					material.color = new Color(1.0f, 1.0f, 1.0f, opacity);
				else
					material.color = new Color(opacity, opacity, opacity, opacity);
			}
			// Draws once per shader pass, skipping passes whose SetPass returns false.
			for (int pass = 0; pass < material.passCount; ++pass)
			{
				if (material.SetPass(pass))
					UnityEngine.Graphics.DrawMeshNow(mesh, worldMat);
			}
			if (opacity != 1)
				material.color = new Color(1,1,1,1);
		}
	}

	public void DrawMaterialPass(Material material, int pass, float opacity = 1.0f)
	{
		if (material != null)
		{
			if (opacity != 1)
			{
				if (G.game.m_useMultiplicativeTint)
					material.color = new Color(1.0f, 1.0f, 1.0f, opacity);
				else
					material.color = new Color(opacity, opacity, opacity, opacity);
			}
			if (material.SetPass(pass))
				UnityEngine.Graphics.DrawMeshNow(mesh, worldMat);
			if (opacity != 1)
				material.color = new Color(1, 1, 1, 1);
		}
	}

	public void DrawMesh(Mesh mesh, Material material)
	{
		// Draws the given mesh with the identity matrix, ignoring worldMat and the shared quad.
		for (int pass = 0; pass < material.passCount; ++pass)
		{
			if (material.SetPass(pass))
				UnityEngine.Graphics.DrawMeshNow(mesh, Matrix4x4.identity);
		}
	}
}
