// Stand-in for UnityEngine.GameObject (Unity can't be had here): the scene objects, their
// components, activation with Unity's Awake/OnEnable/OnDisable calls, and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();
		internal bool active = true;
		public string tag = "Untagged";

		public Transform transform { get; private set; }

		public GameObject (string name)
		{
			this.name = name;
			transform = new Transform ();
			transform.gameObject = this;
			all.Add (this);
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value)
		{
			if (active == value)
				return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy)
				Engine.Propagate (this);
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof(T));
		}

		public Component AddComponent (Type type)
		{
			Component c = (Component)Activator.CreateInstance (type, true);
			c.gameObject = this;
			components.Add (c);
			Engine.Wake (c);
			return c;
		}

		public T GetComponent<T> ()
		{
			foreach (Component c in components) {
				if (c is T)
					return (T)(object)c;
			}
			return default(T);
		}

		/// <summary>
		/// This object and its children, depth first; without includeInactive, inactive objects and
		/// everything under them are skipped.
		/// </summary>
		public T[] GetComponentsInChildren<T> (bool includeInactive = false)
		{
			List<T> list = new List<T> ();
			Collect (list, includeInactive);
			return list.ToArray ();
		}

		void Collect<T> (List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in components) {
				if (c is T)
					list.Add ((T)(object)c);
			}
			foreach (Transform child in transform.children)
				child.gameObject.Collect (list, includeInactive);
		}

		/// <summary>
		/// Unity by default logs an error when no component takes the message; here nothing
		/// happens.
		/// </summary>
		public void SendMessage (string methodName, object value = null)
		{
			foreach (Component c in components.ToArray ())
				Engine.Call (c, methodName, value);
		}

		/// <summary>
		/// A tag not defined in the project throws in Unity; here it matches no object and gives an
		/// empty array.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			return all.FindAll (go => go.tag == tag && go.activeInHierarchy).ToArray ();
		}
	}
}
