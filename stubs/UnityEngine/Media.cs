// Stand-in for the game engine's media and rendering parts: blank sprites, silent audio, and
// renderers that only hold their settings. Nothing is drawn or heard. Texture2D keeps real
// pixels so that a screenshot can be written as a valid PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Material : Object { }

	public class TextAsset : Object
	{
		readonly string content;
		public TextAsset(string text) { content = text; }
		public string text { get { return content; } }
	}

	public class Sprite : Object
	{
		/// <summary>A blank sprite of the given size in world units (one unit unless said otherwise).</summary>
		public Sprite(string name, float width = 1f, float height = 1f)
		{
			this.name = name;
			bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0));
		}
		public Bounds bounds { get; private set; }
		public Texture2D texture { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			// The pivot is ignored, so the bounds stay centred on the origin, while in Unity they
			// move with the pivot; at 100 pixels a unit, a 200 by 100 rect gives a 2 by 1 sprite.
			Sprite s = new Sprite("Sprite", rect.width / 100f, rect.height / 100f);
			s.texture = texture;
			return s;
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name, float length = 0f) { this.name = name; this.length = length; }
		public float length { get; private set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public float volume = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// This stays true until Stop is called, whereas in Unity it turns false once a clip that
		/// does not loop has ended.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		/// <summary>Prints the clip's name, as nothing can be heard.</summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (!mute && clip != null) Engine.Out.WriteLine("[sound] " + clip.name);
		}
	}

	public class Animator : Behaviour
	{
		public void Play(string stateName) { }
	}

	public class Animation : Behaviour
	{
		/// <summary>
		/// This always reports success, unlike Unity, which returns false when there is no default
		/// clip to play.
		/// </summary>
		public bool Play() { return true; }
	}

	public class Renderer : Component
	{
		public Material material;
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[2];
		public bool useWorldSpace = true;
		public float startWidth, endWidth;
		public Color startColor = Color.white, endColor = Color.white;
		public int positionCount
		{
			get { return points.Length; }
			set { Array.Resize(ref points, value); }
		}
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
		public Vector3 GetPosition(int index) { return points[index]; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Texture2D : Texture
	{
		Color32[] pixels;
		public Texture2D(int width, int height) { Resize(width, height); }
		void Resize(int w, int h)
		{
			width = w;
			height = h;
			pixels = new Color32[w * h];
		}
		/// <summary>Reads the active render target, which this stand-in never draws: the pixels come out black.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color32(0, 0, 0, 255);
		}
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[y * width + x];
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			Put(ihdr, 0, width);
			Put(ihdr, 4, height);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		/// <summary>Takes the size from a PNG's header; the picture itself is not decoded.</summary>
		public bool LoadImage(byte[] data)
		{
			// Only the first two signature bytes are checked, so a JPEG, which Unity would load,
			// gives false here.
			if (data == null || data.Length < 24 || data[0] != 137 || data[1] != 80) return false;
			Resize(Get(data, 16), Get(data, 20));
			return true;
		}

		static void Put(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static int Get(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4];
			Put(len, 0, data.Length);
			s.Write(len, 0, 4);
			byte[] body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			Array.Copy(data, 0, body, 4, data.Length);
			s.Write(body, 0, body.Length);
			byte[] crc = new byte[4];
			Put(crc, 0, (int)Crc(body));
			s.Write(crc, 0, 4);
		}

		static uint Crc(byte[] data)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}
	}

	/// <summary>Loads a local file (a path or a file:// address); any other address fails, as there is no network.</summary>
	public class WWW : IDisposable
	{
		public WWW(string url)
		{
			this.url = url;
			try
			{
				string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
				if (url.Contains("://") && !url.StartsWith("file://")) throw new IOException("no network");
				bytes = File.ReadAllBytes(path);
				texture = new Texture2D(2, 2);
				if (!texture.LoadImage(bytes)) { texture = null; error = "not an image"; }
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}
		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public Texture2D texture { get; private set; }
		/// <summary>
		/// The file is read in the constructor, so the request is finished at once, whereas in
		/// Unity it loads over later frames.
		/// </summary>
		public bool isDone { get { return true; } }
		public void Dispose() { }
	}

	public class Camera : Behaviour
	{
		public RenderTexture targetTexture;
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}
		/// <summary>A 480 x 854 pixel screen at 100 pixels a unit, centred on the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - 240f) / 100f, c.y + (p.y - 427f) / 100f, c.z + p.z);
		}
		public void Render() { }
	}
}
