// Stand-in for the game engine (UnityEngine): camera, renderer, text mesh, colliders, audio and WWW. Nothing is drawn or heard.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5, fieldOfView = 60;

		/// Nothing is drawn.
		public void Render() { }

		/// World units per screen pixel at the plane z = 0.
		float UnitsPerPixel()
		{
			float halfHeight = orthographic ? orthographicSize : Math.Abs(transform.position.z) * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return 2 * halfHeight / Screen.height;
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
		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)));
	}

	/// A blank placeholder: images are named, not drawn.
	public class Texture : Object
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class Font : Object
	{
		public Material material = new Material();
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public class Renderer : Component
	{
		/// This renderer's own material (a copy of a prefab gets a fresh one).
		public Material material { get; } = new Material();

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
				return new Bounds(new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
			}
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public int fontSize;

		/// Size before scaling: the longest line at 0.6 * size per character, lines * size high (size 13 when fontSize is 0).
		internal Vector3 MeasuredSize()
		{
			float size = fontSize > 0 ? fontSize : 13;
			string[] lines = text.Split('\n');
			int longest = lines.Max(l => l.Length);
			return new Vector3(longest * 0.6f * size, lines.Length * size, 0);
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
		public float length => 2f;
		public bool isReadyToPlay => true;
	}

	/// Plays nothing; isPlaying is true from Play until Stop, Pause or the clip's length in game time.
	/// Play after Pause goes on from where it paused.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop;
		bool playing;
		float startedAt, pausedAt;

		public bool isPlaying => playing && clip != null && (loop || Time.time - startedAt < clip.length / pitch);
		public float time => playing ? Time.time - startedAt : pausedAt;
		public void Play() { playing = true; startedAt = Time.time - pausedAt; pausedAt = 0; }
		public void Stop() { playing = false; pausedAt = 0; }
		public void Pause() { if (playing) pausedAt = Time.time - startedAt; playing = false; }
	}

	/// Reads files: a URL here is a path, relative to the application's folder.
	public class WWW
	{
		readonly string url;
		readonly bool found;

		public WWW(string url)
		{
			this.url = url;
			found = File.Exists(Path.Combine(AppContext.BaseDirectory, url));
		}

		/// Why the request failed (no such file), or null.
		public string error => found ? null : "not found: " + url;

		/// A placeholder clip named after the file, or null when there is no such file.
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) =>
			found ? new AudioClip { name = Path.GetFileNameWithoutExtension(url) } : null;
	}
}
