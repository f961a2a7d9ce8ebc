// Stand-in of the Unity engine (not Unity itself): objects, components, transforms, scripts,
// coroutines and the frame loop, with the semantics the game's scripts rely on (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int id = ++nextId;
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() { return id; }

		static bool Dead(Object o) { return (object)o == null || o.destroyed; }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other && this == other; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name; }
		internal Object Copy() { Object o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }

		public static void Destroy(Object obj, float t = 0f) { if (obj) Engine.destroys.Add((obj, Time.time + t)); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject may be passed; Unity also accepts a component and returns the
			// clone's copy of it, where this cast throws.
			GameObject clone = Engine.Clone(((GameObject)original).transform, null);
			clone.name = original.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		/// <summary>
		/// Any string is accepted; Unity throws when a tag not defined in the project is set.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			// No Awake or OnEnable is ever called here; Unity calls them as soon as a script is
			// added to an active object.
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			Engine.version++;
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return transform.Tree().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray(); }

		/// <summary>
		/// A missing method is skipped silently; Unity's default logs an error when no script
		/// receives the message.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
				script.Call(methodName, value);
		}

		public static GameObject Find(string name)
		{
			return Engine.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy && !g.destroyed);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		internal virtual void Cloned() { }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		Vector3 worldPosition;
		/// <summary>
		/// rotation and eulerAngles are separate fields that children do not follow; in Unity both
		/// show one rotation that children inherit.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;
		public Vector3 eulerAngles;

		// World position; moving a transform moves its children with it.
		public Vector3 position
		{
			get { return worldPosition; }
			set { Vector3 delta = value - worldPosition; foreach (Transform t in Tree()) t.worldPosition += delta; }
		}

		// Setting the parent keeps the world position.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public void Rotate(Vector3 euler) { eulerAngles += euler; }

		// Children enumerate by index over the live list, as in Unity.
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < children.Count; i++) yield return children[i];
		}

		internal IEnumerable<Transform> Tree()
		{
			yield return this;
			foreach (Transform child in children.ToList())
				foreach (Transform t in child.Tree()) yield return t;
		}
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal float wakeAt;
		internal int frame;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)Call(methodName, null)); }

		// Runs to the first yield at once, as Unity does; the rest runs in the frame loop.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { routine = routine, owner = this };
			if (Engine.Resume(c)) Engine.coroutines.Add(c);
			return c;
		}

		internal override void Cloned() { started = false; }

		internal object Call(string methodName, object value)
		{
			MethodInfo m = Engine.Method(GetType(), methodName);
			if (m == null) return null;
			try { return m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Debug.Log("Exception in " + GetType().Name + "." + methodName + ": " + e.InnerException); return null; }
		}
	}

	// The host's side of the stand-in: scenes, levels, the frame loop and the log.
	public static class Engine
	{
		public static readonly List<GameObject> scene = new List<GameObject>();
		public static readonly List<string> Logs = new List<string>();
		public static bool Echo = true, QuitRequested;
		public static Action<int> BuildLevel;
		internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static int frame, levelToLoad = -1, version;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void Log(string line)
		{
			Logs.Add(line);
			if (Echo) Console.WriteLine(line);
		}

		// Makes an object and its children a prefab asset: out of the scene, cloned by Instantiate.
		public static GameObject Prefab(GameObject go)
		{
			foreach (Transform t in go.transform.Tree()) scene.Remove(t.gameObject);
			version++;
			return go;
		}

		static void ClearScene()
		{
			foreach (GameObject go in scene.ToList()) Kill(go);
			scene.Clear(); destroys.Clear(); coroutines.Clear();
		}

		public static void Reset()
		{
			ClearScene();
			Logs.Clear();
			Time.time = 0; frame = 0; levelToLoad = -1; QuitRequested = false;
			Input.Reset();
			Application.platform = RuntimePlatform.WindowsPlayer;
		}

		public static void LoadLevel(int level)
		{
			ClearScene();
			Application.loadedLevel = level;
			Log("level " + level);
			BuildLevel(level);
		}

		public static void Run(float seconds)
		{
			for (int i = 0, n = Mathf.RoundToInt(seconds / Time.deltaTime); i < n && !QuitRequested; i++) Step();
		}

		public static void Step()
		{
			frame++;
			Time.time += Time.deltaTime;
			Input.Edges();
			// Physics runs once per frame with the frame time; Unity steps it on a fixed timestep,
			// zero or more times a frame.
			Physics2D.Step(Time.deltaTime);
			foreach (MonoBehaviour s in Scripts().Where(s => !s.started).ToList()) { s.started = true; s.Call("Start", null); }
			if (Input.GetMouseButtonDown(0))
			{
				RaycastHit2D hit = Physics2D.Raycast(Camera.main ? (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) : Vector2.zero, Vector2.zero);
				if (hit) hit.transform.gameObject.SendMessage("OnMouseDown");
			}
			foreach (MonoBehaviour s in Scripts().ToList()) if (s && Live(s)) s.Call("Update", null);
			foreach (Coroutine c in coroutines.ToList())
				if (c.frame < frame && Time.time >= c.wakeAt && c.owner && Live(c.owner) && !Resume(c)) coroutines.Remove(c);
			GUI.drawn.Clear();
			Event.current = new Event { mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y), isMouse = Input.GetMouseButtonDown(0) };
			foreach (MonoBehaviour s in Scripts().ToList()) if (s && Live(s)) s.Call("OnGUI", null);
			foreach (var d in destroys.ToList())
				if (d.at <= Time.time) { destroys.Remove(d); if (d.obj is GameObject go) Kill(go); else d.obj.destroyed = true; }
			if (levelToLoad >= 0) { int level = levelToLoad; levelToLoad = -1; LoadLevel(level); }
		}

		static bool Live(MonoBehaviour s) { return s.enabled && s.gameObject.activeInHierarchy; }

		static IEnumerable<MonoBehaviour> Scripts()
		{
			return scene.ToList().Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(s => s.enabled);
		}

		internal static bool Resume(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) return false;
			}
			catch (Exception e) { Debug.Log("Exception in coroutine: " + e); return false; }
			c.frame = frame;
			c.wakeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
			return true;
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; m == null && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length < 2);
				methods[(type, name)] = m;
			}
			return m;
		}

		static void Kill(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform t in go.transform.Tree().Reverse())
			{
				foreach (MonoBehaviour s in t.gameObject.components.OfType<MonoBehaviour>()) s.Call("OnDestroy", null);
				foreach (Component c in t.gameObject.components) c.destroyed = true;
				t.gameObject.destroyed = true;
				scene.Remove(t.gameObject);
			}
			version++;
			go.transform.parent = null;
		}

		// Clones an object with its components (field values copied) and children into the scene.
		internal static GameObject Clone(Transform original, Transform parent)
		{
			GameObject go = new GameObject(original.name) { tag = original.tag, layer = original.gameObject.layer };
			go.SetActive(original.gameObject.activeSelf);
			go.transform.position = original.position;
			go.transform.rotation = original.rotation;
			go.transform.parent = parent;
			foreach (Component c in original.gameObject.components.Where(c => !(c is Transform)))
			{
				// MemberwiseClone keeps every reference as it is, so a field pointing into the
				// original's hierarchy still points there; Unity remaps it to the clone's copy.
				Component copy = (Component)c.Copy();
				copy.gameObject = go;
				copy.Cloned();
				go.components.Add(copy);
				version++;
			}
			foreach (Transform child in original.children.ToList()) Clone(child, go.transform);
			return go;
		}
	}
}
