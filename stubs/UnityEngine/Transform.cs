// Stand-in for UnityEngine.Transform (Unity can't be had here): a hierarchy with local and world
// positions, scale, and rotation about z, read back in [0, 360) as Unity returns it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		Transform mParent;
		internal List<Transform> children = new List<Transform> ();
		float mAngle;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		/// <summary>
		/// Setting the parent keeps the world position, as SetParent (parent, true) does.
		/// </summary>
		public Transform parent {
			get { return mParent; }
			set { SetParent (value, true); }
		}

		public void SetParent (Transform parent, bool worldPositionStays = true)
		{
			Vector3 pos = position;
			Vector3 scale = lossyScale;
			float angle = worldAngle;
			bool was = gameObject.activeInHierarchy;
			if (mParent != null)
				mParent.children.Remove (this);
			mParent = parent;
			if (parent != null)
				parent.children.Add (this);
			if (worldPositionStays) {
				position = pos;
				localScale = Unscale (scale, parent == null ? Vector3.one : parent.lossyScale);
				eulerAngles = new Vector3 (0, 0, angle);
			}
			if (was != gameObject.activeInHierarchy)
				Engine.Propagate (gameObject);
		}

		float worldAngle {
			get { return mParent == null ? mAngle : mAngle + mParent.worldAngle; }
		}

		public Vector3 lossyScale {
			get { return mParent == null ? localScale : Vector3.Scale (mParent.lossyScale, localScale); }
		}

		public Vector3 position {
			get { return mParent == null ? localPosition : mParent.position + Rotate (Vector3.Scale (mParent.lossyScale, localPosition), mParent.worldAngle); }
			set { localPosition = mParent == null ? value : Unscale (Rotate (value - mParent.position, -mParent.worldAngle), mParent.lossyScale); }
		}

		/// <summary>
		/// Rotation here is about z alone: setting these angles keeps only z and drops x and y,
		/// where Unity keeps all three.
		/// </summary>
		public Vector3 localEulerAngles {
			get { return new Vector3 (0, 0, Wrap (mAngle)); }
			set { mAngle = value.z; }
		}

		public Vector3 eulerAngles {
			get { return new Vector3 (0, 0, Wrap (worldAngle)); }
			set { mAngle = mParent == null ? value.z : value.z - mParent.worldAngle; }
		}

		static float Wrap (float angle)
		{
			angle %= 360f;
			return angle < 0 ? angle + 360f : angle;
		}

		static Vector3 Rotate (Vector3 v, float angle)
		{
			float cos = Mathf.Cos (angle * Mathf.Deg2Rad);
			float sin = Mathf.Sin (angle * Mathf.Deg2Rad);
			return new Vector3 (v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
		}

		static Vector3 Unscale (Vector3 v, Vector3 scale)
		{
			return new Vector3 (scale.x == 0 ? 0 : v.x / scale.x, scale.y == 0 ? 0 : v.y / scale.y, scale.z == 0 ? 0 : v.z / scale.z);
		}

		/// <summary>
		/// Follows a path of child names such as "Tower_List/Tower".
		/// </summary>
		public Transform Find (string path)
		{
			Transform t = this;
			foreach (string part in path.Split ('/')) {
				t = t.children.Find (child => child.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public Transform FindChild (string name)
		{
			return Find (name);
		}
	}
}
