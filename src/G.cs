/*
 * Shared state for the whole game: the Game, the graphics device and render queue, the audio
 * loader and the data file names. It places the game screen on the device, centred at full height.
 * It also reads big-endian numbers and length-prefixed strings from pack bytes, each reader moving
 * ptr past what it read. GetTextureRender copies part of the game screen into a temporary texture,
 * which ReleaseRenderTexture gives back.
 */
using UnityEngine;
using System.IO;
using System.Text;

public static class G
{
	public static Game game;
	public static GraphicsDevice graphicsDevice;
	public static RenderQueue Render;
	public static AudioLoader audioLoader;
	public static Material imageRender;
	public static Material imageBorder;

	public static string sfxFile = "sounds.pak";
	public static string voicePath = "Voices/";
	public static string musicPath = "Music/";
	public static string cinematicPath = "Cinematics/";
	public static string audioExt = ".wav";

	static System.Random s_random = new System.Random();

	public static string dataPath { get { return Application.streamingAssetsPath; } }

	// the device
	public static Rectangle screenSize { get { return new Rectangle(0, 0, Screen.width, Screen.height); } }

	// the game screen, centred on the device at full height
	public static Rectangle gameScreenRc
	{
		get
		{
			// With a 1280x720 device and a 1024x768 game, width = 720*1024/768 = 960 and x =
			// (1280-960)/2 = 160; integer division drops any fraction.
			int width = Screen.height * game.m_screenSize.width / game.m_screenSize.height;
			return new Rectangle((Screen.width - width) / 2, 0, width, Screen.height);
		}
	}

	/// <summary>
	/// 960/1280 = 0.75 in that case, and 1 when the device has the game's shape.
	/// </summary>
	public static float gameRatioX { get { return (float)gameScreenRc.width / Screen.width; } }

	public static int Compare(string a, string b)
	{
		return string.Compare(a, b, System.StringComparison.OrdinalIgnoreCase);
	}

	public static int Random(int n)
	{
		return s_random.Next(n);
	}

	// big-endian
	public static int NextInt(byte[] data, ref int ptr)
	{
		// Bytes 00 00 01 02 give 258; a first byte of 0x80 or more gives a negative value.
		int value = data[ptr] << 24 | data[ptr + 1] << 16 | data[ptr + 2] << 8 | data[ptr + 3];
		ptr += 4;
		return value;
	}

	public static int NextShort(byte[] data, ref int ptr)
	{
		// The short cast sign-extends, so FF FE gives -2. NextString masks that back to 65534,
		// which lets lengths run up to 65535.
		int value = (short)(data[ptr] << 8 | data[ptr + 1]);
		ptr += 2;
		return value;
	}

	// a 16-bit byte length, then UTF-8
	public static string NextString(byte[] data, ref int ptr)
	{
		int length = NextShort(data, ref ptr) & 0xffff;
		string value = Encoding.UTF8.GetString(data, ptr, length);
		ptr += length;
		return value;
	}

	public static void SafeDestroy(Object obj)
	{
		if (obj != null)
			Object.Destroy(obj);
	}

	public static Asset OpenAsset(string name)
	{
		string path = Path.Combine(dataPath, name);
		// Gives null when the file is missing.
		return File.Exists(path) ? new Asset(File.ReadAllBytes(path)) : null;
	}

	// a temporary texture of rc's size holding that part of the game screen, which the device shows over gameScreenRc
	public static RenderTexture GetTextureRender(Rectangle rc)
	{
		RenderTexture texture = RenderTexture.GetTemporary(rc.width, rc.height);
		Rectangle size = game.m_screenSize;
		// Scale and offset are fractions of the device. The offset's y counts up from the bottom,
		// hence 1 minus the rect's bottom.
		Graphics.Blit(RenderTexture.active, texture,
			new Vector2((float)rc.width / size.width * gameRatioX, (float)rc.height / size.height),
			new Vector2((gameScreenRc.x + (float)rc.x / size.width * gameScreenRc.width) / Screen.width, 1 - (float)rc.GetBottom() / size.height));
		return texture;
	}

	// the device screen is the target again
	public static void PushRenderTexture()
	{
		RenderTexture.active = null;
	}

	public static void ReleaseRenderTexture(RenderTexture texture)
	{
		RenderTexture.ReleaseTemporary(texture);
	}
}
