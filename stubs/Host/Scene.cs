// Stand-in for the game's Unity scene and prefab assets, which are not written as engine files:
// builds the objects that the scripts expect, under a UI root scaled 1/320 (854 x 640 on screen),
// and registers the tower prefabs and the blank atlas placeholders with Resources.
using System.Xml;
using UnityEngine;

namespace Host
{
	public static class Scene
	{
		/// <summary>
		/// Returns the scene's root, still inactive.
		/// </summary>
		public static GameObject Build ()
		{
			Register_Assets ();
			GameObject root = new GameObject ("UI Root");
			root.SetActive (false);
			root.transform.localScale = Vector3.one / 320f;
			Transform r = root.transform;

			Add<Main> (Node ("Main", r));
			Add<DataManager> (Node ("DataManager", r));
			Add<ResManager> (Node ("ResManager", r));
			Add<GameManager> (Node ("GameManager", r));

			Transform scenes = Node ("SceneManager", r).transform;
			Add<SceneManager> (scenes.gameObject);
			UIToggle music, sound;
			Build_Main (scenes, out music, out sound);
			Build_Chapter (scenes);
			Build_Level (scenes);
			Build_Help (scenes);

			GameObject controlGo = Node ("GameControl", r);
			GameControl control = Add<GameControl> (controlGo);
			Add<AudioSource> (controlGo);
			control.musicTog = music;
			control.soundTog = sound;
			music.onChange.Add (new EventDelegate (control.isMusicOn));
			sound.onChange.Add (new EventDelegate (control.isSoundOn));
			control.carrotSprite = Sprite ("Carrot", controlGo.transform, 0, 0, 60, 60, false);
			Add<UISpriteAnimation> (control.carrotSprite.gameObject);
			Add<AudioSource> (control.carrotSprite.gameObject);
			control.winView = View ("Win", controlGo.transform, true);
			control.loseView = View ("Lose", controlGo.transform, false);

			Build_Towers (r, control);
			Build_Map (scenes, control);
			return root;
		}

		static void Build_Main (Transform scenes, out UIToggle music, out UIToggle sound)
		{
			Transform t = Node ("Scene_Main", scenes, 0, 0, false).transform;
			Scene_Main scene = Add<Scene_Main> (t.gameObject);
			Button ("Button_Mode_1", t, 0, 60);
			Button ("Button_Help", t, 0, -60);
			Button ("Button_Set", t, -300, -250);
			Button ("Button_More", t, 300, -250);
			scene.option = Node ("Option", t, 0, 0, false);
			music = Add<UIToggle> (Button ("Toggle_Music", scene.option.transform, 0, 120));
			sound = Add<UIToggle> (Button ("Toggle_Sound", scene.option.transform, 0, 40));
			music.value = true;
			sound.value = true;
			Button ("Button_Reset", scene.option.transform, 0, -40);
			Button ("Button_Back", scene.option.transform, 0, -120);
		}

		static void Build_Chapter (Transform scenes)
		{
			Transform t = Node ("Scene_Chapter", scenes, 0, 0, false).transform;
			Scene_Chapter scene = Add<Scene_Chapter> (t.gameObject);
			GameObject panel = Node ("Panel_Move", t, 0, -40);
			scene.panel = Add<UIPanel> (panel);
			Add<SpringPanel> (panel).enabled = false;
			scene.chapter_go = Button ("Chapter", Node ("Grid", panel.transform).transform, 0, 0, 400, 300);
			Sprite ("Locked", scene.chapter_go.transform, 0, 0, 100, 100);
			Button ("Button_Left", t, -380, -40);
			Button ("Button_Right", t, 380, -40);
			Button ("Button_Help", t, 360, 270);
			Button ("Button_Back", t, -360, 270);
		}

