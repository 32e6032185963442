/*
 * Checks sprite loading, by quality and from the data folder. It also checks the world matrix and
 * UVs the graphics device sets for the game screen, backgrounds, frames, effects and side borders.
 * The device is 1280x720, where the game screen is 960 wide from x = 160.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class RenderTests : GameTest
{
	GraphicsDevice device { get { return G.graphicsDevice; } }

	[Fact]
	public void SpriteLoadsTheBlockOfItsQuality()
	{
		Sprite sprite = new Sprite { m_offset = 4, m_size = 91, m_altSize = 82 };
		sprite.Load(G.OpenAsset("media.pak"));
		Assert.Equal(64, sprite.m_texture.width);
		Assert.Equal("AGE/ALPHAPRE", sprite.m_material.shader.name);
		// Low quality reads the second, smaller block of the same sprite.
		game.m_quality = QUALITY.LOW;
		sprite.Load(G.OpenAsset("media.pak"));
		Assert.Equal(32, sprite.m_texture.width);
		sprite.Set(1, 2, 3, 4);
		Assert.Equal(2, sprite.GetY());
		sprite.Unload();
		Assert.Null(sprite.m_texture);
		// no offset: the named file in the data folder
		Application.streamingAssetsPath = Path.GetTempPath();
		File.Copy(Path.Combine(Resources.path, "Textures/font.png"), Path.Combine(Path.GetTempPath(), "sprite.png"), true);
		sprite = new Sprite { m_fileName = "sprite.png" };
		sprite.Load(null);
		Assert.Equal(256, sprite.m_texture.width);
	}

	[Fact]
	public void BackgroundLoadsHidesAndUnloads()
	{
		BackgroundSprite background = Host.hall.m_background;
		Assert.Equal(48, background.m_sprites[0].m_texture.height);
		background.SetVisible(false);
		Assert.False(background.IsVisible());
		background.Unload();
		Assert.Null(background.m_sprites[0].m_material);
	}

	[Fact]
	public void TransformsOfDeviceGameScreenAndBackground()
	{
		// 1280x720: the game screen is 960 wide, 0.75 of the device
		device.SetTransformScreen(new Rectangle(0, 0, 1024, 768));
		// m00 = 2 * 0.75, the game screen's share of the device; m03 = 160/1280*2 - 1 = -0.75, its
		// left edge.
		Assert.Equal((1.5f, -0.75f, 1f), (device.worldMat.m00, device.worldMat.m03, device.worldMat.m13));
		// In tenths, this is a half-size rect at the centre: scale 1.5 * 0.5 = 0.75, left edge
		// -0.75 + 1.5 * 0.5 = 0.
		device.SetTransformBg(new Rectangle(5120, 3840, 5120, 3840));
		Assert.Equal((0.75f, 0f, 0f), (device.worldMat.m00, device.worldMat.m03, device.worldMat.m13));
		device.SetTransform(new Rectangle(0, 0, 1280, 720));
		Assert.Equal((1.5f, -1f, 1f), (device.worldMat.m00, device.worldMat.m03, device.worldMat.m13));
	}

	[Theory]
	[InlineData(false, false, 0f, 1f, 0.5f, 1f)]
	[InlineData(true, false, 0.5f, 1f, 0.5f, 0.75f)]
	[InlineData(false, true, 0.5f, 1f, 0f, 1f)]
	[InlineData(true, true, 0.5f, 0.75f, 0.5f, 1f)]
	public void UVsRotatedAndFlipped(bool rotated, bool flipped, float u0, float v0, float u1, float v1)
	{
		// A 32x16 source on a 64x64 texture spans 0.5 in u and 0.25 in v, with v counted down from
		// 1 at the top.
		device.SetUVs(new Rectangle(0, 0, 32, 16), 64, 64, rotated, flipped);
		Assert.Equal((u0, v0, u1, v1), (device.mesh.uv[0].x, device.mesh.uv[0].y, device.mesh.uv[1].x, device.mesh.uv[1].y));
	}

	[Fact]
	public void FrameDrawsWithItsUVsThenTheDefaultOnes()
	{
		Frame frame = new Frame { m_source = new Rectangle(0, 0, 32, 16), m_sprite = Host.hall.m_background.m_sprites[0] };
		device.Draw(frame, new Rectangle(0, 0, 10240, 7680));
		Assert.Equal(1.5f, device.worldMat.m00);
		// After drawing, the mesh is back to its default UVs.
		Assert.Same(device.meshUV, device.mesh.uv);
	}

	[Fact]
	public void GridBackgroundThroughAnEffect()
	{
		Sprite left = new Sprite(), right = new Sprite { m_texture = new Texture2D(4, 4, TextureFormat.RGB24, false) };
		// Two 1024-wide cells sit side by side; the left one has no texture.
		BackgroundSprite grid = new BackgroundSprite { m_rows = 1, m_columns = 2, m_width = 2048, m_height = 768, m_sprites = new[] { left, right } };
		Effect fx = new Effect(EFFECT.GRAYSCALE);
		device.Draw(grid, game.m_screenSize, fx);
		// the last cell is the right half of the game screen
		Assert.Equal((0.75f, 0f), (device.worldMat.m00, device.worldMat.m03));
		Assert.Same(right.m_texture, fx.m_material.mainTexture);
		Assert.Equal("AGE/GRAYSCALE", fx.m_material.shader.name);
		// The garden's background fills the game screen through its grayscale effect, which gets
		// the background's texture.
		device.Draw(Host.garden.m_background, game.m_screenSize, Host.garden.m_effect);
		Assert.Equal((1.5f, -0.75f), (device.worldMat.m00, device.worldMat.m03));
		Assert.Same(Host.garden.m_background.m_sprites[0].m_texture, Host.garden.m_effect.m_material.mainTexture);
	}

	[Fact]
	public void BordersOnlyBesideANarrowerGameScreen()
	{
		Host.Frame();
		// the right border, 160 wide, drawn last
		Assert.Equal((0.1875f, 0.75f), (device.worldMat.m00, device.worldMat.m03));
		// A 1024x768 device fits the game screen exactly, so there are no borders and the last
		// drawing covers the device from -1 with scale 2.
		Host.Start(1024, 768);
		Host.Frame();
		Assert.Equal((2f, -1f), (device.worldMat.m00, device.worldMat.m03));
	}
}
