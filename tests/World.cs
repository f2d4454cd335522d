// Shared start for the tests: a clean engine, the example's kept-objects scene and a small rule book.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// SectionTests uses Game and Hash. The rule book below is written once, as Books/t1.json, by the
/// static constructor.
/// </summary>
static class World
{
	// Items, enemies and achievements with exact numbers, and sections that each exercise one rule.
	const string book = """
	{"sections": {
	 "1": [{"type":"text","value":"Start."},{"type":"pickup","value":{"gameID":"Coin","qty":1}},{"type":"turnto","value":{"link":"Turn to 2","sectionID":"2"}}],
	 "2": [{"type":"pickup","value":{"gameID":"Lantern","qty":1}},{"type":"pickup","value":{"gameID":"Gold","qty":3}},
	  {"type":"filter","value":"Key"},{"type":"pickup","value":{"gameID":"Trap","qty":1}},
	  {"type":"filter","value":"Lantern"},{"type":"pickup","value":{"gameID":"Rope","qty":2}},{"type":"filter","value":"none"},
	  {"type":"pickup","value":{"gameID":"Loot","qty":4}},{"type":"pickup","value":{"gameID":"Tax","qty":2}},
	  {"type":"plus","value":{"gameID":"Gold","modifierID":"Loot"}},{"type":"minus","value":{"gameID":"Gold","modifierID":"Tax"}},
	  {"type":"minus","value":{"gameID":"Gold","modifierID":"Key"}},{"type":"drop","value":{"gameID":"Tax","qty":2}},
	  {"type":"pickup","value":{"gameID":"BenzadrineFueledWits","qty":1}},{"type":"pickup","value":{"gameID":"Sword","qty":1}},
	  {"type":"pickup","value":{"gameID":"Axe","qty":1}},{"type":"gameEngineCommand","value":"forceEquip:Sword"}],
	 "3": [{"type":"pickup","value":{"gameID":"Smoke","qty":1}}],
	 "4": [{"type":"stash"}],
	 "5": [{"type":"pickup","value":{"gameID":"Lantern","qty":1}},{"type":"unstash"}],
	 "10": [{"type":"parabreak"},{"type":"text","value":"One  two."},{"type":"pagebreak"},{"type":"text","value":"Three."},{"type":"pagebreak"},
	  {"type":"parabreak"},{"type":"comment","value":"x"},{"type":"text","value":"Four."},{"type":"displayID","value":42},{"type":"image","value":"map"}],
	 "11": [{"type":"text","value":"She said \""},{"type":"playerName"},{"type":"text","value":", welcome. Who is"},{"type":"playerName"},{"type":"text","value":"? Fine"}],
	 "12": [{"type":"text","value":"A"},{"type":"parabreak"},{"type":"text","value":"B"},{"type":"parabreak"},{"type":"text","value":"C"},
	  {"type":"turnto","value":{"link":"Go","sectionID":"2"}},{"type":"pagebreak"}],
	 "13": [{"type":"text","value":"Ways:"},{"type":"turnto","value":{"link":"Turn to 2","sectionID":"2"}},{"type":"filter","value":"Key"},
	  {"type":"turnto","value":{"link":"Secret","sectionID":3}},{"type":"roll","value":{"link":"Roll","target":7,"gameID":"r1"}},{"type":"filter","value":"none"},
	  {"type":"turnto","value":{"link":"Turn to 4","sectionID":"4"}},{"type":"combat","value":{"link":"Fight","enemies":"Rat","gameID":"rat"}},
	  {"type":"config","configKey":"temporary_fighting","configValue":2},{"type":"pickup","value":{"gameID":"Coin","qty":1}},{"type":"tweet","value":"Hi"}],
	 "14": [{"type":"text","value":"Fork."},{"type":"turnto","value":{"link":"North","sectionID":"2"}},{"type":"turnto","value":{"link":"South","sectionID":"3"}}],
	 "20": [{"type":"parabreak"},{"type":"text","value":"@A4 extraordinarily @B3 wxyz something @C4 abcdefghijkl @D4 shorter @E4 well-known"},
	  {"type":"filter","value":"Key"},{"type":"text","value":"Hidden"},{"type":"filter","value":"none"},{"type":"align","value":"center"},{"type":"linebreak"},
	  {"type":"text","value":"Centered words"},{"type":"align","value":"left"},{"type":"linebreak"},{"type":"text","value":"@A6"}],
	 "21": [{"type":"text","value":"@W170"}],
	 "22": [{"type":"text","value":"@P50"},{"type":"pagebreak"},{"type":"text","value":"@Q50"}],
	 "23": [{"type":"text","value":"@P5"},{"type":"pagebreak"},{"type":"text","value":"@Q5"}]},
	"sectionMap": {"2":"17","4":"40"},
	"gameObjects": {
	 "health":{"type":"lifeStat","name":"Health"}, "max_health":{"type":"hidden"}, "fighting":{"type":"stat"}, "defence":{"type":"stat"},
	 "Wits":{"type":"stat"}, "Charisma":{"type":"stat"}, "Attack":{"type":"attackStat"}, "Fury":{"type":"item","bonusID":"Attack","bonusValue":5},
	 "Sword":{"type":"damage","name":"Sword","dice":1,"base":2}, "Axe":{"type":"damage","name":"Axe","dice":2,"statID":"fighting","statValue":7,"charges":3},
	 "Blaster":{"type":"damage","name":"Blaster","dice":3}, "BlasterAmmo":{"type":"item"}, "Mail":{"type":"armour","statID":"defence","statValue":5},
	 "Ring":{"type":"item","bonusID":"fighting","bonusValue":2}, "Curse":{"type":"ailment","bonusID":"fighting","bonusValue":-3},
	 "ShroomingWitsMinus3":{"type":"ailment","bonusID":"Wits","bonusValue":-3},
	 "Potion":{"type":"healing","bonusID":"health","bonusValue":4}, "Lantern":{"type":"item","name":"Lantern"}, "Arrows":{"type":"item","name":"Arrows"},
	 "Key":{"type":"item"}, "Gold":{"type":"money"}, "Tax":{"type":"hidden"}, "BenzadrineFueledWits":{"type":"buff"}, "Smoke":{"type":"temporary"},
	 "Charm":{"type":"persistent"}, "Bookmark":{"type":"bookmark"},
	 "Grenade":{"type":"item"}, "Wolf":{"type":"enemy","name":"Wolf","attackValue":1,"lifeValue":26},
	 "Ogre":{"type":"enemy","name":"Ogre","attackValue":9,"lifeValue":30},
	 "Rat":{"type":"enemy","name":"Rat","attackValue":2,"lifeValue":5,"defendValue":6,"witsValue":5,"charismaValue":4},
	 "LightBearer":{"type":"achievement","name":"Light bearer: carry light","gameCenterID":7,"required":["Lantern"],"count":2},
	 "Hoarder":{"type":"achievement","name":"Hoarder","gameCenterID":3}, "LuckyRoller":{"type":"achievement","name":"Lucky","gameCenterID":5},
	 "UnluckyRoller":{"type":"achievement","name":"Unlucky","gameCenterID":6},
	 "ClassicWin":{"type":"achievement","name":"Classic","gameCenterID":9,"required":["WinToken"]},
	 "SeenMap":{"type":"imageAchievement","name":"Map","gameCenterID":11,"file":"map"}},
	"imageMeta": {"map": {"width": 560, "height": 450}}}
	""";

