/*
 * Runs one level from setup to the start of enemy waves. On_Init stores the map id and then calls
 * Spawn_Grid, which loads that map's data and builds the grid, path, gold label hook and enemy
 * spawner. Obstacles are then placed on that grid. After that, On_Init starts the tutorial, shows
 * a new-tower card or starts the countdown. Count_Ready and tweenEnd call each other to count down
 * from 3 to 0 and then start the enemies. Button clicks pass from On_Click to Button_Click, grid
 * clicks go to Click_Grid, and some player actions move the tutorial forward when helpStep
 * matches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Scene_Map : Scene_Base
{
	public GameObject stop_menu;

	public GameObject sprite_pause;

	public GameObject sprite_waves;

	public Grid_Map grid_map;

	/// <summary>
	/// Grid cells keyed by grid id; the start, end and path ids in map_data must all be keys here.
	/// </summary>
	Dictionary<int, Grid_Node> grid_dictionary;

	Map_Data map_data;
	int mapId;

	public Enemy_Root enemy_root;

	public Path_Root path_root;
	List<Path_Node> path_list;

	public UILabel label_gold;

	public UISprite button_speed;
	public UISprite button_pause;

	public GameObject startSprite;

	public UITexture backImg;
	public UITexture pathImg;
	public GameObject point_enemy;

	public static Scene_Map instance;

	public GameObject sprite_ready;
	public GameObject sprite_count;
	public bool isReady;
	/// <summary>
	/// Countdown value shown as sprite "ui-" + count; set to 3 per level and lowered by tweenEnd.
	/// </summary>
	int count = 0;
	TweenScale tween;

	public GameObject arrow_sprite;

	public bool isAllClear;

	public GameObject help;
	public bool isHelp;
	/// <summary>
	/// Current tutorial step, 1 to 7; Click_Grid and SetGameSpeed compare it to decide when to
	/// advance.
	/// </summary>
	public int helpStep;

	public GameObject newTower;

	void Awake(){
		// Static handle so other scripts can reach the running map screen.
		instance = this;
		isReady = false;
		isAllClear = false;
		isHelp = false;
	}

	//开场界面初始化
	public override void On_Init (params object[] _args)
	{
		base.On_Init (_args);

		// With no arguments only the base setup runs and the level is not built.
		if(_args.Length < 1)
		{
			return;
		}

		// The first argument must be a boxed int map id; Spawn_Grid loads its data, so this comes
		// first.
		mapId = (int)_args [0];
		count = 3;
		// Cached before any Count_Ready call, which replays this tween on every tick.
		tween = sprite_count.GetComponent<TweenScale> ();
		// The screen is reused, so a level starts from no all-clear and no tutorial step.
		isAllClear = isHelp = false;
		// Each child Step1 to Step6 must exist under help.
		for (int i = 1; i <= 6; i++)
			NGUITools.SetActive (help.transform.FindChild ("Step" + i).gameObject, false);
		//生成地图
		Spawn_Grid ();

        //生成障碍物
        Obstacle_Root.instance.Spawn_Obstacle(map_data.obs_data, grid_dictionary);

		if (mapId == 1001) {//新手引导
			// PlayerPrefs returns 0 for a missing key, so a level with no saved value counts as
			// below 2 and gets the first-visit path.
			int num = PlayerPrefs.GetInt ("StickDefenceLevel" + mapId);
			if (num < 2) {
				// On its first visit, map 1001 runs the tutorial and holds back the countdown
				// until Step7.
				Step1 ();
				NGUITools.SetActive (sprite_ready, false);
			} else {
				Count_Ready();
				NGUITools.SetActive(sprite_ready, true);
			}
		} else {
			int num = PlayerPrefs.GetInt ("StickDefenceLevel" + mapId);
			if(num < 2){//首次进入关卡
				ShowNewTower(map_data.newTower);
			} else {
				Count_Ready();
				NGUITools.SetActive(sprite_ready, true);
			}
		}
	}
	
	public override void On_Hide ()
	{
		base.On_Hide ();
	}
	
	public override void On_Click (GameObject _click)
	{
		base.On_Click (_click);
		Button_Click (_click);
	}
	/// <summary>
	/// A num of 0 means no card and goes straight to the countdown. Otherwise the child named by
	/// the number, for example "3", is shown with its scale tween replayed from 0, and the
	/// countdown waits for its Button_Start.
	/// </summary>
	void ShowNewTower(int num){
		if (num == 0) {
			Count_Ready ();
			NGUITools.SetActive (sprite_ready, true);
		} else {
			GameObject obj = newTower.transform.FindChild (num.ToString ()).gameObject;
			NGUITools.SetActive (obj, true);
			// A local tween, separate from the countdown's cached field.
			TweenScale tween = obj.GetComponent<TweenScale> ();
			tween.enabled = true;
			tween.tweenFactor = 0;
			tween.PlayForward ();
			UIEventListener listener = UIEventListener.Get (obj.transform.FindChild ("Button_Start").gameObject);
			listener.onClick = OnBtnStart;
		}
	}
	void OnBtnStart(GameObject click){
		Count_Ready ();
		NGUITools.SetActive (sprite_ready, true);
		// The click comes from Button_Start, so its parent is the card being closed.
		NGUITools.SetActive (click.transform.parent.gameObject, false);
	}
	void Count_Ready ()
	{
		// Only true on the first tick, when count is 3, so the ready sound plays once.
		if(count > 2){
			if(GameControl.instance.soundOn)
				sprite_ready.GetComponent<AudioSource>().Play();
		}
		NGUITools.SetActive (arrow_sprite, true);
		arrow_sprite.transform.position = startSprite.transform.position;
		// The arrow turns 90 degrees per step; for example, arrow 3 gives (3-1)*90 = 180.
		arrow_sprite.transform.localEulerAngles = new Vector3 (0, 0, (map_data.arrow-1) * 90);
		sprite_count.GetComponent<UISprite> ().spriteName = "ui-" + count;
		sprite_count.GetComponent<UISprite> ().MakePixelPerfect ();
		// A nonzero count replays the tween, and its finish calls tweenEnd for the next tick. At 0
		// the last frame stays up for one second in StartGo.
		if (count != 0) {
			tween.tweenFactor = 0;
			tween.PlayForward ();
			tween.AddOnFinished (tweenEnd);
		} else {
			if(GameControl.instance.soundOn)
				sprite_count.GetComponent<AudioSource>().Play();
			StartCoroutine(StartGo());
		}

	}

	/// <summary>
	/// Calls tweenEnd while count is 0, which starts the enemies, then hides the ready sprite and
	/// the arrow.
	/// </summary>
	IEnumerator StartGo(){
		yield return new WaitForSeconds(1.0f);
		tweenEnd ();
		NGUITools.SetActive (sprite_ready, false);
		NGUITools.SetActive (arrow_sprite, false);
	}

	/// <summary>
	/// Each step hides the previous step's child and shows its own; Step7 ends the tutorial.
	/// </summary>
	public void Step1(){
		isHelp = true;
		helpStep = 1;
		NGUITools.SetActive (help.transform.FindChild ("Step1").gameObject, true);
	}
	public void Step2(){
		helpStep = 2;
		NGUITools.SetActive (help.transform.FindChild ("Step1").gameObject, false);
		NGUITools.SetActive (help.transform.FindChild ("Step2").gameObject, true);
	}
	public void Step3(){
		helpStep = 3;
		NGUITools.SetActive (help.transform.FindChild ("Step2").gameObject, false);
		NGUITools.SetActive (help.transform.FindChild ("Step3").gameObject, true);
	}
	public void Step4(){
		helpStep = 4;
		NGUITools.SetActive (help.transform.FindChild ("Step3").gameObject, false);
		NGUITools.SetActive (help.transform.FindChild ("Step4").gameObject, true);
	}
	public void Step5(){
		helpStep = 5;
		NGUITools.SetActive (help.transform.FindChild ("Step4").gameObject, false);
		NGUITools.SetActive (help.transform.FindChild ("Step5").gameObject, true);
	}
	public void Step6(){
		helpStep = 6;
		NGUITools.SetActive (help.transform.FindChild ("Step5").gameObject, false);
		NGUITools.SetActive (help.transform.FindChild ("Step6").gameObject, true);
	}
	public void Step7(){
		helpStep = 7;
		NGUITools.SetActive (help.transform.FindChild ("Step6").gameObject, false);
		isHelp = false;
		// After the tutorial, the level goes through the same card-or-countdown choice as other
		// first visits.
		ShowNewTower(map_data.newTower);
	}

	/// <summary>
	/// For example, 3 becomes 2, then 1, then 0. With count at 0, Count_Ready takes the StartGo
	/// path, which calls this again and starts the enemy coroutine.
	/// </summary>
	void tweenEnd(){
		if (count > 0) {
			count -= 1;
			Count_Ready ();
		} else if(enemy_root != null) {
			enemy_root.StartCor ();
		}
	}

	/// <summary>
	/// Dispatches on the clicked object's name; unknown names do nothing.
	/// </summary>
	void Button_Click (GameObject _click)
	{
		if (_click.name.Equals ("Button_Menu")) {
			GameControl.instance.gamePause = true;
			NGUITools.SetActive (stop_menu, true);
		} else if (_click.name.Equals ("Button_Continue")) {
			GameControl.instance.gamePause = false;
			NGUITools.SetActive (stop_menu, false);
		} else if (_click.name.Equals ("Button_Restart")) {
			GameControl.instance.Quit_Game ();
			// Reloads this screen with the same id, which On_Init reads back as mapId.
			SceneManager.instance.Load_Scene (Scene_Type.Scene_Map, new object[]{map_data.id});
		} else if (_click.name.Equals ("Button_Back")) {
			GameControl.instance.Quit_Game ();
			SceneManager.instance.Load_Scene (Scene_Type.Scene_Level, new object[]{map_data.back_img});
		} else if(_click.name.Equals("Button_Pause")) {
			// Toggles the pause flag and swaps the button sprite to match the new state.
			GameControl.instance.gamePause = !GameControl.instance.gamePause;
			if(GameControl.instance.gamePause)
			{
				button_pause.spriteName = "ui-ztzt2";
				Pause_Game ();
			}
			else
			{
				button_pause.spriteName = "ui-ztzt1";
				Continue_Game ();
			}
		} else if(_click.name.Equals("Button_Speed")) {
            SetGameSpeed(current_speed == 1 ? 2 : 1);
		}
	}

	/// <summary>
	/// Only 1 or 2; Button_Speed flips between them.
	/// </summary>
	int current_speed = 1;

	void Pause_Game(){
		NGUITools.SetActive (sprite_pause, true);
		NGUITools.SetActive (sprite_waves, false);
	}

	void Continue_Game(){
		NGUITools.SetActive (sprite_pause, false);
		NGUITools.SetActive (sprite_waves, true);
	}

	/// <summary>
	/// Time.timeScale scales Unity's game time; other values leave speed unchanged. During tutorial
	/// step 6 any call moves on to Step7.
	/// </summary>
	public void SetGameSpeed(int speed){
		if (speed == 1) {
			current_speed = 1;
			button_speed.spriteName = "ui-bsan1";
			Time.timeScale = 1f;
		} else if(speed == 2){
			current_speed = 2;
			button_speed.spriteName = "ui-bsan2";
			Time.timeScale = 2f;
		}
		if(isHelp && helpStep == 6){
			Step7();
		}
	}
	//生成地图
	public void Spawn_Grid ()
	{
        // Needs mapId to be set; the background and path textures come from the Resources folders
        // "Bg/" and "Path/".
        map_data = DataManager.instance.Load_Level_XML(mapId);
        backImg.mainTexture = Resources.Load<Texture>("Bg/" + map_data.back_img);
        pathImg.mainTexture = Resources.Load<Texture>("Path/" + map_data.path_img);
		Reset_Scene ();

		//加载地图
		if (grid_map != null) {
			grid_dictionary = grid_map.Spawn_Grid ();

			foreach (Grid_Node _grid in grid_dictionary.Values) {
				// Cells whose id is in disable_list start out disabled.
				_grid.Init_Data (map_data.disable_list.Contains (_grid.id));
				UIEventListener listener = UIEventListener.Get (_grid.gameObject);
				listener.onClick = Click_Grid;
			}
		}

		// GameControl receives the world position of the end cell.
		GameControl.instance.InitData (map_data, grid_dictionary [map_data.end].transform.position);

		// Must run before Start_Spawn, which takes path_list[0], so path_data needs at least one
		// entry.
		Spawn_Path ();
		point_enemy = null;
		// The callback is hooked before TowerManager.Init runs.
		TowerManager.instance.onAddGoldCallBack = GoldChange;
        TowerManager.instance.Init(map_data);

		if (enemy_root != null) {
			enemy_root.Start_Spawn (map_data.spawn_list, path_list[0]);
		}

		int diff = mapId / 1000;
		startSprite.GetComponent<UISprite> ().spriteName ="start1";
		startSprite.transform.position = grid_dictionary [map_data.start].transform.position;
	}

	/// <summary>
	/// The passed value is ignored; the label always shows TowerManager's current gold.
	/// </summary>
	void GoldChange (int value)
	{
		if (label_gold != null) {
			label_gold.text = TowerManager.instance.defaultGoldNums.ToString ();
		}
	}

	//重置点击界面
	void Reset_Scene ()
	{
		NGUITools.SetActive (stop_menu, false);
		NGUITools.SetActive (sprite_pause, false);
		NGUITools.SetActive (sprite_waves, true);
	}

	//生成路线数据
	void Spawn_Path ()
	{
		//清除老数据
		Path_Node[] _path = path_root.GetComponentsInChildren<Path_Node> ();

		// Destroy is deferred to the end of the frame, so nodes from the previous level stay in
		// the hierarchy briefly beside the new ones.
		foreach (var item in _path) {
			Destroy (item.gameObject);
		}

		path_list = new List<Path_Node> ();

		//生成或更新路线
		for (int i = 0; i < map_data.path_data.Count; i++) {
			// Nodes are named by index, for example "0" and "1", and placed at the world position
			// of their grid cell.
			GameObject node = new GameObject (i.ToString ());
			node.transform.parent = path_root.transform;
			node.transform.localEulerAngles = Vector3.zero;
			node.transform.localScale = Vector3.one;
			Path_Node _node = node.AddComponent<Path_Node> ();
			path_list.Add (_node);
			Path_Data _data = map_data.path_data [i];
			node.transform.position = grid_dictionary [_data.grid].transform.position;
		}

		for (int i = 0; i < path_list.Count; i++) {
			Path_Node _node = path_list [i];
			Path_Node _next = null;

			// Links each node to the next one; the last node gets null, which ends the path.
			if (i < path_list.Count - 1) {
				_next = path_list [i + 1];
			}

			_node.Set_Node (_next);
		}
	}

	void Click_Grid (GameObject _click)
	{
		// Clicks are ignored after game over. An open create or select panel is closed, and that
		// click does nothing else.
		if (!GameControl.instance.gameOver) {
			if(TowerManager.instance.isOpenCreate)
			{
				TowerManager.instance.CloseCreateTower();
				return;
			}
			if(TowerManager.instance.isOpenSelect)
			{
				TowerManager.instance.CloseSelectTowers();
				return;
			}
			Grid_Node data = _click.GetComponent<Grid_Node> ();

			if (data.grid_type == Grid_Node.Grid_Type.disable) {
				TowerManager.instance.ShowForbidden (_click);
			} else if (data.grid_type == Grid_Node.Grid_Type.tower) {
				//点击建造格子
				Tower[] _tower = _click.GetComponentsInChildren<Tower> ();
				// The first Tower under the cell is the one selected; tutorial step 3 moves to 4
				// here.
				if (_tower.Length > 0) {
					if(isHelp && helpStep == 3){
						Step4();
					}
					TowerManager.instance.SetSelectGrid (data);
					TowerManager.instance.ShowSelectTowers (_tower [0]);
				}
			} else if (data.grid_type == Grid_Node.Grid_Type.obstacle) {
				print ("TargetObstacle");
			} else {
				//点击空格子
				if(isHelp && helpStep == 1){
					Step2();
				}
				TowerManager.instance.SetSelectGrid (data);
				TowerManager.instance.OpenCreateTower (_click);
			}
		}
	}
}
