// Stand-in for the Unity player (Unity can't be had here): starts the scene that Scene.cs builds,
// runs frames at a fixed step and takes a player's typed commands.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Host
{
	public class Game
	{
		public const float Step = 1f / 30;

		/// <summary>
		/// Builds the scene under an inactive root and activates it, so that every Awake runs before
		/// the first frame's Main.Start opens the main menu. PlayerPrefs are kept in prefs, or in
		/// memory when it is null.
		/// </summary>
		public static Game Start (string prefs)
		{
			Engine.Reset ();
			PlayerPrefs.Open (prefs);
			Scene.Build ().SetActive (true);
			Engine.Tick (Step);
			return new Game ();
		}

		/// <summary>
		/// Runs one command line; returns what it prints, or null after quit.
		/// </summary>
		public string Run (string line)
		{
			string[] words = line.Split ((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return "";
			if (words [0] == "click" && words.Length == 2)
				return Click (words [1]);
			if (words [0] == "wait" && words.Length == 2) {
				Wait (float.Parse (words [1], CultureInfo.InvariantCulture));
				return "";
			}
			if (words [0] == "drag" && words.Length == 3)
				return Drag (words [1], float.Parse (words [2], CultureInfo.InvariantCulture));
			if (words [0] == "show" && words.Length <= 2)
				return Show (words.Length == 2 ? words [1] : null);
			if (words [0] == "quit")
				return null;
			return "commands: click NAME, wait SECONDS, drag NAME DX, show [NAME], quit";
		}

		/// <summary>
		/// Sends OnClick to the active object with an enabled BoxCollider and a non-zero scale whose
		/// name, or the end of whose path, is name, then runs the rest of that frame.
		/// </summary>
		public string Click (string name)
		{
			GameObject go = Find (name, true);
			if (go == null)
				return "nothing to click named " + name;
			go.SendMessage ("OnClick");
			Engine.Tick (Step);
			return "";
		}

		/// <summary>
		/// Runs frames for that much game time.
		/// </summary>
		public void Wait (float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time + 0.0001f < end)
				Engine.Tick (Step);
		}

		/// <summary>
		/// Moves the named panel dx on x and lets its UICenterOnChild recenter it.
		/// </summary>
		public string Drag (string name, float dx)
		{
			GameObject panel = Find (name, false);
			if (panel == null)
				return "nothing to drag named " + name;
			panel.transform.localPosition += new Vector3 (dx, 0, 0);
			foreach (UICenterOnChild center in panel.GetComponentsInChildren<UICenterOnChild> ())
				center.Recenter ();
			return "";
		}

		/// <summary>
		/// The active objects with a non-zero scale under name (all of them when it is null) as an
		/// indented tree, with each one's position on screen in pixels from its centre, each label's
		/// text, each sprite's name and each toggle's state.
		/// </summary>
		public string Show (string name)
		{
			StringBuilder text = new StringBuilder ();
			if (name != null) {
				GameObject go = Find (name, false);
				if (go == null)
					return "nothing to show named " + name;
				Print (go, 0, text);
			} else {
				foreach (GameObject go in GameObject.all.ToArray ()) {
					if (go.transform.parent == null)
						Print (go, 0, text);
				}
			}
			return text.ToString ().TrimEnd ();
		}

		static void Print (GameObject go, int depth, StringBuilder text)
		{
			if (!go.activeSelf || !Scaled (go))
				return;
			Vector3 pos = go.transform.position * 320;
			text.Append (' ', depth * 2).Append (go.name).Append (" (").Append ((int)Math.Round (pos.x)).Append (", ").Append ((int)Math.Round (pos.y)).Append (')');
			UILabel label = go.GetComponent<UILabel> ();
			if (label != null)
				text.Append (" \"").Append (label.text).Append ('"');
			UISprite sprite = go.GetComponent<UISprite> ();
			if (sprite != null && !string.IsNullOrEmpty (sprite.spriteName))
				text.Append (" [").Append (sprite.spriteName).Append (']');
			UIToggle toggle = go.GetComponent<UIToggle> ();
			if (toggle != null)
				text.Append (toggle.value ? " on" : " off");
			text.AppendLine ();
			foreach (Transform child in go.transform.children)
				Print (child.gameObject, depth + 1, text);
		}

		/// <summary>
		/// The first active object, depth first, whose name or the end of whose path is name.
		/// </summary>
		public GameObject Find (string name, bool clickable = false)
		{
			foreach (GameObject go in GameObject.all.ToArray ()) {
				if (go.transform.parent == null) {
					GameObject found = Search (go, go.name, name, clickable);
					if (found != null)
						return found;
				}
			}
			return null;
		}

		static GameObject Search (GameObject go, string path, string name, bool clickable)
		{
			if (!go.activeSelf)
				return null;
			if ((go.name == name || path.EndsWith ("/" + name)) && (!clickable || Clickable (go)))
				return go;
			foreach (Transform child in go.transform.children) {
				GameObject found = Search (child.gameObject, path + "/" + child.name, name, clickable);
				if (found != null)
					return found;
			}
			return null;
		}

		static bool Clickable (GameObject go)
		{
			BoxCollider box = go.GetComponent<BoxCollider> ();
			return box != null && box.enabled && Scaled (go);
		}

		// What is scaled to zero can't be seen or clicked.
		static bool Scaled (GameObject go)
		{
			Vector3 scale = go.transform.lossyScale;
			return scale.x != 0 && scale.y != 0;
		}
	}
}
