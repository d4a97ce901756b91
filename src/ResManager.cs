/*
 * Wraps Resources.Load<T>, which returns null when no asset of type T is at the path under a
 * Resources folder.
 */
using UnityEngine;

public class ResManager : MonoBehaviour
{
	public static ResManager instance;

	void Awake ()
	{
		instance = this;
	}

	public T Load<T> (string path) where T : Object
	{
		T _load = Resources.Load<T> (path);
		return _load;
	}
}
