// Stand-ins for Unity's player services (Unity can't be had here): PlayerPrefs kept in a file
// that the host names, Resources loading the game's XML files and the assets the host registers,
// Debug.Log on standard output, a fixed 854 x 640 Screen, Gizmos that draw nothing, and the
// attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values = new Dictionary<string, int> ();
		static string file;

		/// <summary>
		/// Reads the values kept in path, and keeps every change there; with no path they stay in
		/// memory.
		/// </summary>
		public static void Open (string path)
		{
			file = path;
			values.Clear ();
			if (path == null || !File.Exists (path))
				return;
			foreach (string line in File.ReadAllLines (path)) {
				int split = line.LastIndexOf ('=');
				if (split > 0)
					values [line.Substring (0, split)] = int.Parse (line.Substring (split + 1));
			}
		}

		static void Save ()
		{
			if (file == null)
				return;
			List<string> lines = new List<string> ();
			foreach (KeyValuePair<string, int> pair in values)
				lines.Add (pair.Key + "=" + pair.Value);
			File.WriteAllLines (file, lines);
		}

		public static int GetInt (string key)
		{
			int value;
			return values.TryGetValue (key, out value) ? value : 0;
		}

		public static void SetInt (string key, int value)
		{
			values [key] = value;
			Save ();
		}

		public static bool HasKey (string key)
		{
			return values.ContainsKey (key);
		}

		public static void DeleteAll ()
		{
			values.Clear ();
			Save ();
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Texture : Object
	{
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object> ();

		/// <summary>
		/// Makes a prefab or an atlas loadable by path, as an asset under Resources would be.
		/// </summary>
		public static void Register (string path, Object asset)
		{
			assets [path] = asset;
		}

		public static Object Load (string path)
		{
			return Load<Object> (path);
		}

		/// <summary>
		/// A registered asset, else a TextAsset read from Resources/path.xml beside the program,
		/// else null.
		/// </summary>
		public static T Load<T> (string path) where T : Object
		{
			Object asset;
			if (assets.TryGetValue (path, out asset))
				return asset as T;
			string xml = Path.Combine (AppContext.BaseDirectory, "Resources", path + ".xml");
			if (!File.Exists (xml))
				return null;
			TextAsset text = new TextAsset ();
			text.text = File.ReadAllText (xml);
			return text as T;
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}
	}

	public static class Screen
	{
		public static int width {
			get { return 854; }
		}

		public static int height {
			get { return 640; }
		}
	}

	public static class Gizmos
	{
		public static Color color;

		public static void DrawLine (Vector3 from, Vector3 to)
		{
		}

		public static void DrawCube (Vector3 center, Vector3 size)
		{
		}

		public static void DrawWireCube (Vector3 center, Vector3 size)
		{
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	public class ContextMenu : Attribute
	{
		public ContextMenu (string itemName)
		{
		}
	}

	public class ExecuteInEditMode : Attribute
	{
	}

	public class RequireComponent : Attribute
	{
		public RequireComponent (Type type)
		{
		}
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu (string menuName)
		{
		}
	}
}

namespace UnityEngine.UI
{
}