		static void Build_Level (Transform scenes)
		{
			Transform t = Node ("Scene_Level", scenes, 0, 0, false).transform;
			Scene_Level scene = Add<Scene_Level> (t.gameObject);
			GameObject panel = Node ("Panel_Move", t);
			Add<SpringPanel> (panel).enabled = false;
			scene.level_go = Button ("1", Node ("Grid", panel.transform).transform, 0, 0, 400, 300);
			Label ("Label", scene.level_go.transform, 0, 120);
			Sprite ("Path", scene.level_go.transform, 0, 0, 300, 200);
			Sprite ("Locked", scene.level_go.transform, 0, 0, 100, 100);
			Sprite ("Cleared", scene.level_go.transform, 150, 100, 60, 60);
			scene.sprite_prospects = Sprite ("Prospects", t, 0, 0, 854, 640);
			scene.sprite_tower = Sprite ("Towers", t, 0, -180, 300, 60);
			scene.label_waves = Label ("Label_Waves", t, 0, -220);
			GameObject play = Button ("Button_Play", t, 0, -270);
			scene.button_play = Add<UIButton> (play);
			Label ("Label", play.transform, 0, 0);
			Button ("Button_Help", t, 360, 270);
			Button ("Button_Back", t, -360, 270);
		}

		static void Build_Help (Transform scenes)
		{
			Transform t = Node ("Scene_Help", scenes, 0, 0, false).transform;
			Scene_Help scene = Add<Scene_Help> (t.gameObject);
			scene.current = Label ("Label_Current", t, -20, -270, "1");
			scene.total = Label ("Label_Total", t, 20, -270, "/10");
			scene.btnTowerSprite = Button ("Button_Tower", t, -100, 270).GetComponent<UISprite> ();
			scene.btnMonsterSprite = Button ("Button_Enemy", t, 100, 270).GetComponent<UISprite> ();
			Button ("Button_Left", t, -380, -46);
			Button ("Button_Right", t, 380, -46);
			Button ("Button_Back", t, -360, 270);
			scene.panelTower = Page ("Panel_Tower", t, 10, true, out scene.springTower, out scene.on_centerTower);
			scene.panelMonster = Page ("Panel_Monster", t, 16, false, out scene.springMonster, out scene.on_centerMonster);
		}

		// A help page of blank entries named 1, 2, ..., 400 apart.
		static GameObject Page (string name, Transform parent, int count, bool active, out SpringPanel spring, out UICenterOnChild center)
		{
			GameObject panel = Node (name, parent, 0, -46, active);
			spring = Add<SpringPanel> (panel);
			spring.enabled = false;
			GameObject grid = Node ("Grid", panel.transform);
			center = Add<UICenterOnChild> (grid);
			for (int i = 0; i < count; i++)
				Sprite ((i + 1).ToString (), grid.transform, 400 * i, 0, 360, 400);
			return panel;
		}

		static GameObject View (string name, Transform parent, bool win)
		{
			GameObject view = Node (name, parent, 0, 0, false);
			Add<AudioSource> (view);
			if (win)
				Sprite ("Star", view.transform, 0, 100, 200, 60);
			Label ("Label_Wave", view.transform, -20, 0);
			Label ("Label_Total", view.transform, 20, 0);
			Button ("Button_Select", view.transform, -100, -120);
			if (win)
				Button ("Button_More", view.transform, 100, -120);
			return view;
		}

		// The tower menus sit outside the scenes, at the grid's coordinates.
		static void Build_Towers (Transform r, GameControl control)
		{
			GameObject go = Node ("TowerManager", r);
			TowerManager manager = Add<TowerManager> (go);
			control.create_tower = Node ("Button_Create", go.transform, 0, 0, false);
			control.tower_list = Node ("Tower_List", control.create_tower.transform);
			Add<Create_Tower> (control.tower_list);
			Button ("Tower", control.tower_list.transform, 0, 0, 60, 60).SetActive (false);

			control.select_tower = Node ("Select", go.transform);
			control.select_tower.transform.localScale = Vector3.zero;
			TweenScale tween = Add<TweenScale> (control.select_tower);
			tween.duration = 0.2f;
			tween.enabled = false;
			manager.select_tower = control.select_tower.transform;
			manager.button_up = Button ("Button_Up", manager.select_tower, 0, 70).GetComponent<UISprite> ();
			manager.label_update = Label ("Label", manager.button_up.transform, 0, -20);
			manager.button_sell = Button ("Button_Sell", manager.select_tower, 0, -70).GetComponent<UISprite> ();
			manager.label_sell = Label ("Label", manager.button_sell.transform, 0, -20);

			manager.forbidden = Sprite ("Forbidden", go.transform, 0, 0, 70, 70, false).gameObject;
			Add<TweenAlpha> (manager.forbidden).enabled = false;
		}

