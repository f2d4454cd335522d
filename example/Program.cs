using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UObject = UnityEngine.Object;

public static class Program
{
	public static int Main(string[] args)
	{
		if (!Start(args)) return 2;
		Player.Run(Console.In, Console.Out);
		return 0;
	}

	/// Reads the options, sets the platform (iphone, android, osx, windows, linux) and boots.
	public static bool Start(string[] args)
	{
		int width = 768, height = 1024;
		string data = "playdata";
		for (int i = 0; i < args.Length; i++)
		{
			string[] size = args[i] == "--screen" && i + 1 < args.Length ? args[++i].ToLowerInvariant().Split('x') : null;
			if (size != null && size.Length == 2 && int.TryParse(size[0], out width) && int.TryParse(size[1], out height) && width > 0 && height > 0) continue;
			if (size == null && args[i] == "--data" && i + 1 < args.Length) { data = args[++i]; continue; }
			if (size == null && args[i] == "--platform" && i + 1 < args.Length
				&& (Enum.TryParse(args[i + 1] + "Player", true, out RuntimePlatform platform) || Enum.TryParse(args[i + 1], true, out platform)))
			{
				Application.platform = platform;
				i++;
				continue;
			}
			Console.Error.WriteLine("usage: Example [--screen WIDTHxHEIGHT] [--data DIR] [--platform NAME]   (commands on standard input)");
			return false;
		}
		Player.Boot(width, height, data);
		return true;
	}
}

/// <summary>
/// Plays the game as the engine would: loads scene 0, turns typed commands into touches, drags,
/// waits and settings, and prints what a player would see.
/// </summary>
public static class Player
{
	/// Game time let pass after each touch, so fades, loads and pops settle.
	public static float settleTime = 1.5f;

	public static void Boot(int width, int height, string dataDirectory)
	{
		Screen.SetResolution(width, height, true);
		Application.persistentDataPath = Path.GetFullPath(dataDirectory);
		Scenes.RegisterAll();
		Application.LoadLevel(0);
		EngineHost.Advance(2);
	}

	/// Runs commands, each echoed, until quit or the end of input (which quits the same way).
	public static void Run(TextReader input, TextWriter output)
	{
		string line;
		while ((line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			output.WriteLine("> " + line);
			if (line == "quit") break;
			Execute(line, output);
		}
		EngineHost.Quit();
	}

	static bool Number(string s, out float f) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);