	/// <summary>
	/// The process ID in the name keeps two test processes from sharing one folder.
	/// </summary>
	static readonly string dataRoot = Path.Combine(Path.GetTempPath(), "gamebook-tests-" + Environment.ProcessId);

	static World()
	{
		// The whole folder is removed when the process exits; an IOException there is swallowed so
		// shutdown does not fail on it.
		AppDomain.CurrentDomain.ProcessExit += (sender, e) => { try { Directory.Delete(dataRoot, true); } catch (IOException) { } };
		Directory.CreateDirectory(Path.Combine(Resources.rootPath, "Books"));
		// "@A4" stands for four ten-letter words "aaaaaaaaaa" (one letter per run), to keep widths exact.
		string text = System.Text.RegularExpressions.Regex.Replace(book, "@([A-Z])([0-9]+)",
			m => string.Join(" ", Enumerable.Repeat(new string(char.ToLowerInvariant(m.Groups[1].Value[0]), 10), int.Parse(m.Groups[2].Value))));
		// Two more examples of the shorthand: "@C4" becomes four "cccccccccc" words joined by
		// single spaces, and the count may have several digits, as in "@W170". The file name
		// matches new BBBook("t1") in Game.
		File.WriteAllText(Path.Combine(Resources.rootPath, "Books", "t1.json"), text);
	}