		static void Build_Map (Transform scenes, GameControl control)
		{
			Transform t = Node ("Scene_Map", scenes, 0, 0, false).transform;
			Scene_Map scene = Add<Scene_Map> (t.gameObject);
			scene.backImg = Add<UITexture> (Node ("Background", t));
			scene.pathImg = Add<UITexture> (Node ("Path_Image", t));

			control.grid_map = Node ("Grid_Map", t);
			scene.grid_map = Add<Grid_Map> (control.grid_map);
			control.path_root = Node ("Path_Root", t);
			scene.path_root = Add<Path_Root> (control.path_root);

			control.obstacle_root = Node ("Obstacle_Root", t);
			Obstacle_Root obstacles = Add<Obstacle_Root> (control.obstacle_root);
			Add<AudioSource> (control.obstacle_root);
			obstacles.ui_sprite = Body ("Obstacle", control.obstacle_root.transform, 70);
			obstacles.allClear = Add<TweenScale> (Sprite ("All_Clear", t, 0, 0, 300, 100, false).gameObject);
			obstacles.allClear.enabled = false;
			Add<AudioSource> (obstacles.allClear.gameObject);

			control.enemy_root = Node ("Enemy_Root", t);
			Enemy_Root enemies = Add<Enemy_Root> (control.enemy_root);
			enemies.enemy = Add<Enemy> (Body ("Enemy", control.enemy_root.transform, 60).gameObject);
			scene.enemy_root = enemies;
			control.enemyWave = enemies;

			// The shots' trigger boxes take this size, as the blank atlases know no sprite sizes.
			BulletManager bullets = Add<BulletManager> (Node ("Bullets", t));
			bullets.ui_sprite = Button ("Bullet", bullets.transform, 0, 0, 100, 100).GetComponent<UISprite> ();
			bullets.ui_sprite.gameObject.SetActive (false);
			BombsManager bombs = Add<BombsManager> (Node ("Bombs", t));
			bombs.ui_sprite = Sprite ("Bomb", bombs.transform, 0, 0, 80, 80, false);
			TipsManager tips = Add<TipsManager> (Node ("Tips", t));
			tips.ui_sprite = Sprite ("Tip", tips.transform, 0, 0, 80, 30, false);
			tips.label = Label ("Label", tips.ui_sprite.transform, 0, 0);

			scene.startSprite = Sprite ("Start", t, 0, 0, 70, 70).gameObject;
			scene.arrow_sprite = Sprite ("Arrow", t, 0, 0, 40, 40, false).gameObject;

			scene.label_gold = Label ("Label_Gold", t, -340, 285);
			control.label_hp = Label ("Label_HP", t, -220, 285);
			scene.sprite_waves = Node ("Waves", t, 0, 285);
			enemies.label_current = Label ("Label_Wave", scene.sprite_waves.transform, -20, 0, "0");
			enemies.label_total = Label ("Label_Total", scene.sprite_waves.transform, 20, 0, "0");
			scene.sprite_pause = Sprite ("Paused", t, 0, 285, 200, 40, false).gameObject;
			scene.button_speed = Button ("Button_Speed", t, 200, 285).GetComponent<UISprite> ();
			scene.button_pause = Button ("Button_Pause", t, 280, 285).GetComponent<UISprite> ();
			Button ("Button_Menu", t, 360, 285);

			scene.sprite_ready = Sprite ("Ready", t, 0, 0, 200, 200, false).gameObject;
			Add<AudioSource> (scene.sprite_ready);
			scene.sprite_count = Sprite ("Count", scene.sprite_ready.transform, 0, 0, 100, 100).gameObject;
			Add<AudioSource> (scene.sprite_count);
			Add<TweenScale> (scene.sprite_count).enabled = false;

			scene.help = Node ("Help", t);
			for (int i = 1; i <= 6; i++)
				Sprite ("Step" + i, scene.help.transform, 0, 0, 400, 100, false);
			scene.newTower = Node ("New_Tower", t);
			for (int i = 1; i <= 2; i++) {
				GameObject panel = Sprite (i.ToString (), scene.newTower.transform, 0, 0, 500, 400, false).gameObject;
				Add<TweenScale> (panel).enabled = false;
				Button ("Button_Start", panel.transform, 0, -150);
			}

			scene.stop_menu = Node ("Stop_Menu", t, 0, 0, false);
			Button ("Button_Continue", scene.stop_menu.transform, 0, 80);
			Button ("Button_Restart", scene.stop_menu.transform, 0, 0);
			Button ("Button_Back", scene.stop_menu.transform, 0, -80);
		}

