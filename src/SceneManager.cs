/*
 * Switches between child scene objects. Awake registers each Scene_Base child whose object name
 * parses as a Scene_Type. Load_Scene calls On_Hide on the current scene and deactivates it, then
 * activates the requested scene and calls On_Init with the arguments.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SceneManager : MonoBehaviour {
	public static SceneManager instance;
	private Scene_Base current_scene;
	private Dictionary<Scene_Type, Scene_Base> scene_dictionary = new Dictionary<Scene_Type, Scene_Base> ();
	
	void Awake () {
		instance = this;
		
		Scene_Base[] _scenes = gameObject.GetComponentsInChildren<Scene_Base> (true);
		foreach (Scene_Base item in _scenes) {
			try {
				// Enum.Parse is case-sensitive; a name that does not parse is logged and skipped,
				// and for duplicate names the first child found is kept.
				Scene_Type _type = (Scene_Type)Enum.Parse (typeof(Scene_Type), item.gameObject.name);
				if (!scene_dictionary.ContainsKey (_type)) {
					scene_dictionary.Add (_type, item);
				}
			} catch (Exception) {
				Debug.Log ("枚举转换失败,sceneName=" + item.gameObject.name);
			}
		}
	}
	
	public void Load_Scene (Scene_Type _type, params object[] _args) {
		// Asking for the scene already shown does nothing, so On_Init does not rerun; an
		// unregistered type is ignored and the current scene stays visible.
		if (current_scene != null) {
			if (_type == current_scene.type)
				return;
		}
		if (!scene_dictionary.ContainsKey (_type))
			return;
		
		Hide_Scene ();
		Show_Scene (_type, _args);
	}
	
	private void Show_Scene (Scene_Type _type, params object[] _args) {
		Scene_Base _scene = scene_dictionary [_type];
		// The scene is activated before On_Init, so its initialisation runs on an active object.
		NGUITools.SetActive (_scene.gameObject, true);
		_scene.On_Init (_args);
		current_scene = _scene;
	}
	
	private void Hide_Scene () {
		if (current_scene != null) {
			current_scene.On_Hide ();
			NGUITools.SetActive (current_scene.gameObject, false);
		}
	}
}
