// The host's part: builds each level as its scene file would hold it.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// The default secret equals ScoreServer.Main's default, so the game and a standalone server
	/// started without --secret agree on post hashes.
	/// </summary>
	public static string ScoresUrl, Secret = "local-secret";
	public static bool Android;
	public static readonly string Placeholder = "file://" + Path.Combine(AppContext.BaseDirectory, "blank.png");
	/// <summary>
	/// One ball prefab per colour in this order; Grid prints a ball by its colour's first letter,
	/// and these six (R, G, B, Y, P, O) never clash.
	/// </summary>
	static readonly string[] colours = { "red", "green", "blue", "yellow", "purple", "orange" };

	// Sets up the engine, the outside services' stand-ins and the first level.
	public static void Start(bool android, string scoresUrl)
	{
		// Reset comes first so that scene objects, logs, time and input from an earlier run do not
		// carry into this one.
		Engine.Reset();
		Android = android;
		ScoresUrl = scoresUrl;
		Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer;
		Application.levelNames = new[] { "menu", "select", "game" };
		WWW.Redirects["http://pp.vk.me/"] = Placeholder;
		SocialManager.Instance = new SocialManager { IsLoaded = !android, UserId = "1" };
		SocialManager.Instance.SocialData["1"] = new SocialData { ViewerId = "1", FormatName = "Player One", Photo = Placeholder };
		// Twenty friends with ids 101 to 120 (i = 1 gives 101), all sharing the placeholder photo.
		for (int i = 1; i <= 20; i++)
			SocialManager.Instance.Friends.Add(new SocialData { ViewerId = (100 + i).ToString(), FormatName = "Friend " + i, Photo = Placeholder });
		// Dropping the singletons makes the next instance access build fresh ones, so the player
		// set below lands on a new manager and no state leaks from an earlier Start.
		SA_Singleton<GooglePlayConnection>.Destroy();
		SA_Singleton<GooglePlayManager>.Destroy();
		SA_Singleton<AndroidAdMobController>.Destroy();
		GooglePlayConnection.state = GPConnectionState.STATE_DISCONNECTED;
		SA_Singleton<GooglePlayManager>.instance.player = new GPPlayer { name = "Android Player", icon = new Texture2D("player icon") };
		Engine.BuildLevel = Build;
		Engine.LoadLevel(0);
	}

	/// <summary>
	/// Levels 0 and 1 get the menu layout, and 2 and above the board; each level gets its own
	/// camera and Highscore, since loading a level clears the scene.
	/// </summary>
	public static void Build(int level)
	{
		new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
		Highscore();
		if (level < 2) Menu(); else Board();
	}

	static GameObject Make(string name, float x, float y, float z = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	static T Text<T>(string name, float x, float y, string text = "") where T : Component, new()
	{
		T t = Make(name, x, y).AddComponent<T>();
		// T must be TextMesh or TextMeshPro; for any other component the as-cast gives null and
		// setting text throws.
		if (t is TextMesh mesh) mesh.text = text; else (t as TMPro.TextMeshPro).text = text;
		return t;
	}

	static void Highscore()
	{
		Highscore h = new GameObject("Highscore").AddComponent<Highscore>();
		h.GetHighscoreUrl = ScoresUrl + "gethighscore.php";
		h.PostScoreUrl = ScoresUrl + "postscore.php";
		h.secretKey = Secret;
		h.Loading = new Texture2D("loading");
		h.hero_icon = Enumerable.Range(0, 5).Select(i => new Texture2D("hero" + i)).ToArray();
		// The avatar, player name and score objects exist only for the Android build; the avatar
		// starts inactive.
		if (!Android) return;
		h.avatar = Make("avatar", -5, 4);
		h.avatar.AddComponent<SpriteRenderer>().material.mainTexture = new Texture2D("default avatar");
		h.avatar.AddComponent<BoxCollider2D>();
		h.avatar.SetActive(false);
		h.namePlayerAndroid = Text<TextMesh>("namePlayerAndroid", -3, 4).gameObject;
		h.score = Text<TextMesh>("score", -3, 3.5f).gameObject;
	}

	static void Menu()
	{
		TMPro.TextMeshPro label = Text<TMPro.TextMeshPro>("start", 0, -2, "Start");
		label.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(3, 1);
		label.gameObject.AddComponent<start>().text2 = Text<TMPro.TextMeshPro>("start shadow", 0.05f, -2.05f, "Start").gameObject;
		GameObject fader = Make("fadeprefab", 0, 0, -5);
		fader.AddComponent<SpriteRenderer>().color = Color.black;
		fader.AddComponent<fade>();
	}

	static GameObject Prefab(string name, int layer = 0)
	{
		// The layer is set before Engine.Prefab takes the object out of the scene, so clones made
		// by Instantiate carry it.
		return Engine.Prefab(new GameObject(name) { layer = layer });
	}

	static void Board()
	{
		match3 m = new GameObject("match3").AddComponent<match3>();
		m.goZonaBalls = Make("ZonaBalls", 0, 4);
		m.goZonaBalls.layer = 2;
		BoxCollider2D zone = m.goZonaBalls.AddComponent<BoxCollider2D>();
		zone.size = new Vector2(8, 1);
		zone.isTrigger = true;
		Make("Ground", 0, -4.5f).AddComponent<BoxCollider2D>().size = new Vector2(8, 1);
		m.goZonaFloor = Make("ZonaFloor", 0, -3);
		m.goZonaFloor.layer = 2;
		BoxCollider2D floorZone = m.goZonaFloor.AddComponent<BoxCollider2D>();
		floorZone.size = new Vector2(8, 5);
		floorZone.isTrigger = true;
		m.goZonaAnimate = Make("ZonaAnimate", 0, 0);
		m.goZonaDestroy = Make("ZonaDestroy", 0, 0);
		m.goBalls = colours.Select(c =>
		{
			// Balls go on layer 8 and floor tiles on layer 9, matching layerBall = 1 << 8 = 256
			// and layerFloor = 1 << 9 = 512 below.
			GameObject ball = Prefab(c, 8);
			ball.tag = "Ball";
			ball.AddComponent<CircleCollider2D>().radius = 0.5f;
			ball.AddComponent<Rigidbody2D>();
			ball.AddComponent<SliderJoint2D>();
			ball.AddComponent<SpriteRenderer>().sprite = new Sprite(c);
			Engine.Prefab(new GameObject("bubble")).transform.parent = ball.transform;
			return ball;
		}).ToArray();
		m.goFloor = Enumerable.Range(0, 3).Select(i =>
		{
			GameObject tile = Prefab("floor" + i, 9);
			BoxCollider2D box = tile.AddComponent<BoxCollider2D>();
			box.isTrigger = true;
			tile.AddComponent<SpriteRenderer>().sprite = new Sprite("floor" + i);
			tile.AddComponent<Animator>();
			return tile;
		}).ToArray();
		m.goEffectPoof = Prefab("poof");
		m.goEffectHelp = Prefab("help");
		m.goEffectElectric = Prefab("electric");
		m.goEffectThunder = Prefab("thunder effect");
		m.goPrefabExplosion = Prefab("explosion");
		m.goPrefabTxt = Prefab("points");
		Engine.Prefab(new GameObject("text")).AddComponent<TextMesh>().transform.parent = m.goPrefabTxt.transform;
		m.goPrefabBomb = Prefab("bomb");
		m.goPrefabThunder = Prefab("thunder");
		m.goPrefabWatch = Prefab("watch");
		// Score, Time and FloorNum are live scene objects built with Text, not prefabs taken out
		// of the scene.
		m.goPrefabScore = Text<TextMesh>("Score", 4, 4.5f, "0").gameObject;
		m.goPrefabTime = Text<TextMesh>("Time", -4, 4.5f, "01:00").gameObject;
		m.goTxtNumFloor = Text<TextMesh>("FloorNum", 0, 4.5f).gameObject;
		m.Sound = new[] { "match", "bonus", "bomb", "thunder", "warning" }.Select(s => new AudioClip(s)).ToArray();
		m.layerBall = 1 << 8;
		m.layerFloor = 1 << 9;
		m.nFloor = 2;
		m.iTimeMinute = 1;
		m.iTimeSec = 0;
		Make("StartScena", 0, 0).AddComponent<StartScena>().board = m.gameObject;
	}

	// The scene's timeline: its "StartScena" event once the scene has run its first frame.
	class StartScena : MonoBehaviour
	{
		public GameObject board;
		int frames;
		/// <summary>
		/// Start and Update both run in the first frame, so frames reaches 2 in the second frame
		/// the level runs, and InitStart is sent then.
		/// </summary>
		void Update() { if (++frames == 2) board.SendMessage("InitStart", 0); }
	}

	// A letter per ball sprite with a mark for a bonus name, row by row from the top.
	public static string Grid(int layerMask, Func<Transform, string> cell)
	{
		// Probes cell centres with zero-length raycasts: rows y = 0.5 down to -3.5 give 5 lines,
		// columns x = -3.5 to 3.5 give 8 cells, and an empty cell prints a dot and a space.
		string text = "";
		for (float y = 0.5f; y > -4; y--)
		{
			for (float x = -3.5f; x < 4; x++)
			{
				RaycastHit2D hit = Physics2D.Raycast(new Vector2(x, y), Vector2.zero, 0, layerMask);
				text += hit ? cell(hit.transform) : ". ";
			}
			text += "\n";
		}
		return text;
	}

	public static string Ball(Transform t)
	{
		// A red ball named Bomb prints Rb, and a plain one prints R followed by a space, so every
		// cell is two characters wide.
		string mark = t.name == "Electric" ? "e" : t.name == "Bomb" ? "b" : t.name == "Thunder" ? "t" : t.name == "Watch" ? "w" : " ";
		return t.GetComponent<SpriteRenderer>().sprite.name.Substring(0, 1).ToUpper() + mark;
	}
}
