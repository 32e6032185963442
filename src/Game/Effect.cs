using UnityEngine;

public class Effect
{
	public Material m_material;

	public Effect(EFFECT effect)
	{
		m_material = new Material(G.game.GetShader(effect == EFFECT.GRAYSCALE ? SHADER.GRAYSCALE : SHADER.COLORFILTER));
	}

	// draws the texture through the effect at the transform already set
	public void Draw(Texture texture, Rectangle rc, bool alpha)
	{
		m_material.mainTexture = texture;
		G.graphicsDevice.DrawMaterial(m_material);
	}
}

public class Frame
{
	public Rectangle m_source;
	public Sprite m_sprite;
	public bool m_rotated;
	public bool m_flipped;
}
