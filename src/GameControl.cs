/*
 * Runs one level from start to finish. InitData resets hit points and places the end-point sprite,
 * and Hit lowers the hit points as enemies arrive. GameOver then shows the win or lose panel,
 * depending on whether any hit points remain. A win grades stars from the remaining hit points and
 * stores progress in PlayerPrefs through SaveGame. Quit_Game tears the level down through
 * ClearPath and reopens a chapter's level scene. InitData must run before Hit, GameOver or
 * Quit_Game, because each of them reads mapData.
 */
using UnityEngine;
using System;
using OBLELOR;

public class GameControl : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake; obstacles and other scripts read the pause, game-over and sound flags
	/// through it.
	/// </summary>
	public static GameControl instance;
	public UISprite hpSprite;
	public UILabel label_hp;
	public UISprite carrotSprite;
	public GameObject winView;
	public GameObject loseView;
	public Enemy_Root enemyWave;
	public bool gamePause = false;
	public bool gameOver = false;
	Map_Data mapData;
	public GameObject create_tower;
	public GameObject select_tower;
	public GameObject path_root;
	public GameObject enemy_root;
	public GameObject grid_map;
	public GameObject obstacle_root;
	public GameObject tower_list;
	/// <summary>
	/// Star grade set by ShowWin; wins store 2, 3 or 4.
	/// </summary>
	public int starnum = 1;
	public UIToggle soundTog;
	public UIToggle musicTog;
	public bool musicOn = true;
	public bool soundOn = true;

	/// <summary>
	/// Starts at 10 and is reset to 10 by InitData; the win grading in ShowWin assumes 10 is the
	/// maximum.
	/// </summary>
	int hp = 10;
	static InterstitialClosedEvent mu;


	void Awake ()
	{
		instance = this;
	}

	public void InitData (Map_Data data, Vector3 endposition) {
		mapData = data;
		gamePause = false;
		hp = 10;


		// Subtracting (-0.025, 0.1, 0) shifts the sprite 0.025 right and 0.1 down from the path
		// end in world units.
		carrotSprite.transform.position = endposition-new Vector3(-0.025f, 0.1f, 0);
		carrotSprite.spriteName = "end_1";
		carrotSprite.MakePixelPerfect();
		UISpriteAnimation anim = carrotSprite.GetComponent<UISpriteAnimation>();
		anim.namePrefix = "end_";
		NGUITools.SetActive (carrotSprite.gameObject, true);
		SetSpriteName ();

	}

	public void Hit () {
		// With no next level (nextId 0) one hit costs 10, so a single enemy ends the level from
		// full health; otherwise each hit costs 1, e.g. 3 becomes 2.
		if (mapData.nextId == 0) {
			hp -=10;
		} else {
			hp--;
		}
		// GameOver runs before the label refresh, so the label shows the reached value, which can
		// be negative, e.g. 5 - 10 = -5.
		if (hp <= 0)
			GameOver ();
		SetSpriteName ();
		On_Hitted ();
	}

	void Start ()
	{
		// Passing true includes inactive children, so buttons under currently hidden child objects
		// also get ClickButton.
		BoxCollider[] boxs = gameObject.GetComponentsInChildren<BoxCollider> (true);
		foreach (BoxCollider item in boxs) {
			UIEventListener listener = UIEventListener.Get(item.gameObject);
			listener.onClick = ClickButton;
		}
	}

	void ClickButton (GameObject click) {
		if (click.name.Equals ("Button_Select")) {
			Quit_Game ();

		}else if (click.name.Equals("Button_More")) {
			if (Ads.Instance.HasMoreApp())
				Ads.Instance.ShowMoreApp();
		}
		
	}

	public void Quit_Game () {
		NGUITools.SetActive (carrotSprite.gameObject, false);
		NGUITools.SetActive (winView, false);
		NGUITools.SetActive (loseView, false);
		NGUITools.SetActive (create_tower, false);
		// Scaling to zero hides the tower selection menu without deactivating its object.
		select_tower.transform.localScale = Vector3.zero;
		Scene_Map.instance.SetGameSpeed (1);
		ClearPath ();
		// Reopens chapter nextChapter while a next level exists, otherwise nextChapter - 1; e.g.
		// nextChapter 3 with nextId 0 passes "2".
		if (mapData.nextId != 0) {
			SceneManager.instance.Load_Scene (Scene_Type.Scene_Level, mapData.nextChapter.ToString());
		} else {
			SceneManager.instance.Load_Scene (Scene_Type.Scene_Level, (mapData.nextChapter-1).ToString());

		}

		gamePause = false;
		gameOver = false;
		
	}

	public void GameOver () {
		NGUITools.SetActive (carrotSprite.gameObject, false);
		if (TowerManager.instance.isOpenCreate) {
			TowerManager.instance.CloseCreateTower();
		}
		if (TowerManager.instance.isOpenSelect) {
			TowerManager.instance.CloseSelectTowers();
		}
	

		// Any hit points left means a win; only a loss sets gamePause, while gameOver is set in
		// both cases.
		if (hp > 0) {
			ShowWin ();
		}else {
			gamePause = true;
			ShowLose ();
		}
		gameOver = true;
	}

	void ShowWin () {
		SetOverInfo (winView);

		UISprite star = winView.transform.Find ("Star").GetComponent<UISprite> ();

		// Reached only with hp above 0: hp 10 gives starnum 4, hp 5 to 9 gives 3, and hp 1 to 4
		// gives 2; e.g. hp 6 gives 3.
		if (hp == 10) {
			star.spriteName = "ui-3j";
			starnum = 4;
		}else if (hp > 4 && hp < 10) {
			star.spriteName = "ui-2j";
			starnum = 3;
		}else {
			star.spriteName = "ui-1j";
			starnum = 2;
		}
		
		NGUITools.SetActive (winView, true);

		SaveGame ();
	}

	/// <summary>
	/// "StickDefenceLevel"+id holds a level's stars, and "StickDefenceChapter"+n+"Finish" counts
	/// the finished levels of a chapter. Unlocking writes 1 and a win writes 2 to 4, so a stored 1
	/// means the level has not been won before.
	/// </summary>
	void SaveGame(){
		int chapterFinish ;
		if (mapData.nextId != 0) {
			// Unlocks the next level with 1 unless it already has a value, so stars already earned
			// there are kept.
			if (!PlayerPrefs.HasKey ("StickDefenceLevel" + mapData.nextId)) {
				PlayerPrefs.SetInt ("StickDefenceLevel" + mapData.nextId, 1);
			}
			// The chapter has no finish count yet: a first win on this level stores the stars and
			// starts the count at 1; a replay only raises the stars if they are better.
			if (!PlayerPrefs.HasKey ("StickDefenceChapter" + mapData.nextChapter + "Finish")) {
				if (PlayerPrefs.GetInt ("StickDefenceLevel" + mapData.id) == 1) {
					chapterFinish = 1;
					PlayerPrefs.SetInt ( "StickDefenceLevel" + mapData.id, starnum);
					PlayerPrefs.SetInt ("StickDefenceChapter" + mapData.nextChapter + "Finish", chapterFinish);
				} else {
					int thislevelstarnum = PlayerPrefs.GetInt ("StickDefenceLevel" + mapData.id);
					if (starnum > thislevelstarnum) {
						PlayerPrefs.SetInt ("StickDefenceLevel" + mapData.id, starnum);					
					} 
				}
			} else if (PlayerPrefs.GetInt ("StickDefenceLevel" + mapData.id) == 1) {
				chapterFinish = PlayerPrefs.GetInt ("StickDefenceChapter" + mapData.nextChapter + "Finish");
				chapterFinish++;
				PlayerPrefs.SetInt ("StickDefenceLevel" + mapData.id, starnum);
				PlayerPrefs.SetInt ("StickDefenceChapter" + mapData.nextChapter + "Finish", chapterFinish);
			} else {
				int istarnum = PlayerPrefs.GetInt ("StickDefenceLevel" + mapData.id);
				if (starnum > istarnum) {
					PlayerPrefs.SetInt ("StickDefenceLevel" + mapData.id, starnum);					
				} 
			}
		} else {
			// Last level of a chapter: mark chapter nextChapter with 1 and credit the finish to
			// chapter nextChapter - 1.
			PlayerPrefs.SetInt ("StickDefenceChapter" + mapData.nextChapter, 1);
			if (PlayerPrefs.GetInt ("StickDefenceLevel" + mapData.id) == 1) {
				chapterFinish = PlayerPrefs.GetInt ("StickDefenceChapter" + (mapData.nextChapter-1) + "Finish");
				chapterFinish++;
				PlayerPrefs.SetInt ("StickDefenceLevel" + mapData.id, starnum);
				PlayerPrefs.SetInt ("StickDefenceChapter" + (mapData.nextChapter-1) + "Finish", chapterFinish);
			} else {
				int istarnum = PlayerPrefs.GetInt ("StickDefenceLevel" + mapData.id);
				if (starnum > istarnum) {
					PlayerPrefs.SetInt ("StickDefenceLevel" + mapData.id, starnum);					
				} 
			}
		}
		// Once set to 1, the per-level all-clear flag stays 1.
		if (Scene_Map.instance.isAllClear) {
			if (!PlayerPrefs.HasKey ("StickDefenceLevelAllClear" + mapData.id)) {
				PlayerPrefs.SetInt ("StickDefenceLevelAllClear" + mapData.id, 1);
			} else {
				int isAllClear = PlayerPrefs.GetInt ("StickDefenceLevelAllClear" + mapData.id);
				if (isAllClear == 0) {
					PlayerPrefs.SetInt ("StickDefenceLevelAllClear" + mapData.id, 1);
				}
			}
		}
	}

	void ShowLose () {
		SetOverInfo (loseView);
		NGUITools.SetActive (loseView, true);
	}

	/// <summary>
	/// Plays the panel's own sound if sound is on, copies the total and current wave labels, and
	/// shows an interstitial ad when one is available.
	/// </summary>
	void SetOverInfo (GameObject obj) {
		if (instance.soundOn) {
			obj.GetComponent<AudioSource>().Play();
		}
		
		
		UILabel total = obj.transform.Find ("Label_Total").GetComponent<UILabel> ();
		UILabel wave = obj.transform.Find ("Label_Wave").GetComponent<UILabel> ();
		total.text = enemyWave.label_total.text;
		wave.text = enemyWave.label_current.text;
		
		if (Ads.Instance.HasIntersititial())
			Ads.Instance.ShowInterstitial (()=> {
				return ;
			});

	}


	void SetSpriteName () {
		label_hp.text = hp.ToString ();
		
	}

	void On_Hitted () {
		int tpye = mapData.id/1000;
		UISpriteAnimation anim = carrotSprite.GetComponent<UISpriteAnimation>();
		// Re-enables and restarts the end-point sprite animation on every hit.
		anim.enabled = true;
		anim.namePrefix = "end_";
		anim.Play();
		if (instance.soundOn) {
			carrotSprite.GetComponent<AudioSource>().Play();
		}
	}

	/// <summary>
	/// Destroys the spawned path nodes, enemies, grid cells, obstacles and towers, then resets
	/// TowerManager's lists and the selected target so the next level starts empty.
	/// </summary>
	public void ClearPath () {
		Path_Node[] nodes = path_root.GetComponentsInChildren<Path_Node> ();
		foreach (Path_Node node in nodes) {
			Destroy (node.gameObject);
		}

		Enemy[] enemys = enemy_root.GetComponentsInChildren<Enemy> ();
		foreach (Enemy enemy in enemys) {
			Destroy (enemy.gameObject);
		}

		Grid_Node[] grids = grid_map.GetComponentsInChildren<Grid_Node> ();
		foreach (Grid_Node _grid in grids) {
			Destroy (_grid.gameObject);
		}

		Obstacle[] obs = obstacle_root.GetComponentsInChildren<Obstacle> ();
		foreach (Obstacle item in obs) {
			Destroy (item.gameObject);
		}

		UIEventListener[] towers = tower_list.GetComponentsInChildren<UIEventListener> (true);
		foreach (UIEventListener tower in towers) {
			Destroy (tower.gameObject);
			TowerManager.instance.tower_list = new System.Collections.Generic.List<GameObject>();
		}
		TowerManager.instance.create_towers = new System.Collections.Generic.List<GameObject>();

		// Clears the target chosen by obstacle clicks so it does not refer to a destroyed object.
		Scene_Map.instance.point_enemy = null;
	}

	/// <summary>
	/// Copies the music toggle into musicOn and switches this object's AudioSource with it;
	/// isSoundOn only sets the flag other components check before playing effects.
	/// </summary>
	public void isMusicOn () {
		if (musicTog.value) {
			musicOn = true;
			GetComponent<AudioSource>().enabled = true;
		}else {
			musicOn = false;
			GetComponent<AudioSource>().enabled = false;
		}
	}
	public void isSoundOn () {
		if (soundTog.value) {
			soundOn = true;
		}else {
			soundOn = false;
		}
	}

}
