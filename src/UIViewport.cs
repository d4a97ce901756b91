/*
 * Each frame, fits this camera's viewport to the screen rectangle that two world transforms occupy
 * in the source camera, scaling its orthographic size with that rectangle's height, and turns the
 * camera off while topLeft is inactive.
 */
using UnityEngine;

/// <summary>
/// Script that's meant to be used with the viewport camera.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			if (topLeft.gameObject.activeInHierarchy)
			{
				Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
				Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

				// Screen coordinates start at the bottom, so bottomRight's y is the rectangle's
				// bottom edge; all values are divided by the screen size to get the 0 to 1
				// viewport range.
				Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
					(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

				// With fullSize 1 and a rectangle half the screen high, the size becomes 0.5.
				float s = fullSize * rect.height;

				if (rect != mCam.rect) mCam.rect = rect;
				if (mCam.orthographicSize != s) mCam.orthographicSize = s;
				mCam.enabled = true;
			}
			else
			{
				mCam.enabled = false;
			}
		}
	}
}
