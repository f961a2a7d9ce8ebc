// Stand-in of the Unity engine (not Unity itself): time, input, camera, application, renderers,
// text, sound, prefs, downloads and the Android Java bridge. Sounds, animations, quits and calls
// into Java are written to the log instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// In Unity deltaTime is read-only and measured each frame; here it is a writable field
		/// that starts at a fixed 1/60 s.
		/// </summary>
		public static float deltaTime = 1f / 60f;
		public static float time;
	}

	public enum KeyCode { None, Escape }

	// The host sets the pointer (screen pixels, bottom-left origin), the button and the held keys.
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseHeld;
		public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		static bool wasHeld, down, up;
		static HashSet<KeyCode> keysBefore = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

		internal static void Reset() { mouseHeld = wasHeld = down = up = false; keysHeld.Clear(); keysBefore.Clear(); }

		internal static void Edges()
		{
			down = mouseHeld && !wasHeld;
			up = !mouseHeld && wasHeld;
			wasHeld = mouseHeld;
			keysDown = new HashSet<KeyCode>(keysHeld.Except(keysBefore));
			keysUp = new HashSet<KeyCode>(keysBefore.Except(keysHeld));
			keysBefore = new HashSet<KeyCode>(keysHeld);
		}

		/// <summary>
		/// Only button 0 is tracked, so any other button reads false; Unity also reports the right
		/// and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
	}

	public static class Screen
	{
		public static int width = 800, height = 600;
	}

	// An orthographic camera.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		/// <summary>
		/// Unity returns the first enabled camera tagged MainCamera; this one ignores tags and
		/// enabled, taking the first Camera on any active object.
		/// </summary>
		public static Camera main { get { return Engine.scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); } }
		float unitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return new Vector3(transform.position.x + (p.x - Screen.width / 2f) * unitsPerPixel, transform.position.y + (p.y - Screen.height / 2f) * unitsPerPixel, transform.position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			return new Vector3(Screen.width / 2f + (p.x - transform.position.x) / unitsPerPixel, Screen.height / 2f + (p.y - transform.position.y) / unitsPerPixel, 0);
		}
	}

	public enum RuntimePlatform { WindowsPlayer, Android }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static bool isEditor { get { return false; } }
		public static int loadedLevel { get; internal set; }
		public static string[] levelNames = new string[0];
		public static string loadedLevelName { get { return loadedLevel < levelNames.Length ? levelNames[loadedLevel] : ""; } }
		public static void LoadLevel(int level) { Engine.levelToLoad = level; }
		public static void Quit() { Debug.Log("quit"); Engine.QuitRequested = true; }
		/// <summary>
		/// The script is only logged; Unity's web player would run it in the hosting page.
		/// </summary>
		public static void ExternalEval(string script) { Debug.Log("eval " + script); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(string name) { this.name = name; }
	}

	public class Material
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		internal override void Cloned() { material = new Material { mainTexture = material.mainTexture }; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Animator : Behaviour
	{
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		/// <summary>
		/// Hashes come from string.GetHashCode, so they differ from Unity's values, and Play throws
		/// for any hash that this method did not make.
		/// </summary>
		public static int StringToHash(string name) { int hash = name.GetHashCode(); names[hash] = name; return hash; }
		public void Play(int stateNameHash) { Debug.Log("animate " + name + " " + names[stateNameHash]); }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Debug.Log("sound " + clip.name); }
	}

	// Nothing in these scripts stores a pref, so every key reads its default.
	public static class PlayerPrefs
	{
		public static int GetInt(string key, int defaultValue = 0) { return defaultValue; }
	}

	// The Java side is not here: a call is logged, and its answers come back as SendMessage.
	public class AndroidJavaObject
	{
		protected readonly string className;
		public AndroidJavaObject(string className) { this.className = className; }
		public void Call(string methodName, params object[] args) { Debug.Log("java " + className + "." + methodName + "(" + string.Join(", ", args) + ")"); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
		/// <summary>
		/// The method name and arguments are ignored; every call returns a new AndroidJavaObject
		/// named after this class, where Unity would call the static Java method.
		/// </summary>
		public T CallStatic<T>(string methodName, params object[] args) { return (T)(object)new AndroidJavaObject(className); }
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	// Downloads complete in the constructor. Redirects maps an outside URL prefix to the local file
	// that stands for everything under it, as a hosts entry pointing at a placeholder would.
	public class WWW
	{
		public static readonly Dictionary<string, string> Redirects = new Dictionary<string, string>();
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string text = "", error;
		public Texture2D texture;

		public WWW(string url, WWWForm form = null)
		{
			foreach (var r in Redirects) if (url.StartsWith(r.Key)) url = r.Value;
			byte[] bytes = null;
			try
			{
				if (url.StartsWith("file://")) bytes = File.ReadAllBytes(new Uri(url).LocalPath);
				else
				{
					HttpResponseMessage response = form == null ? client.GetAsync(url).Result : client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
					bytes = response.Content.ReadAsByteArrayAsync().Result;
					if (!response.IsSuccessStatusCode) { error = (int)response.StatusCode + " " + response.ReasonPhrase; bytes = null; }
				}
			}
			catch (Exception e) { error = e.GetBaseException().Message; }
			if (bytes == null) return;
			text = System.Text.Encoding.UTF8.GetString(bytes);
			if (bytes.Length > 0) texture = new Texture2D(url);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}
}

namespace TMPro
{
	public class TextMeshPro : UnityEngine.Component
	{
		public string text = "";
	}
}
