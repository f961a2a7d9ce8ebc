/*
 * Base class for the game tests. Its snapshot of every Global field is taken once, when the class
 * is first used. Start then restores those values, seeds Random with 7, starts the scenes against
 * this test's score server and loads a level if one is given. Run, Count and Text feed commands,
 * count log lines and read a named object's text, all through static engine state, which is why
 * the tests run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, on a fresh score server stand-in.
public abstract class GameTest
{
	static readonly Dictionary<FieldInfo, object> globals = typeof(Global).GetFields().ToDictionary(f => f, f => f.GetValue(null));
	protected readonly ScoreServer server = new ScoreServer(0, Scenes.Secret);

	protected void Start(bool android = false, int level = 0, string url = null)
	{
		// Arrays are cloned on restore so one test's writes into an array never reach the snapshot
		// that later tests restore.
		foreach (var global in globals) global.Key.SetValue(null, global.Value is Array array ? array.Clone() : global.Value);
		Engine.Echo = false;
		UnityEngine.Random.InitState(7);
		Scenes.Start(android, url ?? server.Url);
		if (level > 0) Engine.LoadLevel(level);
	}

	protected static string Run(params string[] commands) { return string.Concat(commands.Select(Program.Command)); }
	protected static int Count(string logged) { return Engine.Logs.Count(l => l.Contains(logged)); }
	protected static string Text(string name) { GameObject go = GameObject.Find(name); return go.GetComponent<TextMesh>()?.text ?? go.GetComponent<TMPro.TextMeshPro>().text; }
}
