// Stand-in for Unity's player loop (Unity can't be had here): each frame runs the due Starts,
// Update, the coroutine steps, LateUpdate, the trigger checks and then the pending destroys.
// Methods such as Update are found by name whatever their access, as Unity finds them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public float until;
			public int frame;
			public bool done;
		}

		static int frame;
		static List<Routine> routines = new List<Routine> ();
		static List<Object> doomed = new List<Object> ();
		static HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)> ();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();

		/// <summary>
		/// Drops the whole scene, as a fresh start of the player would.
		/// </summary>
		public static void Reset ()
		{
			foreach (GameObject go in GameObject.all) {
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			GameObject.all.Clear ();
			routines.Clear ();
			doomed.Clear ();
			contacts.Clear ();
			Resources.assets.Clear ();
			Time.timeScale = 1f;
			Time.time = 0;
			frame = 0;
		}

		public static void Tick (float step)
		{
			frame++;
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			List<Component> live = new List<Component> ();
			foreach (GameObject go in GameObject.all.ToArray ()) {
				if (go.activeInHierarchy)
					live.AddRange (go.components);
			}
			foreach (Component c in live) {
				if (c.live && !c.started) {
					c.started = true;
					Call (c, "Start", null);
				}
			}
			Run (live, "Update");
			foreach (Routine r in routines.ToArray ()) {
				if (!r.done && r.frame < frame && Time.time + 0.0001f >= r.until)
					Step (r);
			}
			Run (live, "LateUpdate");
			Triggers ();
			Flush ();
		}

		static void Run (List<Component> live, string method)
		{
			foreach (Component c in live) {
				if (c.live && c.started)
					Call (c, method, null);
			}
		}

		internal static void Call (Component c, string method, object value)
		{
			if (c.destroyed)
				return;
			MethodInfo m;
			if (!methods.TryGetValue ((c.GetType (), method), out m)) {
				m = Find_Method (c.GetType (), method);
				methods [(c.GetType (), method)] = m;
			}
			if (m != null)
				m.Invoke (c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters ().Length == 0 ? null : new object[] { value }, null);
		}

		internal static MethodInfo Find_Method (Type type, string method)
		{
			for (Type t = type; t != null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == method && m.GetParameters ().Length <= 1)
						return m;
				}
			}
			return null;
		}

		/// <summary>
		/// Awake once the component is first active in the hierarchy, then OnEnable or OnDisable as
		/// its state changes.
		/// </summary>
		internal static void Wake (Component c)
		{
			if (c.destroyed)
				return;
			if (!c.awoken && c.gameObject.activeInHierarchy) {
				c.awoken = true;
				Call (c, "Awake", null);
			}
			Refresh (c);
		}

		internal static void Refresh (Component c)
		{
			bool on = c.awoken && !c.destroyed && c.isEnabled && c.gameObject.activeInHierarchy;
			if (on == c.live)
				return;
			c.live = on;
			Call (c, on ? "OnEnable" : "OnDisable", null);
		}

		internal static void Propagate (GameObject go)
		{
			foreach (Component c in go.components.ToArray ()) {
				Wake (c);
				if (!go.activeInHierarchy)
					Stop_Routines (c);
			}
			foreach (Transform child in go.transform.children.ToArray ()) {
				if (child.gameObject.active)
					Propagate (child.gameObject);
			}
		}

		internal static void Start_Routine (MonoBehaviour owner, IEnumerator steps)
		{
			// On an inactive object this returns without running any step and without a message,
			// whereas Unity's StartCoroutine logs an error in that case.
			if (!owner.gameObject.activeInHierarchy)
				return;
			Routine r = new Routine ();
			r.owner = owner;
			r.steps = steps;
			routines.Add (r);
			Step (r);
		}

		static void Step (Routine r)
		{
			if (!r.steps.MoveNext ()) {
				r.done = true;
				routines.Remove (r);
				return;
			}
			WaitForSeconds wait = r.steps.Current as WaitForSeconds;
			r.until = wait == null ? 0 : Time.time + wait.seconds;
			r.frame = frame;
		}

		static void Stop_Routines (Component c)
		{
			foreach (Routine r in routines.FindAll (r => ReferenceEquals (r.owner, c)))
				r.done = true;
			routines.RemoveAll (r => r.done);
		}

		internal static void Destroy (Object obj)
		{
			doomed.Add (obj);
		}

		static void Flush ()
		{
			while (doomed.Count > 0) {
				Object[] list = doomed.ToArray ();
				doomed.Clear ();
				foreach (Object o in list) {
					if (o.destroyed)
						continue;
					GameObject go = o as GameObject;
					if (go != null) {
						if (go.transform.parent != null)
							go.transform.parent.children.Remove (go.transform);
						Kill (go);
					} else {
						Kill ((Component)o);
						((Component)o).gameObject.components.Remove ((Component)o);
					}
				}
			}
		}

		static void Kill (GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray ())
				Kill (child.gameObject);
			foreach (Component c in go.components.ToArray ())
				Kill (c);
			go.transform.destroyed = true;
			go.destroyed = true;
			GameObject.all.Remove (go);
		}

		/// <summary>
		/// Only OnDisable is called here, and only on a live component; OnDestroy is never called,
		/// whereas Unity calls it on a destroyed behaviour that had been awoken.
		/// </summary>
		static void Kill (Component c)
		{
			if (c.live) {
				c.live = false;
				Call (c, "OnDisable", null);
			}
			c.destroyed = true;
			Stop_Routines (c);
		}

		/// <summary>
		/// Where the boxes of two active, enabled colliders begin to overlap on x and y and one of
		/// the two objects has a Rigidbody, both objects get OnTriggerEnter once for that entry.
		/// </summary>
		static void Triggers ()
		{
			List<BoxCollider> boxes = new List<BoxCollider> ();
			List<bool> bodies = new List<bool> ();
			foreach (GameObject go in GameObject.all) {
				if (!go.activeInHierarchy)
					continue;
				BoxCollider box = go.GetComponent<BoxCollider> ();
				if (box != null && box.enabled) {
					boxes.Add (box);
					bodies.Add (go.GetComponent<Rigidbody> () != null);
				}
			}
			HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)> ();
			for (int i = 0; i < boxes.Count; i++) {
				if (!bodies [i])
					continue;
				for (int j = 0; j < boxes.Count; j++) {
					if (i == j || (bodies [j] && j < i))
						continue;
					BoxCollider a = boxes [i], b = boxes [j];
					if (!Overlap (a, b))
						continue;
					touching.Add ((a, b));
					if (contacts.Contains ((a, b)))
						continue;
					a.gameObject.SendMessage ("OnTriggerEnter", b);
					if (Overlap (a, b))
						b.gameObject.SendMessage ("OnTriggerEnter", a);
				}
			}
			contacts = touching;
		}

		/// <summary>
		/// Each box is centred on its object's position and sized by lossyScale alone, so a
		/// BoxCollider center offset and the object's rotation count for nothing here, unlike
		/// Unity.
		/// </summary>
		static bool Overlap (BoxCollider a, BoxCollider b)
		{
			if (a.destroyed || b.destroyed || !a.enabled || !b.enabled || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy)
				return false;
			Vector3 pa = a.transform.position, pb = b.transform.position;
			Vector3 sa = Vector3.Scale (a.size, a.transform.lossyScale), sb = Vector3.Scale (b.size, b.transform.lossyScale);
			return Mathf.Abs (pa.x - pb.x) * 2 < Mathf.Abs (sa.x) + Mathf.Abs (sb.x)
				&& Mathf.Abs (pa.y - pb.y) * 2 < Mathf.Abs (sa.y) + Mathf.Abs (sb.y);
		}
	}

	public static class Time
	{
		/// <summary>
		/// The frame step times timeScale.
		/// </summary>
		public static float deltaTime;
		public static float timeScale = 1f;
		public static float time;
	}

	public class WaitForSeconds
	{
		public float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}
}
