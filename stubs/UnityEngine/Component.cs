// Stand-ins for Unity's components (Unity can't be had here): Component, Behaviour,
// MonoBehaviour with coroutines, the box trigger collider, Rigidbody, and plain AudioSource and
// Camera that neither play nor draw.
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal bool awoken;
		internal bool live;
		internal bool started;

		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public string tag {
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		internal virtual bool isEnabled {
			get { return true; }
		}

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive = false)
		{
			return gameObject.GetComponentsInChildren<T> (includeInactive);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField]
		bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set {
				m_Enabled = value;
				Engine.Refresh (this);
			}
		}

		internal override bool isEnabled {
			get { return m_Enabled; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Runs up to the first yield at once; the rest runs in later frames until the object is
		/// deactivated or destroyed.
		/// </summary>
		public void StartCoroutine (IEnumerator routine)
		{
			Engine.Start_Routine (this, routine);
		}

		public static void print (object message)
		{
			Debug.Log (message);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	/// <summary>
	/// A trigger box of size (local units, scaled by lossyScale) centred on its object.
	/// </summary>
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	/// <summary>
	/// Unity sends trigger messages only where one of the two objects has a Rigidbody.
	/// </summary>
	public class Rigidbody : Component
	{
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying;

		public void Play ()
		{
			isPlaying = true;
		}
	}

	/// <summary>
	/// An orthographic camera that draws nothing.
	/// </summary>
	public class Camera : Behaviour
	{
		public Rect rect = new Rect (0, 0, 1, 1);
		public float orthographicSize = 1f;

		public static Camera main {
			get {
				foreach (GameObject go in GameObject.FindGameObjectsWithTag ("MainCamera")) {
					Camera camera = go.GetComponent<Camera> ();
					if (camera != null && camera.enabled)
						return camera;
				}
				return null;
			}
		}

		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			float width = rect.width * Screen.width;
			float height = rect.height * Screen.height;
			float scale = height / 2 / orthographicSize;
			Vector3 offset = position - transform.position;
			return new Vector3 (rect.x * Screen.width + width / 2 + offset.x * scale,
				rect.y * Screen.height + height / 2 + offset.y * scale, offset.z);
		}
	}
}