	/// A clean engine with scene 0 (the kept objects) built as the example builds it, the rule
	/// book loaded and a new character. The same data folder continues an earlier run.
	public static BBGameController Game(string data = null, int width = 768, int height = 1024)
	{
		EngineHost.Reset();
		Screen.SetResolution(width, height, true);
		EngineHost.throwExceptions = true;
		// This is set before the scene is built. Without a folder, each call gets a new GUID
		// folder under dataRoot and starts from empty storage.
		Application.persistentDataPath = data ?? Path.Combine(dataRoot, Guid.NewGuid().ToString("N"));
		EngineHost.Build(Scenes.BuildStartup);
		// The object named Startup is removed at once after building, leaving the kept objects.
		UnityEngine.Object.DestroyImmediate(GameObject.Find("Startup"));
		BBGameController gc = BBGameController.instance;
		// The achievement controller and the new character both point at the same book, which is
		// created first.
		gc.book = new BBBook("t1");
		gc.GetComponent<BBAchievementController>().theBook = gc.book;
		gc.character = new BBCharacter();
		gc.character.book = gc.book;
		return gc;
	}

	/// The game page (the example's scene) showing the given section of the rule book.
	public static BBMasterLayout Page(int section, int width = 768, int height = 1024)
	{
		// The section is set on the character before the scene loads, and one frame is then run.
		// If no layout exists afterwards, FindObjectOfType returns null.
		Game(null, width, height).character.currentSectionID = section;
		Scenes.RegisterAll();
		Application.LoadLevel("GamePage");
		EngineHost.Advance(1);
		return UnityEngine.Object.FindObjectOfType<BBMasterLayout>();
	}

	public static Hashtable Hash(params object[] pairs)
	{
		Hashtable h = new Hashtable();
		// The arguments go key, value, key, value. An odd count throws IndexOutOfRangeException on
		// the last key, and a repeated key keeps its later value.
		for (int i = 0; i < pairs.Length; i += 2) h[pairs[i]] = pairs[i + 1];
		return h;
	}

	/// Decoded or archived data as one text with keys in order, so two tables compare.
	public static string Canon(object o) => o switch
	{
		Hashtable h => "{" + string.Join(",", h.Keys.Cast<object>().Select(k => "" + k).OrderBy(k => k, StringComparer.Ordinal).Select(k => k + ":" + Canon(h[k]))) + "}",
		ArrayList a => "[" + string.Join(",", a.Cast<object>().Select(Canon)) + "]",
		_ => o == null ? "null" : o.GetType().Name + " " + Convert.ToString(o, CultureInfo.InvariantCulture),
	};

	/// <summary>
	/// Quantities come out in the order asked, joined by spaces. With 3 gold and 1 rope, Q(c,
	/// "Gold", "Rope") gives "3 1".
	/// </summary>
	public static string Q(BBCharacter c, params string[] ids) => string.Join(" ", ids.Select(id => c.inventoryItemQuantity(id)));
}

/// The example started as a player starts it, for the tests that play it.
static class Played
{
	/// <summary>
	/// Set by every Boot and read by the tests that open save files, so it always names the latest
	/// run's folder.
	/// </summary>
	public static string data;

	/// A clean engine running the example, started with its options, on a fresh data folder (or
	/// the given one, to continue).
	public static void Boot(string folder = null, int width = 768, int height = 1024, string platform = null)
	{
		EngineHost.Reset();
		EngineHost.throwExceptions = true;
		data = folder ?? Path.Combine(Path.GetTempPath(), "played-" + Guid.NewGuid().ToString("N"));
		// For a 768x1024 boot the options are "--screen 768x1024 --data <folder>", with
		// "--platform" and its value added only when a platform is given.
		string[] options = { "--screen", width + "x" + height, "--data", data };
		Assert.True(Program.Start(platform == null ? options : options.Concat(new[] { "--platform", platform }).ToArray()));
	}

	/// Runs typed commands; gives what they printed, standard output (urls, metrics) and the
	/// engine log (standard error) included.
	public static string Run(params string[] commands)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out, log = Console.Error;
		Console.SetOut(output);
		// Standard output and the log share one writer, so urls, metrics and engine messages
		// appear in the order they were written.
		Console.SetError(output);
		// The finally block puts the console back even when a command throws, which happens
		// because engine exceptions are turned on.
		try { foreach (string command in commands) Player.Execute(command, output); }
		finally { Console.SetOut(console); Console.SetError(log); }
		return output.ToString();
	}
}
