// Stand-ins for the NGUI toolkit's events and tweens (NGUI can't be had here): click listeners,
// EventDelegate, UITweener with TweenScale and TweenAlpha, the spring that moves a panel, and the
// centring of a panel's nearest child.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class NGUITools
{
	public static void SetActive (GameObject go, bool state)
	{
		go.SetActive (state);
	}
}

/// <summary>
/// A click (the OnClick message) calls onClick.
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate (GameObject go);

	public VoidDelegate onClick;

	void OnClick ()
	{
		if (onClick != null)
			onClick (gameObject);
	}

	public static UIEventListener Get (GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener> ();
		if (listener == null)
			listener = go.AddComponent<UIEventListener> ();
		return listener;
	}
}

public class EventDelegate
{
	public delegate void Callback ();

	public class Parameter
	{
		public object value;

		public Parameter (UnityEngine.Object obj)
		{
			value = obj;
		}
	}

	Callback mCallback;
	MonoBehaviour mTarget;
	MethodInfo mMethod;
	public Parameter[] parameters;

	public EventDelegate (Callback call)
	{
		mCallback = call;
	}

	/// <summary>
	/// Calls target's method of that name, whatever its access, with the values of parameters.
	/// </summary>
	public EventDelegate (MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethod = Engine.Find_Method (target.GetType (), methodName);
		parameters = new Parameter[mMethod.GetParameters ().Length];
	}

	public void Execute ()
	{
		if (mCallback != null)
			mCallback ();
		else
			mMethod.Invoke (mTarget, BindingFlags.DoNotWrapExceptions, null, Array.ConvertAll (parameters, p => p.value), null);
	}

	public override bool Equals (object obj)
	{
		EventDelegate other = obj as EventDelegate;
		return other != null && Equals (mCallback, other.mCallback) && ReferenceEquals (mTarget, other.mTarget) && mMethod == other.mMethod;
	}

	public override int GetHashCode ()
	{
		return mCallback != null ? mCallback.GetHashCode () : mMethod.GetHashCode ();
	}

	/// <summary>
	/// Leaves out a delegate that the list already holds.
	/// </summary>
	public static void Add (List<EventDelegate> list, EventDelegate del)
	{
		if (!list.Contains (del))
			list.Add (del);
	}

	public static void Execute (List<EventDelegate> list)
	{
		foreach (EventDelegate del in list.ToArray ())
			del.Execute ();
	}
}

/// <summary>
/// Runs tweenFactor toward 1 (PlayForward) or 0 (PlayReverse) by deltaTime / duration, calling
/// OnUpdate each frame; at the end it disables itself and runs onFinished.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate> ();
	float mFactor;
	float mDirection = 1f;

	public float tweenFactor {
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01 (value); }
	}

	public void PlayForward ()
	{
		mDirection = 1f;
		enabled = true;
	}

	public void PlayReverse ()
	{
		mDirection = -1f;
		enabled = true;
	}

	public void AddOnFinished (EventDelegate.Callback del)
	{
		EventDelegate.Add (onFinished, new EventDelegate (del));
	}

	void Update ()
	{
		mFactor = Mathf.Clamp01 (mFactor + mDirection * (duration > 0 ? Time.deltaTime / duration : 1f));
		bool finished = mDirection > 0 ? mFactor >= 1f : mFactor <= 0f;
		OnUpdate (mFactor, finished);
		if (finished) {
			enabled = false;
			EventDelegate.Execute (onFinished);
		}
	}

	protected abstract void OnUpdate (float factor, bool isFinished);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 0f;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		GetComponent<UIWidget> ().alpha = from * (1f - factor) + to * factor;
	}
}

/// <summary>
/// Moves its object's localPosition toward target each frame and disables itself on arrival,
/// when the UICenterOnChild under it reports the centred child.
/// </summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	void Update ()
	{
		Vector3 pos = transform.localPosition;
		pos = pos + (target - pos) * Mathf.Clamp01 (strength * Time.deltaTime);
		if ((target - pos).magnitude < 1f) {
			pos = target;
			enabled = false;
		}
		transform.localPosition = pos;
		if (!enabled) {
			foreach (UICenterOnChild center in GetComponentsInChildren<UICenterOnChild> ())
				center.Report ();
		}
	}
}

/// <summary>
/// Reports through onCenter the child that rests nearest the panel's origin on x: on the first
/// frame after it is enabled, and when a spring of its panel ends.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback (GameObject centeredObject);

	public OnCenterCallback onCenter;
	bool mPending;

	void OnEnable ()
	{
		mPending = true;
	}

	void Update ()
	{
		if (mPending) {
			mPending = false;
			Report ();
		}
	}

	internal void Report ()
	{
		Transform child = Nearest ();
		if (child != null && onCenter != null)
			onCenter (child.gameObject);
	}

	/// <summary>
	/// After a drag: springs the panel (this object's parent) so that the nearest child is centred.
	/// </summary>
	public void Recenter ()
	{
		Transform child = Nearest ();
		if (child == null)
			return;
		Transform panel = transform.parent;
		SpringPanel spring = panel.GetComponent<SpringPanel> ();
		if (spring == null)
			spring = panel.gameObject.AddComponent<SpringPanel> ();
		spring.target = panel.localPosition - new Vector3 (Offset (child), 0, 0);
		spring.enabled = true;
	}

	Transform Nearest ()
	{
		Transform nearest = null;
		foreach (Transform child in transform.children) {
			if (child.gameObject.activeSelf && (nearest == null || Mathf.Abs (Offset (child)) < Mathf.Abs (Offset (nearest))))
				nearest = child;
		}
		return nearest;
	}

	float Offset (Transform child)
	{
		return transform.parent.localPosition.x + transform.localPosition.x + child.localPosition.x;
	}
}
