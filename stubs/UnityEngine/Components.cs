// Stand-in for the game engine (UnityEngine): camera, renderer, text mesh, colliders, audio and WWW. Nothing is drawn or heard.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5, fieldOfView = 60, depth;
		public int cullingMask = -1;
		/// How many times Render() was called (nothing is drawn).
		[NonSerialized] public int renderCount;

		public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
		public void Render() => renderCount++;

		/// World units per screen pixel at the plane z = 0.
		float UnitsPerPixel()
		{
			float halfHeight = orthographic ? orthographicSize : Math.Abs(transform.position.z) * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return 2 * halfHeight / Math.Max(1, Screen.height);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float u = UnitsPerPixel();
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * u, c.y + (p.y - Screen.height / 2f) * u, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			float u = UnitsPerPixel();
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / u + Screen.width / 2f, (w.y - c.y) / u + Screen.height / 2f, w.z - c.z);
		}
		/// A ray straight along +z through the screen point (flat hit tests).
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 w = ScreenToWorldPoint(new Vector3(p.x, p.y, 0));
			return new Ray(w, new Vector3(0, 0, 1));
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	/// A blank texture of the given size.
	public class Texture2D : Texture
	{
		public Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { }
		public Material(Material source)
		{
			name = source.name; color = source.color; mainTexture = source.mainTexture;
		}
	}

	public class Font : Object
	{
		public Material material = new Material();
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material();
		[NonSerialized] bool ownMaterial;

		/// This renderer's own material, copied from the shared one on first use as the engine does.
		public Material material
		{
			get
			{
				if (!ownMaterial && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); ownMaterial = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}

		/// World bounds: a TextMesh's text measured at 0.6 * fontSize per character (fontSize high),
		/// otherwise a unit square; both scaled by the transform's lossy scale.
		public Bounds bounds
		{
			get
			{
				Vector3 size = Vector3.one;
				TextMesh mesh = GetComponent<TextMesh>();
				if (mesh != null) size = mesh.MeasuredSize();
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
			}
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public float characterSize = 1, lineSpacing = 1;
		public Color color = Color.white;

		/// Size before scaling: the longest line at 0.6 * size per character, lines * size high (size 13 when fontSize is 0).
		internal Vector3 MeasuredSize()
		{
			float size = (fontSize > 0 ? fontSize : 13) * characterSize;
			string[] lines = (text ?? "").Split('\n');
			int longest = lines.Max(l => l.Length);
			return new Vector3(longest * 0.6f * size, lines.Length * size * lineSpacing, 0);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one, center;
	}

	/// A placeholder clip: silent, of a fixed length, ready at once.
	public class AudioClip : Object
	{
		public float length { get; internal set; } = 1f;
		public bool isReadyToPlay { get; internal set; } = true;
	}

	/// Plays nothing; isPlaying is true from Play until Stop, Pause or the clip's length in game time.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop;
		[NonSerialized] bool playing;
		[NonSerialized] float startedAt, pausedAt;

		public bool isPlaying => playing && clip != null && (loop || Time.time - startedAt < clip.length / Math.Max(0.01f, Math.Abs(pitch)));
		public float time => playing ? Time.time - startedAt : pausedAt;
		public void Play() { playing = true; startedAt = Time.time; }
		public void Stop() { playing = false; pausedAt = 0; }
		public void Pause() { if (playing) pausedAt = Time.time - startedAt; playing = false; }
	}

	/// Reads file:// URLs and plain paths; other URLs fail with an error (no network here).
	public class WWW : YieldInstruction
	{
		public string url { get; }
		public string error { get; }
		public byte[] bytes { get; } = new byte[0];
		public bool isDone => true;
		public string text => System.Text.Encoding.UTF8.GetString(bytes);

		public WWW(string url)
		{
			this.url = url;
			string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url.Contains("://") ? null : Path.Combine(AppContext.BaseDirectory, url);
			if (path == null) error = "no network in the engine stand-in: " + url;
			else if (!File.Exists(path)) error = "file not found: " + path;
			else bytes = File.ReadAllBytes(path);
		}

		/// A placeholder clip named after the URL, or null when the request failed.
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) =>
			error != null ? null : new AudioClip { name = Path.GetFileNameWithoutExtension(url) };
	}
}
