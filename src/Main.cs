/*
 * At startup, asks SceneManager to show the main scene.
 */
using UnityEngine;
using UnityEngine.UI;
using OBLELOR;

public class Main : MonoBehaviour {

	void Start () {
		SceneManager.instance.Load_Scene (Scene_Type.Scene_Main);
		
		
	}

}
