// The host's part: starts the score server stand-in, runs the frame loop at 1/60 s and reads
// typed commands from standard input (see README).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		// Each option's value is the argument after it; IndexOf gives -1 for an option not given,
		// which the checks below treat as absent.
		int seed = Array.IndexOf(args, "--seed"), scores = Array.IndexOf(args, "--scores"), secret = Array.IndexOf(args, "--secret");
		if (seed >= 0) UnityEngine.Random.InitState(int.Parse(args[seed + 1]));
		// The secret is taken before the next line, because a local ScoreServer built there checks
		// posted hashes against Scenes.Secret.
		if (secret >= 0) Scenes.Secret = args[secret + 1];
		// A given --scores base gets exactly one trailing slash, so Scenes can append
		// gethighscore.php to it; otherwise a local server on a free port is started.
		string url = scores >= 0 ? args[scores + 1].TrimEnd('/') + "/" : new ScoreServer(0, Scenes.Secret).Url;
		Scenes.Start(args.Contains("--android"), url);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			Console.Write(Command(line));
	}

	/// <summary>
	/// Turns the command's world x, y into the screen point that the click raycast in the frame
	/// loop maps back to the world.
	/// </summary>
	static Vector3 World(string[] w)
	{
		return Camera.main.WorldToScreenPoint(new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0));
	}

	// Runs one command; input commands run one frame each. Returns what `show` prints.
	public static string Command(string line)
	{
		string[] w = line.Trim().Split(' ');
		switch (w[0])
		{
			case "wait": Engine.Run(float.Parse(w[1])); break;
			case "down": Input.mousePosition = World(w); Input.mouseHeld = true; Engine.Step(); break;
			case "move": Input.mousePosition = World(w); Engine.Step(); break;
			case "up": Input.mouseHeld = false; Engine.Step(); break;
			// Takes GUI coordinates, whose y grows downward, and flips y for Input; the press and
			// the release each take a frame.
			case "gui":
				Input.mousePosition = new Vector3(float.Parse(w[1]), Screen.height - float.Parse(w[2]), 0);
				Input.mouseHeld = true; Engine.Step();
				Input.mouseHeld = false; Engine.Step();
				break;
			case "key":
				KeyCode key = Enum.Parse<KeyCode>(w[1]);
				Input.keysHeld.Add(key); Engine.Step();
				Input.keysHeld.Remove(key); Engine.Step();
				break;
			case "send":
				string arg = string.Join(" ", w.Skip(3));
				// Words from the fourth on form the argument, passed as an int when it parses:
				// "send match3 InitStart 0" passes 0, and a three-word command passes null.
				GameObject.Find(w[1]).SendMessage(w[2], w.Length < 4 ? null : int.TryParse(arg, out int n) ? n : arg);
				break;
			case "set":
				foreach (Component c in GameObject.Find(w[1]).GetComponents<Component>())
					if (c.GetType().GetField(w[2]) is FieldInfo field) field.SetValue(c, Value(field.FieldType, w[3]));
				break;
			case "global":
				FieldInfo global = typeof(Global).GetField(w[1]);
				global.SetValue(null, Value(global.FieldType, w[2]));
				break;
			case "show": return Show();
			case "": break;
			default: return "unknown command: " + line + "\n";
		}
		return "";
	}

	static object Value(Type type, string text)
	{
		// Convert.ChangeType cannot make a LayerMask, so its text is parsed as an int mask and
		// cast.
		return type == typeof(LayerMask) ? (LayerMask)int.Parse(text) : Convert.ChangeType(text, type);
	}

	public static string Show()
	{
		string text = "level " + Application.loadedLevel + "\n";
		foreach (GameObject go in Engine.scene.Where(g => g.activeInHierarchy))
		{
			if (go.GetComponent<TextMesh>() is TextMesh mesh) text += go.name + ": " + mesh.text + "\n";
			if (go.GetComponent<TMPro.TextMeshPro>() is TMPro.TextMeshPro pro) text += go.name + ": " + pro.text + "\n";
		}
		if (GameObject.Find("match3") is GameObject board)
		{
			match3 m = board.GetComponent<match3>();
			// Floor cells print their sprite name from the sixth character on, so a floor0 tile
			// prints 0.
			text += "state " + m.StateGame + "\nballs\n" + Scenes.Grid(m.layerBall, Scenes.Ball)
				+ "floor\n" + Scenes.Grid(m.layerFloor, t => t.GetComponent<SpriteRenderer>().sprite.name.Substring(5) + " ");
		}
		return text + string.Concat(GUI.drawn.Select(d => "gui " + d + "\n"));
	}
}
