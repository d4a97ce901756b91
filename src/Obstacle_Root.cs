/*
 * Spawns a level's obstacles from Obstacle_Data and reuses sprite copies through a pool. Each
 * obstacle's cells are marked as obstacle, and its On_Dead points back here. When one dies its
 * cells are freed again and obsRemain counts down. At zero, Scene_Map's all-clear flag is set and
 * a tween plays; PlayEnd hides it when the tween finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Obstacle_Root : MonoBehaviour
{
	public UISprite ui_sprite;
	
	private int number;
	private int type;

	public static Obstacle_Root instance;
	/// <summary>
	/// Must equal Grid_Map's size, because neighbour cells are found by adding size to the id.
	/// </summary>
	private int size = 70;

	//利用格子顺序固定的dictionary取当前格子进行格子状态改变
	public Dictionary<int, Grid_Node> dictionary = new Dictionary<int, Grid_Node>();
	Map_Data map_data;

	int grid;
	public ArrayList array_list;
	/// <summary>
	/// use_list and idle_list form a pool: Get_Object takes an idle object first and creates one
	/// only when none is idle.
	/// </summary>
	List<GameObject> use_list = new List<GameObject> ();
	List<GameObject> idle_list = new List<GameObject> ();

	public int obsRemain = 0;
	public TweenScale allClear;

	void Awake ()
	{
		instance = this;
	}



	GameObject Get_Object ()
	{
		GameObject go = null;
		if (idle_list.Count > 0) {
			go = idle_list [0];
			idle_list.Remove (go);
		} else {
			go = Add_Object ();
		}
		
		use_list.Add (go);
		return go;
	}
	void Recycle_Object (GameObject _obj)
	{
		use_list.Remove (_obj);
		idle_list.Add (_obj);
	}
	GameObject Add_Object ()
	{
		// Clones ui_sprite under its parent and names it by a counter that Spawn_Obstacle resets
		// to 0.
		GameObject go = GameObject.Instantiate (ui_sprite.gameObject) as GameObject;
		go.transform.SetParent (ui_sprite.transform.parent, false);
		go.name = number.ToString ();
		number++;
		return go;
	}

	public void Spawn_Obstacle (List<Obstacle_Data> obs_data, Dictionary<int, Grid_Node> grid_dictionary) {
		number = 0;
		dictionary = new Dictionary<int, Grid_Node>();
		array_list = new ArrayList ();
		// Keeps a reference to the caller's dictionary, not a copy, so the cell changes below show
		// in every holder of it.
		dictionary = grid_dictionary;
		obsRemain = obs_data.Count;
		foreach (Obstacle_Data obs in obs_data) {
			type = obs.obstacle_type;
			grid = obs.position;
			GameObject insObj = Get_Object ();
			insObj.transform.SetParent (transform);
			
			UISprite sprite = insObj.GetComponent<UISprite> ();
			sprite.spriteName = obs.obs_name;
			sprite.MakePixelPerfect ();
			BoxCollider coll = insObj.GetComponent<BoxCollider> ();
			coll.size = sprite.localSize;


			// Type 1 covers one cell. Type 2 adds grid-1, the row below. Type 3 adds grid+size,
			// the next column. Type 4 covers a 2x2 block, e.g. 143, 142, 213 and 212. A neighbour
			// off the grid throws KeyNotFoundException.
			if (type == 1) {
				dictionary [grid].grid_type = Grid_Node.Grid_Type.obstacle;

				insObj.transform.localPosition = dictionary[grid].transform.localPosition;
			}else if (type == 2){
				dictionary [grid].grid_type = Grid_Node.Grid_Type.obstacle;
				dictionary [grid-1].grid_type = Grid_Node.Grid_Type.obstacle;
				// The sprite is shifted by half a cell so it sits between the two covered cells.
				insObj.transform.localPosition = dictionary[grid].transform.localPosition - new Vector3 (0,size*0.5f,0);
			}else if (type == 3){
				dictionary [grid].grid_type = Grid_Node.Grid_Type.obstacle;
				dictionary [grid+size].grid_type = Grid_Node.Grid_Type.obstacle;
				insObj.transform.localPosition = dictionary[grid].transform.localPosition + new Vector3 (size*0.5f,0,0);
			}else if (type == 4){
				dictionary [grid].grid_type = Grid_Node.Grid_Type.obstacle;
				dictionary [grid-1].grid_type = Grid_Node.Grid_Type.obstacle;
				dictionary [grid+size].grid_type = Grid_Node.Grid_Type.obstacle;
				dictionary [grid+size-1].grid_type = Grid_Node.Grid_Type.obstacle;
				insObj.transform.localPosition = dictionary[grid].transform.localPosition + new Vector3 (size*0.5f,-size*0.5f,0);
			}

			Obstacle _obs = insObj.AddComponent<Obstacle>();
			_obs.On_Dead = On_Dead_Call_Back;
			_obs.InitData (obs.obstacle_hp, obs.obstacle_price, type, grid);
			array_list.Add(_obs);
		}

		allClear.AddOnFinished(PlayEnd);
	}

	void PlayEnd ()
	{
		NGUITools.SetActive (allClear.gameObject, false);
	}

	/// <summary>
	/// Frees the same cells Spawn_Obstacle marked for this type by setting them back to available.
	/// </summary>
	void On_Dead_Call_Back (Obstacle _obs)
	{
		int type = _obs.type;
		int grid = _obs.grid;
		if (type == 1) {
			dictionary[grid].grid_type = Grid_Node.Grid_Type.available;
		}else if (type == 2){
			dictionary[grid].grid_type = Grid_Node.Grid_Type.available;
			dictionary[grid-1].grid_type = Grid_Node.Grid_Type.available;
		}else if (type == 3){
			dictionary[grid].grid_type = Grid_Node.Grid_Type.available;
			dictionary[grid+size].grid_type = Grid_Node.Grid_Type.available;
		}else if (type == 4){
			dictionary[grid].grid_type = Grid_Node.Grid_Type.available;
			dictionary[grid-1].grid_type = Grid_Node.Grid_Type.available;
			dictionary[grid+size].grid_type = Grid_Node.Grid_Type.available;
			dictionary[grid-1+size].grid_type = Grid_Node.Grid_Type.available;
		}
		if (GameControl.instance.soundOn) {
			GetComponent<AudioSource>().Play();
		}
		array_list.Remove (_obs);
		Destroy (_obs.gameObject);

		obsRemain--;
		// obsRemain starts at obs_data.Count, so a level with no obstacles never reaches this
		// branch.
		if (obsRemain <= 0) {
	
			Scene_Map.instance.isAllClear = true;
			// Resetting the scale and tweenFactor replays the all-clear tween from the start.
			allClear.gameObject.transform.localScale = Vector3.zero;
			NGUITools.SetActive (allClear.gameObject, true);
			allClear.tweenFactor = 0;
			allClear.PlayForward();
			if (GameControl.instance.soundOn) {
				allClear.gameObject.GetComponent<AudioSource>().Play();
			}
		}

		// Tutorial hook: moves to step 6 when help mode is at step 5.
		if (Scene_Map.instance.isHelp && Scene_Map.instance.helpStep == 5) {
		
			Scene_Map.instance.Step6();
		}
	}
}
