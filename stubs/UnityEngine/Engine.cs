// Stand-in for the Unity engine (UnityEngine): the scene, the frame loop, coroutines, cloning,
// destroying, and Time, Input, PlayerPrefs, Resources, Application, Debug and Camera.
// Host is not Unity's: it is what the host program (example/, tests/) calls in place of the player
// that Unity would run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>
		/// Every frame is exactly 0.02 s of unscaled time, unlike Unity, where frame length follows
		/// real rendering time.
		/// </summary>
		public const float FrameTime = 0.02f;

		/// <summary>The project's layer table, by index (Unity's TagManager).</summary>
		public static string[] Layers = new string[32];

		/// <summary>Where Debug.Log and the web page calls are printed.</summary>
		public static TextWriter Output = Console.Out;

		/// <summary>Lays out the scene in code; Application.LoadLevel calls it again.</summary>
		public static Action SceneBuilder;

		public static bool QuitRequested { get; internal set; }

		static readonly List<GameObject> objects = new List<GameObject> ();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		static readonly List<(Object obj, float due)> doomed = new List<(Object, float)> ();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object> ();
		static int holdAwake, frame;
		static float fixedTime;
		static bool pendingLoad;

		/// <summary>Ends everything: objects, time, input, physics; opens the PlayerPrefs file and seeds Random.</summary>
		public static void Reset (string prefsFile, int seed)
		{
			foreach (GameObject go in objects.ToArray ())
				if (go.transform.parent == null)
					DestroyNow (go);
			objects.Clear ();
			behaviours.Clear ();
			coroutines.Clear ();
			doomed.Clear ();
			resources.Clear ();
			Time.time = 0;
			Time.timeScale = 1;
			Input.Clear ();
			Physics2D.Reset ();
			PlayerPrefs.Open (prefsFile);
			Random.InitState (seed);
			QuitRequested = pendingLoad = false;
			frame = 0;
			fixedTime = 0;
		}

		public static IEnumerable<GameObject> Objects () { return objects; }

		public static void AddResource (string name, Object asset) { resources [name] = asset; }

		internal static Object Resource (string name) { return resources.TryGetValue (name, out Object o) ? o : null; }

		/// <summary>Turns a built object into a prefab: an asset outside the scene that only Instantiate copies.</summary>
		public static GameObject Prefab (GameObject go)
		{
			foreach (Transform t in Descendants (go.transform).Append (go.transform)) {
				t.gameObject.isAsset = true;
				objects.Remove (t.gameObject);
				behaviours.RemoveAll (b => b.gameObject == t.gameObject);
			}
			return go;
		}

		static IEnumerable<Transform> Descendants (Transform t)
		{
			foreach (Transform c in t.children) {
				yield return c;
				foreach (Transform d in Descendants (c))
					yield return d;
			}
		}

		public static void LoadScene ()
		{
			holdAwake++;
			SceneBuilder ();
			holdAwake--;
			foreach (GameObject go in objects.ToArray ())
				if (go.transform.parent == null)
					Awaken (go);
		}

		/// <summary>One 0.02 s frame: Start, FixedUpdate and physics, Update, coroutines, end of frame, destroys.</summary>
		public static void Frame ()
		{
			if (pendingLoad)
				Reload ();
			frame++;
			Time.unscaledDeltaTime = FrameTime;
			Time.frameDelta = FrameTime * Time.timeScale;
			Time.time += Time.frameDelta;
			foreach (MonoBehaviour b in behaviours.ToArray ())
				if (Runs (b) && !b.started) {
					b.started = true;
					b.Send ("Start");
				}
			fixedTime += Time.frameDelta;
			while (fixedTime >= FrameTime - 1e-5f) {
				fixedTime -= FrameTime;
				Time.inFixedStep = true;
				foreach (MonoBehaviour b in behaviours.ToArray ())
					if (Runs (b) && b.started)
						b.Send ("FixedUpdate");
				Physics2D.Step (FrameTime);
				Time.inFixedStep = false;
			}
			foreach (MonoBehaviour b in behaviours.ToArray ())
				if (Runs (b) && b.started)
					b.Send ("Update");
			foreach (Coroutine co in coroutines.ToArray ()) {
				bool ready = co.waitFor is WaitForSeconds ? Time.time >= co.resumeAt - 1e-4f
					: co.waitFor is Coroutine c ? c.done : !(co.waitFor is WaitForEndOfFrame) && frame > co.frame;
				if (ready)
					Resume (co);
			}
			foreach (Coroutine co in coroutines.ToArray ())
				if (co.waitFor is WaitForEndOfFrame)
					Resume (co);
			coroutines.RemoveAll (co => co.done);
			foreach (var d in doomed.ToArray ())
				if (d.due <= Time.time + 1e-4f) {
					doomed.Remove (d);
					DestroyNow (d.obj);
				}
			behaviours.RemoveAll (b => b.destroyed);
			Input.EndFrame ();
			if (pendingLoad)
				Reload ();
		}

		/// <summary>Runs frames for the given seconds of real time, or until the game quits.</summary>
		public static void Run (float seconds)
		{
			for (int i = (int)Math.Round (seconds / FrameTime); i > 0 && !QuitRequested; i--)
				Frame ();
		}

		/// <summary>Holds a button, or sets an axis to a value (hold Horizontal -1).</summary>
		public static void Hold (string name, float value = 1)
		{
			Input.axes [name] = value;
			if (Input.held.Add (name))
				Input.down.Add (name);
		}

		public static void Release (string name)
		{
			Input.axes.Remove (name);
			Input.held.Remove (name);
		}

		/// <summary>Holds a button or key for one frame.</summary>
		public static void Press (string name)
		{
			Hold (name);
			Input.pressed.Add (name);
		}

		/// <summary>Moves the mouse (pixels from the bottom left); down or up presses or lets go of the left button.</summary>
		public static void Mouse (float x, float y, bool? down = null)
		{
			Input.mousePosition = new Vector3 (x, y, 0);
			if (down == true)
				Hold ("Mouse0");
			else if (down == false)
				Release ("Mouse0");
		}

		internal static void RequestLoad () { pendingLoad = true; }

		static void Reload ()
		{
			pendingLoad = false;
			foreach (GameObject go in objects.ToArray ())
				if (go.transform.parent == null && !go.persistent)
					DestroyNow (go);
			coroutines.RemoveAll (co => !Alive (co.owner));
			LoadScene ();
		}

		static bool Alive (MonoBehaviour b) { return b && b.gameObject.activeInHierarchy; }

		static bool Runs (MonoBehaviour b) { return b.awoken && b.enabled && Alive (b); }

		internal static void Register (GameObject go) { objects.Add (go); }

		internal static void Added (Component c)
		{
			if (c is MonoBehaviour b) {
				behaviours.Add (b);
				if (holdAwake == 0)
					Awaken (c.gameObject);
			}
		}

		/// <summary>Awake for every script below go that is active and has not woken yet.</summary>
		internal static void Awaken (GameObject go)
		{
			if (holdAwake > 0 || go.isAsset)
				return;
			foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour> ())
				if (!b.awoken && Alive (b)) {
					b.awoken = true;
					b.Send ("Awake");
				}
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			Step (co);
			if (!co.done)
				coroutines.Add (co);
			return co;
		}

		static void Resume (Coroutine co)
		{
			if (co.done)
				return;
			if (Alive (co.owner))
				Step (co);
			else
				co.done = true;
		}

		static void Step (Coroutine co)
		{
			try {
				if (!co.routine.MoveNext ()) {
					co.done = true;
					return;
				}
			} catch (Exception e) {
				Debug.LogError (e.GetType ().Name + ": " + e.Message + " (coroutine of " + co.owner.GetType ().Name + ")");
				co.done = true;
				return;
			}
			co.waitFor = co.routine.Current;
			co.frame = frame;
			if (co.waitFor is WaitForSeconds w)
				co.resumeAt = Time.time + w.seconds;
		}

		internal static void Destroy (Object obj, float t)
		{
			if (obj)
				doomed.Add ((obj, Time.time + t));
		}

		static void DestroyNow (Object obj)
		{
			if (!obj)
				return;
			if (obj is GameObject go) {
				foreach (Transform child in go.transform.children.ToArray ())
					DestroyNow (child.gameObject);
				foreach (Component c in go.components) {
					if (c is MonoBehaviour b && b.awoken)
						b.Send ("OnDestroy");
					c.destroyed = true;
				}
				go.transform.parent?.children.Remove (go.transform);
				objects.Remove (go);
			} else if (obj is Component c && !(obj is Transform)) {
				c.gameObject.components.Remove (c);
			}
			obj.destroyed = true;
		}

		/// <summary>Instantiate: a deep copy of the object's hierarchy, fields copied as Unity serializes them.</summary>
		internal static Object Clone (Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object> ();
			holdAwake++;
			GameObject copy = CloneTree (source, null, map);
			foreach (var pair in map.ToArray ())
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields (pair.Key, pair.Value, map);
			copy.name = source.name + "(Clone)";
			if (position.HasValue) {
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation.Value;
			}
			holdAwake--;
			Awaken (copy);
			return map [original];
		}

		static GameObject CloneTree (GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = source.transform is RectTransform ? new GameObject (source.name, typeof(RectTransform)) : new GameObject (source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.SetActive (source.activeSelf);
			map [source] = go;
			map [source.transform] = go.transform;
			go.transform.SetParent (parent, false);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed) {
					var n = (Component)Activator.CreateInstance (c.GetType (), true);
					go.Attach (n);
					Added (n);
					map [c] = n;
				}
			foreach (Transform child in source.transform.children)
				CloneTree (child.gameObject, go.transform, map);
			return go;
		}

		static readonly Assembly engine = typeof(Host).Assembly;

		/// <summary>Engine components keep all their state; scripts keep their public and [SerializeField] fields.</summary>
		static void CopyFields (object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType (); t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					bool serialized = t.Assembly == engine || f.IsPublic || f.IsDefined (typeof(SerializeField));
					if (serialized && !f.IsDefined (typeof(NonSerializedAttribute)) && Serializable (f.FieldType))
						f.SetValue (to, Remap (f.GetValue (from), map));
				}
		}

		static bool Serializable (Type t)
		{
			if (t.IsArray)
				return Serializable (t.GetElementType ());
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof(List<>))
				return Serializable (t.GetGenericArguments () [0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType && t.Assembly == engine
			|| typeof(Object).IsAssignableFrom (t) || t.IsDefined (typeof(SerializableAttribute), false) && t.IsClass;
		}

		static object Remap (object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
				return map.TryGetValue (o, out Object copy) ? copy : o;
			if (value is Array a) {
				var arr = Array.CreateInstance (a.GetType ().GetElementType (), a.Length);
				for (int i = 0; i < a.Length; i++)
					arr.SetValue (Remap (a.GetValue (i), map), i);
				return arr;
			}
			if (value is IList list) {
				var copy = (IList)Activator.CreateInstance (value.GetType ());
				foreach (object item in list)
					copy.Add (Remap (item, map));
				return copy;
			}
			if (value != null && value.GetType ().IsClass && !(value is string)) {
				object copy = Activator.CreateInstance (value.GetType (), true);
				CopyFields (value, copy, map);
				return copy;
			}
			return value;
		}
	}

	public static class Time
	{
		internal static bool inFixedStep;
		internal static float frameDelta;

		public static float timeScale = 1;
		/// <summary>
		/// Only deltaTime inside FixedUpdate reads this; Frame always steps by FrameTime, so
		/// changing it does not change how often FixedUpdate runs, unlike Unity.
		/// </summary>
		public static float fixedDeltaTime = Host.FrameTime;

		public static float time { get; internal set; }

		/// <summary>Scaled; in FixedUpdate it is the fixed step, as in Unity.</summary>
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }

		public static float unscaledDeltaTime { get; internal set; }
	}

	/// <summary>
	/// Only F1 to F4 exist, unlike Unity's full key list; GetKeyDown reads each from the same name
	/// sets as buttons.
	/// </summary>
	public enum KeyCode { F1, F2, F3, F4 }

	public static class Input
	{
		internal static readonly HashSet<string> held = new HashSet<string> (), down = new HashSet<string> (), pressed = new HashSet<string> ();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float> ();

		public static Vector3 mousePosition { get; internal set; }

		/// <summary>
		/// Any name counts once the host holds it; Unity throws for a button or axis not set up in
		/// its Input Manager.
		/// </summary>
		public static bool GetButton (string name) { return held.Contains (name); }

		public static bool GetButtonDown (string name) { return down.Contains (name); }

		/// <summary>
		/// Returns the held value at once with no smoothing, unlike Unity's keyboard axes, which
		/// ramp toward it.
		/// </summary>
		public static float GetAxis (string name) { return axes.TryGetValue (name, out float v) ? v : 0; }

		public static bool GetKeyDown (KeyCode key) { return down.Contains (key.ToString ()); }

		public static bool GetMouseButton (int button) { return held.Contains ("Mouse" + button); }

		internal static void EndFrame ()
		{
			down.Clear ();
			foreach (string name in pressed)
				Host.Release (name);
			pressed.Clear ();
		}

		internal static void Clear ()
		{
			EndFrame ();
			held.Clear ();
			axes.Clear ();
			mousePosition = Vector3.zero;
		}
	}

	/// <summary>Whole numbers kept in a file that the host names, one "key TAB value" a line.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> values = new Dictionary<string, int> ();
		static string file;

		internal static void Open (string path)
		{
			file = path;
			values.Clear ();
			if (path != null && File.Exists (path))
				foreach (string line in File.ReadAllLines (path)) {
					string[] kv = line.Split ('\t');
					values [kv [0]] = int.Parse (kv [1]);
				}
		}

		public static int GetInt (string key, int defaultValue = 0) { return values.TryGetValue (key, out int v) ? v : defaultValue; }

		public static void SetInt (string key, int value) { values [key] = value; }

		public static void DeleteAll () { values.Clear (); }

		public static void Save ()
		{
			if (file != null)
				File.WriteAllLines (file, values.Select (kv => kv.Key + "\t" + kv.Value));
		}
	}

	public static class Resources
	{
		public static Object Load (string path) { return Host.Resource (path); }
	}

	public static class Application
	{
		/// <summary>
		/// The index is ignored: this always rebuilds the one SceneBuilder scene at the end of this
		/// frame or the start of the next, where Unity loads the level with that index.
		/// </summary>
		public static void LoadLevel (int index) { Host.RequestLoad (); }

		public static void Quit ()
		{
			PlayerPrefs.Save ();
			// Only a flag the host loop checks; Unity would close the player here.
			Host.QuitRequested = true;
		}

		/// <summary>JavaScript for the hosting web page; with no page here, the call is printed.</summary>
		public static void ExternalEval (string script) { Host.Output.WriteLine ("page: " + script); }

		/// <summary>
		/// Prints the call with strings quoted, as in page: f("a", 3), where Unity's web player
		/// would call that page function.
		/// </summary>
		public static void ExternalCall (string functionName, params object[] args)
		{
			Host.Output.WriteLine ("page: " + functionName + "(" + string.Join (", ", args.Select (a => a is string s ? "\"" + s + "\"" : a)) + ")");
		}
	}

	public static class Debug
	{
		public static void Log (object message) { Host.Output.WriteLine (message); }

		public static void LogError (object message) { Host.Output.WriteLine ("Error: " + message); }

		/// <summary>No renderer: nothing is drawn.</summary>
		public static void DrawLine (Vector3 start, Vector3 end, Color color) { }
	}

	/// <summary>An orthographic camera of 800 x 600 pixels showing 5 units above and below its centre.</summary>
	public class Camera : Behaviour
	{
		public int cullingMask = -1;
		public float orthographicSize = 5;
		public int pixelWidth = 800, pixelHeight = 600;

		public static Camera main {
			get {
				GameObject go = GameObject.FindGameObjectsWithTag ("MainCamera").FirstOrDefault (g => g.GetComponent<Camera> () != null);
				return go == null ? null : go.GetComponent<Camera> ();
			}
		}

		/// <summary>
		/// Ignores camera rotation and always maps orthographically, unlike Unity, which takes the
		/// camera's rotation and projection into account.
		/// </summary>
		public Vector3 ScreenToWorldPoint (Vector3 p)
		{
			float unitsPerPixel = orthographicSize * 2 / pixelHeight;
			Vector3 c = transform.position;
			return new Vector3 (c.x + (p.x - pixelWidth / 2f) * unitsPerPixel, c.y + (p.y - pixelHeight / 2f) * unitsPerPixel, c.z + p.z);
		}
	}
}
