// Stand-in for the Unity engine: only the members that the game, its start and the example call.
// It draws nothing; the host (the example or a test) sets the screen, the time, the touches and the paths.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Object
	{
		public string name = string.Empty;

		/// <summary>
		/// Does nothing in this stub; Unity destroys the object at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
		}
	}

	public class Component : Object
	{
	}

	public class MonoBehaviour : Component
	{
	}

	public class GameObject : Object
	{
		static List<GameObject> s_objects = new List<GameObject>();
		public List<Component> m_components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			// A new object drops any earlier one of the same name, so Find gives the latest; Unity
			// keeps them all.
			s_objects.RemoveAll(o => o.name == name);
			s_objects.Add(this);
		}

		public static GameObject Find(string name)
		{
			return s_objects.Find(o => o.name == name);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			m_components.Add(component);
			return component;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	public static class Application
	{
		public static string streamingAssetsPath = string.Empty;
		public static bool isQuitting;

		public static void Quit()
		{
			isQuitting = true;
		}
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		public static Touch[] touches = new Touch[0];

		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public void Set(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity;
	}

	public struct Matrix4x4
	{
		public float m00, m11, m22, m03, m13, m23, m33;

		public static Matrix4x4 identity { get { Matrix4x4 m = new Matrix4x4(); m.SetTRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(1, 1, 1)); return m; } }

		// rotation is left out: the game only ever passes the identity
		public void SetTRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			m00 = s.x; m11 = s.y; m22 = s.z;
			m03 = pos.x; m13 = pos.y; m23 = pos.z;
			m33 = 1;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public class Camera
	{
		public static Camera main = new Camera();

		// device pixels to [-1, 1]
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return new Vector3(p.x / Screen.width * 2 - 1, p.y / Screen.height * 2 - 1, p.z);
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public Vector2[] uv;
		public int[] triangles;

		public void Clear(bool keepVertexLayout)
		{
			vertices = null;
			uv = null;
			triangles = null;
		}

		public void RecalculateNormals() {}
		public void RecalculateBounds() {}
		public void Optimize() {}
		public void MarkDynamic() {}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			// Any name gives a shader in this stub; Unity's Find gives null for a shader it cannot
			// find.
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Color color = new Color(1, 1, 1, 1);
		public int passCount = 1;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public bool SetPass(int pass)
		{
			return pass < passCount;
		}
	}

	public enum TextureFormat { RGB24 }
	public enum FilterMode { Point, Bilinear }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		public int width, height;
		public FilterMode filterMode;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}

		// reads the size from a PNG's header
		public bool LoadImage(byte[] data)
		{
			// Only a PNG's width and height are read; Unity decodes the pixels and takes JPG too.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
				return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public static RenderTexture GetTemporary(int width, int height)
		{
			return new RenderTexture { width = width, height = height };
		}

		public static void ReleaseTemporary(RenderTexture texture)
		{
		}
	}

	public static class Graphics
	{
		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) {}
		/// <summary>
		/// Draws nothing, unlike Unity, which copies the source into dest.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Vector2 scale, Vector2 offset) {}
	}

	public class TextAsset : Object
	{
		public byte[] bytes;
	}

	public static class Resources
	{
		public static string path = string.Empty;

		// <path>/<name>.png for a texture, <path>/<name>.bytes for a text asset; null when missing
		public static Object Load(string name, Type type)
		{
			string file = Path.Combine(path, name) + (type == typeof(Texture2D) ? ".png" : ".bytes");
			if (!File.Exists(file))
				return null;
			byte[] data = File.ReadAllBytes(file);
			if (type != typeof(Texture2D))
				return new TextAsset { name = name, bytes = data };
			Texture2D texture = new Texture2D(4, 4, TextureFormat.RGB24, false);
			texture.LoadImage(data);
			return texture;
		}
	}

	public class AudioClip : Object
	{
		public int samples, channels, frequency;
		public float[] data;

		public float length { get { return (float)samples / frequency; } }

		public static AudioClip Create(string name, int samples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = samples, channels = channels, frequency = frequency };
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			this.data = data;
			return true;
		}
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1, spatialBlend;
		float m_start = -1;

		// playing from Play() until Stop(), or until the clip's length has passed
		public bool isPlaying { get { return m_start >= 0 && (loop || Time.time < m_start + clip.length); } }

		public void Play()
		{
			m_start = Time.time;
		}

		public void Stop()
		{
			m_start = -1;
		}
	}

	// reads a file:// url at once
	public class WWW
	{
		public string url;
		public string error;
		public byte[] bytes;
		public bool isDone = true;

		/// <summary>
		/// Reads the file at once and is done at once; Unity loads in the background until isDone.
		/// </summary>
		public WWW(string url)
		{
			this.url = url;
			string file = url.Substring("file://".Length);
			if (File.Exists(file))
				bytes = File.ReadAllBytes(file);
			else
				error = "missing " + file;
		}

		// channels, frequency and samples from a canonical PCM WAV header
		public AudioClip GetAudioClip(bool threeD, bool stream)
		{
			int channels = BitConverter.ToInt16(bytes, 22);
			int bits = BitConverter.ToInt16(bytes, 34);
			int size = BitConverter.ToInt32(bytes, 40);
			return AudioClip.Create(url, size / (channels * bits / 8), channels, BitConverter.ToInt32(bytes, 24), stream);
		}
	}
}