	/// One command other than quit.
	public static void Execute(string line, TextWriter output)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Substring(words[0].Length).Trim();
		GameObject target = null;
		float dx = 0, dy = 0, seconds = 0;
		int n;
		if (words[0] == "show") { Show(output); return; }
		if (words[0] == "wait" && Number(rest, out seconds)) { Settle(seconds); return; }
		// The game goes to the background (OnApplicationPause(true)) and comes back.
		if (line == "pause") { EngineHost.Pause(true); Settle(settleTime); EngineHost.Pause(false); return; }
		if (words[0] == "pref" && words.Length >= 3)
		{
			string value = rest.Substring(words[1].Length).Trim();
			if (int.TryParse(value, out n)) PlayerPrefs.SetInt(words[1], n);
			else if (value.Contains('.') && Number(value, out float f)) PlayerPrefs.SetFloat(words[1], f);
			else PlayerPrefs.SetString(words[1], value);
			return;
		}
		if (words[0] == "tap" && words.Length > 1) target = Find(rest);
		else if (words[0] == "hold" && words.Length > 2 && Number(words[words.Length - 1], out seconds))
			target = Find(rest = string.Join(" ", words.Skip(1).Take(words.Length - 2)));
		else if (words[0] == "drag" && words.Length > 3 && Number(words[words.Length - 2], out dx) && Number(words[words.Length - 1], out dy))
			target = Find(rest = string.Join(" ", words.Skip(1).Take(words.Length - 3)));
		else if (words[0] == "swipe" && new[] { "left", "right", "up", "down" }.Contains(rest))
		{
			target = Find(rest = "GestureArea");
			dx = words[1] == "left" ? -200 : words[1] == "right" ? 200 : 0;
			dy = words[1] == "down" ? -200 : words[1] == "up" ? 200 : 0;
		}
		else if (words[0] == "link" && int.TryParse(rest, out n))
		{
			List<BBStoryLinkAction> links = VisibleLinks();
			if (n < 1 || n > links.Count) { output.WriteLine("no link " + n + " on this page (" + links.Count + " links)"); return; }
			target = links[n - 1].gameObject;
		}
		else if (words[0] == "popup" && int.TryParse(rest, out n))
		{
			BBUIPopupPanel panel = UObject.FindObjectOfType<BBUIPopupPanel>();
			if (panel == null || !panel.isShowing || n < 1 || n > panel.buttons.Length || !panel.buttons[n - 1].gameObject.activeInHierarchy)
			{
				output.WriteLine("no popup button " + n);
				return;
			}
			target = panel.buttons[n - 1].gameObject;
		}
		else
		{
			output.WriteLine("cannot read: " + line + "  (tap NAME, hold NAME SECONDS, drag NAME DX DY, swipe left|right|up|down, link N, popup N, wait SECONDS, pause, pref KEY VALUE, show, quit)");
			return;
		}
		if (target == null) { output.WriteLine("no object named " + rest); return; }
		if (words[0] == "swipe") Drag(target, new Vector3(Screen.width / 2f, Screen.height / 2f, 0), new Vector2(dx, dy));
		else if (words[0] == "drag") Drag(target, ScreenPoint(target), new Vector2(dx, dy));
		else Tap(target, words[0] == "hold" ? seconds : 0);
		Settle(settleTime);
	}

	// ---------------------------------------------------------------- frames and sounds

	/// Sounds started since the last show (an effect is over before a touch has settled).
	static readonly List<string> heard = new List<string>();
	static readonly Dictionary<AudioSource, float> playedFor = new Dictionary<AudioSource, float>();

	/// One frame, noting each sound that started in it (a muted source is not heard).
	static void Frame()
	{
		EngineHost.Step();
		foreach (AudioSource a in UObject.FindObjectsOfType<AudioSource>())
		{
			bool started = a.isPlaying && (!playedFor.TryGetValue(a, out float before) || a.time < before);
			playedFor[a] = a.isPlaying ? a.time : float.MaxValue;
			if (started && a.volume > 0) heard.Add(a.clip.name);
		}
	}

	static void Settle(float seconds)
	{
		float end = Time.time + seconds - EngineHost.frameTime * 0.5f;
		do Frame(); while (Time.time < end);
	}

	// ---------------------------------------------------------------- touches

	static IEnumerable<GameObject> ActiveObjects() => UObject.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>();

	static bool Visible(GameObject g) => Math.Abs(g.transform.lossyScale.x) > 0.01f && Math.Abs(g.transform.lossyScale.y) > 0.01f;

	/// An active, visible object by name ("(Clone)" may be left out); "NAME#2" is the second one.
	public static GameObject Find(string name)
	{
		int hash = name.LastIndexOf('#'), index = 1;
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
		else index = 1;
		List<GameObject> found = ActiveObjects().Where(g => g.name == name && Visible(g)).ToList();
		if (found.Count == 0) found = ActiveObjects().Where(g => g.name == name + "(Clone)" && Visible(g)).ToList();
		return found.Skip(index - 1).FirstOrDefault();
	}

	/// Where the object is on the screen, through the camera its button casts rays from: its
	/// collider's centre, or another point of it where no other button would take the touch were
	/// the object gone (a button that hides itself leaves what is under it to the next one).
	public static Vector3 ScreenPoint(GameObject g)
	{
		Camera camera = g.GetComponent<BBStandaloneButton>()?.raycastCamera;
		if (camera == null) camera = GameObject.Find("UICamera")?.GetComponent<Camera>();
		BoxCollider box = g.GetComponent<BoxCollider>();
		if (camera == null) return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		if (box == null) return camera.WorldToScreenPoint(g.transform.position);
		Vector3 centre = camera.WorldToScreenPoint(box.transform.TransformPoint(box.center));
		bool wasEnabled = box.enabled;
		box.enabled = false;
		try
		{
			foreach (float fy in new[] { 0f, 0.4f, -0.4f })
				foreach (float fx in new[] { 0f, -0.4f, 0.4f })
				{
					Vector3 p = camera.WorldToScreenPoint(box.transform.TransformPoint(box.center + new Vector3(box.size.x * fx, box.size.y * fy, 0)));
					if (p.x >= 0 && p.y >= 0 && p.x <= Screen.width && p.y <= Screen.height && !UObject.FindObjectsOfType<BBStandaloneButton>().Any(b =>
						b.raycastCamera != null && Physics.Raycast(b.raycastCamera.ScreenPointToRay(p), out RaycastHit hit, float.PositiveInfinity, b.cullingMask)
						&& hit.collider.gameObject == b.gameObject)) return p;
				}
		}
		finally { box.enabled = wasEnabled; }
		return centre;
	}

	/// A touch: a mouse press and release at the object's screen point, which BBStandaloneButton
	/// relays as doTouchUp, with the toolkit's OnPress(true) before, OnPress(false) and OnClick after;
	/// held for the given game time between the two.
	public static void Tap(GameObject g, float held = 0)
	{
		Vector3 point = ScreenPoint(g);
		Input.SetMousePosition(point);
		Input.SetMouseButton(0, true);
		UICamera.Press(g, point);
		Frame();
		if (held > 0) Settle(held);
		Input.SetMouseButton(0, false);
		Frame();
		if (g != null) UICamera.Release(g, point);
	}

	/// A drag through the toolkit: press, four moves (OnDrag), lift; a moved touch is no click.
	public static void Drag(GameObject g, Vector3 start, Vector2 delta)
	{
		UICamera.Press(g, start);
		Frame();
		for (int i = 1; i <= 4; i++)
		{
			UICamera.Move(g, (Vector2)start + delta * (i / 4f));
			Frame();
		}
		UICamera.Release(g, (Vector2)start + delta);
		Frame();
	}

	// ---------------------------------------------------------------- what the player sees

	/// The visible page's lines in reading order (by column in landscape, then top down), each
	/// with its words and numbered link buttons; links are numbered as VisibleLinks gives them.
	static List<(int column, string text)> PageLines(out List<BBStoryLinkAction> links)
	{
		links = new List<BBStoryLinkAction>();
		List<(int, string)> result = new List<(int, string)>();
		Camera camera = UObject.FindObjectOfType<BBPageFlipper>()?.pageCamera;
		if (camera == null) return result;
		float left = camera.ScreenToWorldPoint(Vector3.zero).x, right = camera.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x;
		var lines = UObject.FindObjectsOfType<BBMultiPassLayoutLine>()
			.Where(l => l.transform.position.x + l.width >= left && l.transform.position.x <= right)
			.Select(l => (line: l, column: Screen.width > Screen.height && l.transform.position.x + l.width / 2 > (left + right) / 2 ? 1 : 0))
			.OrderBy(l => l.column).ThenByDescending(l => l.line.transform.position.y).ThenBy(l => l.line.transform.position.x);
		// Empty lines draw nothing and one the layout skipped stays wherever it was, so a blank is
		// shown where the gap to the line above holds an empty line (content lines advance by their
		// height and half a line height, an empty line by half a line height more).
		float halfLine = (BBLinePool.instance != null ? BBLinePool.instance.lineHeight : 20) / 2;
		(int column, float bottom) previous = (-1, 0);
		foreach (var entry in lines)
		{
			List<string> words = new List<string>();
			foreach (Transform item in entry.line.transform.Cast<Transform>().Where(t => t.gameObject.activeInHierarchy).OrderBy(t => t.localPosition.x))
			{
				BBStoryLinkAction link = item.GetComponent<BBStoryLinkAction>();
				BBInlineImage image = item.GetComponent<BBInlineImage>();
				if (link != null) { links.Add(link); words.Add("[" + links.Count + "]"); }
				else if (image != null) words.Add("[image " + image.imageName + "]");
				else if (item.GetComponent<TextMesh>() != null) words.Add(item.GetComponent<TextMesh>().text);
			}
			if (words.Count == 0) continue;
			float top = entry.line.transform.position.y;
			if (previous.column == entry.column && previous.bottom - top > halfLine / 2) result.Add((entry.column, ""));
			previous = (entry.column, top - entry.line.height - halfLine);
			result.Add((entry.column, string.Join(" ", words)));
		}
		return result;
	}

	public static List<BBStoryLinkAction> VisibleLinks()
	{
		PageLines(out List<BBStoryLinkAction> links);
		return links;
	}

	/// The visible text of a label or text mesh on the object, or null.
	static string Text(GameObject g)
	{
		UILabel label = g.GetComponent<UILabel>();
		string text = label != null ? label.text : g.GetComponent<TextMesh>()?.text;
		if (string.IsNullOrEmpty(text) || !g.activeInHierarchy || !Visible(g) || (label != null && label.color.a <= 0)) return null;
		return text.Replace("\n", " / ");
	}

	static bool Under(Transform t, Transform ancestor) => t != null && (t == ancestor || Under(t.parent, ancestor));

	/// Prints the scene, the visible page with its links, the page marker, the texts shown, the
	/// buttons (with their captions) and an open popup with its buttons.
	public static void Show(TextWriter output)
	{
		output.WriteLine("scene: " + Application.loadedLevelName);
		List<(int column, string text)> lines = PageLines(out List<BBStoryLinkAction> links);
		BBPageMarkerController marker = UObject.FindObjectOfType<BBPageMarkerController>();
		if (marker != null) output.WriteLine("page " + marker.markerIndex + " / " + marker.pageCount);
		bool blank = true;
		for (int i = 0; i < lines.Count; i++)
		{
			if (i > 0 && lines[i].column != lines[i - 1].column) { output.WriteLine("  (right page)"); blank = true; }
			if (lines[i].text.Length == 0 && blank) continue;
			blank = lines[i].text.Length == 0;
			output.WriteLine("  | " + lines[i].text);
		}
		for (int i = 0; i < links.Count; i++)
		{
			BBStoryLink link = links[i].storyLink;
			output.WriteLine("link " + (i + 1) + ": " + link.linkText() + (link.sectionID != 0 ? " -> " + link.sectionID : "")
				+ (link.GetType() == typeof(BBStoryLink) ? "" : " (" + link.GetType().Name.Replace("BB", "") + ")") + (link.isBlock() ? " [done]" : ""));
		}

		BBUIPopupPanel panel = UObject.FindObjectOfType<BBUIPopupPanel>();
		List<string> buttons = new List<string>();
		HashSet<Transform> buttonObjects = new HashSet<Transform>();
		foreach (BoxCollider box in UObject.FindObjectsOfType<BoxCollider>())
		{
			GameObject g = box.gameObject;
			if (!box.enabled || !Visible(g) || g.GetComponent<BBStoryLinkAction>() != null || g.GetComponent<BBInlineImage>() != null
				|| g.GetComponent<BBPopupButtonAction>() != null || g.GetComponent<BBGestureRecognizer>() != null) continue;
			buttonObjects.Add(g.transform);
			// The caption: the texts just under the button, else its sprites' names.
			List<Transform> parts = g.transform.Cast<Transform>().Where(t => t.gameObject.activeInHierarchy).ToList();
			string caption = string.Join(" ", parts.Select(t => Text(t.gameObject)).Where(t => t != null));
			if (caption.Length == 0)
				caption = string.Join(" ", parts.Select(t => t.GetComponent<UISprite>()?.spriteName).Where(s => !string.IsNullOrEmpty(s)).Select(s => "(" + s + ")"));
			int same = buttons.Count(b => b == g.name || b.StartsWith(g.name + " ") || b.StartsWith(g.name + "#"));
			buttons.Add((same == 0 ? g.name : g.name + "#" + (same + 1)) + (caption.Length > 0 ? " \"" + caption + "\"" : ""));
		}
		foreach (Component c in UObject.FindObjectsOfType<UILabel>().Cast<Component>().Concat(UObject.FindObjectsOfType<TextMesh>()))
		{
			string text = Text(c.gameObject);
			if (text != null && !buttonObjects.Contains(c.transform.parent) && c.GetComponent<BBLayoutWord>() == null
				&& c.GetComponent<BBPageMarkerController>() == null && (panel == null || !Under(c.transform, panel.transform)))
				output.WriteLine(c.name + ": " + text);
		}
		foreach (BBCloneRandomNumberAction spinner in UObject.FindObjectsOfType<BBCloneRandomNumberAction>())
			output.WriteLine(spinner.name + ": " + (spinner.hasPicked ? "picked " + spinner.chosenValue : spinner.canSpin ? "ready to spin" : "waiting"));
		BBDiceThrower dice = UObject.FindObjectOfType<BBDiceThrower>();
		if (dice != null && dice.rolledValues.Count > 0)
			output.WriteLine("dice: " + string.Join(" ", dice.rolledValues.ToArray()) + (dice.isRolling ? " (rolling)" : ""));
		foreach (BBBigImage big in UObject.FindObjectsOfType<BBBigImage>().Where(b => b.imageCanvas.activeInHierarchy))
			output.WriteLine("big image: " + big.imageCanvas.GetComponent<Renderer>().material.mainTexture?.name + " (tap BigImageCanvas to close)");
		foreach (BBFullScreenImage picture in UObject.FindObjectsOfType<BBFullScreenImage>())
			output.WriteLine("full screen picture: " + picture.imageName + " (tap " + picture.name + " to close)");
		foreach (BBVoiceOverController voice in UObject.FindObjectsOfType<BBVoiceOverController>().Where(v => v.audio.isPlaying))
			output.WriteLine("narration playing: " + voice.audio.clip.name);
		if (heard.Count > 0) output.WriteLine("sounds heard: " + string.Join(", ", heard));
		heard.Clear();
		List<string> sounds = UObject.FindObjectsOfType<AudioSource>()
			.Where(a => a.isPlaying && a.volume > 0 && a.GetComponent<BBVoiceOverController>() == null).Select(a => a.clip.name).ToList();
		if (sounds.Count > 0) output.WriteLine("sounds playing: " + string.Join(", ", sounds));
		foreach (ImageEffectBase effect in UObject.FindObjectsOfType<ImageEffectBase>().Where(e => e.enabled))
			output.WriteLine("screen effect on: " + effect.name + " (" + effect.GetType().Name + ")");
		if (buttons.Count > 0) output.WriteLine("buttons: " + string.Join(", ", buttons));

		if (panel != null && panel.isShowing && panel.window.activeInHierarchy)
		{
			output.WriteLine("popup: " + panel.contentLabel.text);
			for (int i = 0; i < panel.buttons.Length; i++)
				if (panel.buttons[i].gameObject.activeInHierarchy) output.WriteLine("  popup " + (i + 1) + ": " + panel.buttonLabels[i].text);
		}
	}
}
