/*
 * Base for screens that SceneManager switches between. On_Init stores the arguments and routes
 * clicks from every collider under the scene, including inactive ones, to the virtual On_Click.
 * On_Hide is an empty hook for subclasses.
 */
using UnityEngine;

public class Scene_Base : MonoBehaviour
{
	protected Scene_Type _type;
	protected object[] _args;
	public Scene_Type type {
		get { return _type; }
	}
	
	public object[] args {
		get { return _args; }
	}

	public virtual void On_Init (params object[] _args)
	{
		// Subclasses that override On_Init need to call the base method to keep args and click
		// routing.
		this._args = _args;
		BoxCollider[] boxs = gameObject.GetComponentsInChildren<BoxCollider> (true);
		foreach (BoxCollider item in boxs) {
			UIEventListener listener = UIEventListener.Get(item.gameObject);
			listener.onClick = On_Click;
		}
	}

	public virtual void On_Click (GameObject _click)
	{
	}
	
	public virtual void On_Hide ()
	{
	}
}