		// An inactive obstacle or enemy template: tagged, with a trigger box, a Rigidbody, an HP bar
		// and a selection mark.
		static UISprite Body (string tag, Transform parent, int size)
		{
			GameObject go = Button (tag, parent, 0, 0, size, size);
			go.tag = tag;
			Add<Rigidbody> (go);
			Add<UISlider> (Node ("Slider_HP", go.transform, 0, size / 2 + 10));
			Sprite ("Selected", go.transform, 0, size / 2 + 25, 20, 20);
			go.SetActive (false);
			return go.GetComponent<UISprite> ();
		}

		/// <summary>
		/// A tower prefab Prefabs/id for each tower in Tower.xml, and blank atlas placeholders for
		/// each tower atlas and each chapter's level pictures.
		/// </summary>
		static void Register_Assets ()
		{
			Transform assets = new GameObject ("Assets").transform;
			assets.gameObject.SetActive (false);
			foreach (XmlNode item in Load ("XMLs/Tower", "Tower")) {
				int id = int.Parse (item.Attributes ["id"].Value);
				GameObject prefab = Node (id.ToString (), assets);
				Tower tower = Add<Tower> (prefab);
				tower.attack_type = id / 1000;
				tower.turrentT = Sprite ("Turret", prefab.transform, 0, 0, 60, 60).transform;
				Add<UISpriteAnimation> (tower.turrentT.gameObject);
				tower.sprite_up = Sprite ("Up", prefab.transform, 0, 40, 20, 20, false).gameObject;
				if (tower.attack_type == 5)
					tower.bullet = Sprite ("Beam", prefab.transform, 0, 0, 10, 2, false).gameObject;
				Resources.Register ("Prefabs/" + id, prefab);
				string atlas = "Atlas/Game/Towers/" + item.Attributes ["atlas"].Value;
				if (Resources.Load<GameObject> (atlas) == null)
					Resources.Register (atlas, Atlas (assets));
			}
			foreach (XmlNode item in Load ("XMLs/Chapters", "Chapter"))
				Resources.Register ("Atlas/Game/Levels/Level_" + item.Attributes ["id"].Value, Atlas (assets));
		}

		static GameObject Atlas (Transform assets)
		{
			GameObject atlas = Node ("Atlas", assets);
			Add<UIAtlas> (atlas);
			return atlas;
		}

		static XmlNodeList Load (string path, string tag)
		{
			XmlDocument xml = new XmlDocument ();
			xml.LoadXml (Resources.Load<TextAsset> (path).text);
			return xml.GetElementsByTagName (tag);
		}

		static T Add<T> (GameObject go) where T : Component
		{
			return go.AddComponent<T> ();
		}

		static GameObject Node (string name, Transform parent, float x = 0, float y = 0, bool active = true)
		{
			GameObject go = new GameObject (name);
			go.transform.SetParent (parent, false);
			go.transform.localPosition = new Vector3 (x, y, 0);
			go.SetActive (active);
			return go;
		}

		static UISprite Sprite (string name, Transform parent, float x, float y, int width, int height, bool active = true)
		{
			UISprite sprite = Add<UISprite> (Node (name, parent, x, y, active));
			sprite.width = width;
			sprite.height = height;
			return sprite;
		}

		static GameObject Button (string name, Transform parent, float x, float y, int width = 120, int height = 50)
		{
			GameObject go = Sprite (name, parent, x, y, width, height).gameObject;
			Add<BoxCollider> (go).size = new Vector3 (width, height, 0);
			return go;
		}

		static UILabel Label (string name, Transform parent, float x, float y, string text = "")
		{
			UILabel label = Add<UILabel> (Node (name, parent, x, y));
			label.text = text;
			return label;
		}
	}
}
