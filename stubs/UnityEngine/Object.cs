// Stand-in for UnityEngine.Object (Unity can't be had here): a destroyed object compares equal
// to null, Destroy takes effect at the end of the frame, and Instantiate copies a GameObject with
// its children and components the way Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		static bool Alive (Object o)
		{
			return !ReferenceEquals (o, null) && !o.destroyed;
		}

		public static bool operator == (Object a, Object b)
		{
			return Alive (a) ? ReferenceEquals (a, b) : !Alive (b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool (Object o)
		{
			return Alive (o);
		}

		public static void Destroy (Object obj)
		{
			Engine.Destroy (obj);
		}

		/// <summary>
		/// New component instances get the original's public and [SerializeField] fields, with
		/// references into the copied hierarchy pointed at their copies; delegates are not copied.
		/// </summary>
		public static GameObject Instantiate (GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			GameObject copy = Copy_Tree (original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component && !(pair.Key is Transform))
					Copy_Fields ((Component)pair.Key, (Component)pair.Value, map);
			}
			copy.SetActive (original.activeSelf);
			return copy;
		}

		static GameObject Copy_Tree (GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject (source.name);
			// The copy's root stays inactive until every field is in place.
			go.active = parent != null && source.activeSelf;
			go.tag = source.tag;
			go.transform.SetParent (parent, false);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localEulerAngles = source.transform.localEulerAngles;
			go.transform.localScale = source.transform.localScale;
			map [source] = go;
			map [source.transform] = go.transform;
			foreach (Component c in source.components)
				map [c] = go.AddComponent (c.GetType ());
			foreach (Transform child in source.transform.children)
				Copy_Tree (child.gameObject, go.transform, map);
			return go;
		}

		static void Copy_Fields (Component source, Component copy, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType (); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom (f.FieldType))
						continue;
					if (f.IsPublic || f.IsDefined (typeof(SerializeField), false))
						f.SetValue (copy, Remap (f.GetValue (source), map));
				}
			}
		}

		static object Remap (object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals (o, null) && map.ContainsKey (o))
				return map [o];
			IList list = value as IList;
			if (list == null || value is Array)
				return value;
			IList copy = (IList)Activator.CreateInstance (value.GetType ());
			foreach (object item in list)
				copy.Add (Remap (item, map));
			return copy;
		}
	}
}
