/*
 * Checks the rules under the play tests: scene switching, star and save keys, obstacle cells,
 * target fallback, monster effects, wave pacing, build menu layout, multi-shot counts and the XML
 * level data. Most tests open a level through a Player and then call game objects directly, such
 * as GameControl.instance.Hit and GameOver, On_Hit on obstacles and monsters, and DataManager's
 * loaders, to reach branches that menus reach slowly. Finish ends a level and walks back to the
 * main menu, so one test can play several levels in turn.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests
{
	Player p = new Player ();

	// Ends the opened level as Enemy_Root does after the last wave, with hits lives lost first,
	// and goes back to the main menu; returns the star sprite shown.
	string Finish (int chapter, int level, int saved, int hits)
	{
		// saved is passed through to Open. Each Hit costs one life before GameOver ends the level
		// with the Win view.
		p.Open (chapter, level, saved);
		for (int i = 0; i < hits; i++)
			GameControl.instance.Hit ();
		GameControl.instance.GameOver ();
		string star = p.Sprite ("Win/Star");
		// Three clicks climb from Win to the level picker, then the chapter picker, then the main
		// menu, where the next Finish starts.
		p.Click ("Win/Button_Select");
		p.Click ("Button_Back");
		p.Click ("Button_Back");
		return star;
	}

	[Fact]
	public void Scene_manager_skips_the_scene_already_shown ()
	{
		p.Click ("Button_Mode_1");
		p.Click ("1");
		// Level 1's picker is already shown, so loading it again for chapter 3 is skipped: the
		// path sprite stays 1001 instead of 3001.
		SceneManager.instance.Load_Scene (Scene_Type.Scene_Level, "3");
		Assert.Equal ("1001", p.Sprite ("1/Path"));
		Assert.True (p.Shown ("3/Path"));
		// A different scene does load, and it hides the level picker.
		SceneManager.instance.Load_Scene (Scene_Type.Scene_Chapter);
		Assert.True (p.Shown ("Scene_Chapter"));
		Assert.False (p.Shown ("Scene_Level"));
	}

	[Fact]
	public void Stars_follow_the_lives_left ()
	{
		// With 10 lives: none lost gives ui-3j, 1 to 5 lost give ui-2j, and 6 lost give ui-1j.
		// Each call opens with saved 1, so the one-star run can store 2 instead of being held at
		// the earlier 4.
		Assert.Equal ("ui-3j", Finish (1, 2, 1, 0));
		Assert.Equal ("ui-2j", Finish (1, 2, 1, 1));
		Assert.Equal ("ui-2j", Finish (1, 2, 1, 5));
		Assert.Equal ("ui-1j", Finish (1, 2, 1, 6));
		Assert.Equal (2, PlayerPrefs.GetInt ("StickDefenceLevel1002"));
	}

	[Fact]
	public void Save_game_unlocks_what_comes_next_and_never_lowers_the_stars ()
	{
		// Two stars store 3, unlock 1003 at 1 and count one finished level in chapter 1.
		Finish (1, 2, 1, 3);
		Assert.Equal (3, PlayerPrefs.GetInt ("StickDefenceLevel1002"));
		Assert.Equal (1, PlayerPrefs.GetInt ("StickDefenceLevel1003"));
		Assert.Equal (1, PlayerPrefs.GetInt ("StickDefenceChapter1Finish"));
		// With saved 0 the stored stars stay: the worse run leaves 3, and the run with no life
		// lost raises it to 4.
		Finish (1, 2, 0, 8);
		Assert.Equal (3, PlayerPrefs.GetInt ("StickDefenceLevel1002"));
		Finish (1, 2, 0, 0);
		Assert.Equal (4, PlayerPrefs.GetInt ("StickDefenceLevel1002"));
		// A first clear of level 1 raises the chapter's finished count to 2.
		Finish (1, 1, 1, 0);
		Assert.Equal (2, PlayerPrefs.GetInt ("StickDefenceChapter1Finish"));
		// Unlocking a level that is already saved leaves its stars.
		Assert.Equal (4, PlayerPrefs.GetInt ("StickDefenceLevel1002"));

		Assert.False (PlayerPrefs.HasKey ("StickDefenceChapter2"));
		// Clearing the chapter's last level unlocks chapter 2 and raises the count to 3. No
		// obstacle was destroyed, so no all clear is saved, and a repeat clear with saved 0 does
		// not count again.
		Finish (1, 3, 1, 0);
		Assert.Equal (1, PlayerPrefs.GetInt ("StickDefenceChapter2"));
		Assert.Equal (3, PlayerPrefs.GetInt ("StickDefenceChapter1Finish"));
		Assert.Equal (4, PlayerPrefs.GetInt ("StickDefenceLevel1003"));
		Assert.False (PlayerPrefs.HasKey ("StickDefenceLevelAllClear1003"));
		Finish (1, 3, 0, 0);
		Assert.Equal (3, PlayerPrefs.GetInt ("StickDefenceChapter1Finish"));
	}

	[Fact]
	public void Obstacles_take_and_free_their_cells_by_type ()
	{
		// Obstacle i has type i + 1. Type 1 takes its own cell, type 2 also the cell 1 lower, type
		// 3 also the cell 70 higher, and type 4 a square of four: 633, 632, 703, 702.
		p.Open (1, 2);
		int[][] cells = { new[] { 143 }, new[] { 563, 562 }, new[] { 75, 145 }, new[] { 633, 632, 703, 702 } };
		Obstacle[] obstacles = p.Find ("Obstacle_Root").GetComponentsInChildren<Obstacle> ();
		int gold = p.Gold;
		for (int i = 0; i < 4; i++) {
			Assert.Equal (i + 1, obstacles [i].type);
			foreach (int cell in cells [i])
				Assert.Equal (Grid_Node.Grid_Type.obstacle, p.Find ("Grid_Map/" + cell).GetComponent<Grid_Node> ().grid_type);
		}
		for (int i = 0; i < 4; i++) {
			Assert.False (p.Shown ("All_Clear"));
			// Each obstacle is hit twice for 1000, and the total below still pays 20, 40, 40 and
			// 80 by type only once. All_Clear stays hidden until the last one falls.
			obstacles [i].On_Hit (1000);
			obstacles [i].On_Hit (1000);
			foreach (int cell in cells [i])
				Assert.Equal (Grid_Node.Grid_Type.available, p.Find ("Grid_Map/" + cell).GetComponent<Grid_Node> ().grid_type);
		}
		Assert.Equal (gold + 20 + 40 + 40 + 80, p.Gold);
		Assert.True (p.Shown ("All_Clear"));
		Assert.True (Scene_Map.instance.isAllClear);
		// All_Clear hides after about a second, and the destroyed obstacles are gone from
		// Obstacle_Root.
		p.Wait (1.1f);
		Assert.False (p.Shown ("All_Clear"));
		Assert.Null (p.Find ("Obstacle_Root/0"));
	}

	[Fact]
	public void A_level_keeps_neither_the_last_levels_all_clear_nor_its_tutorial_step ()
	{
		PlayerPrefs.SetInt ("StickDefenceLevel1002", 2);
		p.Open (1, 1, 1);
		// Destroying the tutorial's obstacle sets isAllClear in level 1; the key check at the end
		// shows level 2 does not inherit it.
		p.Find ("Obstacle_Root/0").GetComponent<Obstacle> ().On_Hit (1000);
		Assert.True (Scene_Map.instance.isAllClear);
		p.Click ("Grid_Map/215");
		Assert.True (p.Shown ("Help/Step2"));
		p.Click ("Grid_Map/215");
		p.Click ("Button_Menu");
		p.Click ("Button_Back");
		p.Click ("2");
		Assert.False (p.Shown ("Help/Step2"));
		p.Build (144, 1001);
		Assert.False (p.Shown ("Help/Step3"));
		GameControl.instance.GameOver ();
		Assert.True (p.Shown ("Win"));
		Assert.False (PlayerPrefs.HasKey ("StickDefenceLevelAllClear1002"));
	}

	[Fact]
	public void A_pointed_target_out_of_range_falls_back_to_monsters_in_range ()
	{
		// Obstacle 1 is out of the tower's range, so pointing at it leaves the tower on the
		// monster; obstacle 0 is in range and is taken.
		p.Open (1, 2);
		p.Build (72, 1001);
		Tower tower = p.Find ("Grid_Map/72/1001").GetComponent<Tower> ();
		p.Until (() => p.Shown ("Enemy_Root/0"));
		GameObject enemy = p.Find ("Enemy_Root/0");
		p.Click ("Obstacle_Root/1");
		p.Wait (0.1f);
		Assert.Same (enemy, tower.target);
		p.Click ("Obstacle_Root/0");
		p.Wait (0.1f);
		Assert.Same (p.Find ("Obstacle_Root/0"), tower.target);
		p.Click ("Obstacle_Root/0");
		// Out of range, a monster lets the target go.
		p.Until (() => tower.target == null, 5);
	}

	[Fact]
	public void Monsters_slow_and_poison_for_a_time_stand_still_when_paused_and_pay_once ()
	{
		p.Open (1, 2);
		p.Until (() => p.Shown ("Enemy_Root/0"));
		Enemy enemy = p.Find ("Enemy_Root/0").GetComponent<Enemy> ();
		// SlowDown(0.5, 0.5) halves 0.3 to 0.15, and the speed is back to 0.3 after 0.6 s.
		// Poison(0.3, 1) has ended by 0.4 s and leaves the health slider at 9/30.
		enemy.SlowDown (0.5f, 0.5f);
		Assert.Equal (0.15f, enemy.move_speed, 4);
		p.Wait (0.6f);
		Assert.Equal (0.3f, enemy.move_speed, 4);
		enemy.Poison (0.3f, 1);
		p.Wait (0.4f);
		Assert.False (enemy.isPoison);
		UISlider hp = enemy.transform.FindChild ("Slider_HP").GetComponent<UISlider> ();
		Assert.Equal (9f / 30, hp.value, 2);
		// While paused the monster holds its position for a full second, and it moves again within
		// 0.1 s of resuming.
		p.Click ("Button_Pause");
		Vector3 position = enemy.transform.position;
		p.Wait (1);
		Assert.Equal (position, enemy.transform.position);
		p.Click ("Button_Pause");
		p.Wait (0.1f);
		Assert.NotEqual (position, enemy.transform.position);
		int gold = p.Gold;
		// Two lethal hits pay 10 only once. The monster leaves enemy_list at once, and by the next
		// frame its object is destroyed, which Unity's overloaded == null reports.
		enemy.On_Hit (100);
		enemy.On_Hit (100);
		Assert.Equal (gold + 10, p.Gold);
		Assert.DoesNotContain (enemy, GameManager.instance.enemy_list.Cast<Enemy> ());
		p.Wait (0.1f);
		Assert.True (enemy == null);
	}

	[Fact]
	public void Waves_wait_while_paused_and_come_once_the_last_monster_is_cleared ()
	{
		p.Open (1, 2);
		p.Until (() => p.Shown ("Enemy_Root/0"));
		p.Click ("Button_Pause");
		p.Wait (2);
		Assert.False (p.Shown ("Enemy_Root/1"));
		p.Click ("Button_Pause");
		// Each wave's label stays put for 4 s (3 s for the last wave) while its monsters live.
		// Killing them all brings the next wave within 0.1 s, and clearing wave 3 wins with all 10
		// lives.
		for (int wave = 1; wave <= 3; wave++) {
			Assert.Equal (wave.ToString (), p.Text ("Waves/Label_Wave"));
			p.Wait (wave == 3 ? 3 : 4);
			Assert.Equal (wave.ToString (), p.Text ("Waves/Label_Wave"));
			foreach (Enemy enemy in Enemy_Root.instance.Get_Enemy_List ())
				enemy.On_Hit (1000);
			p.Wait (0.1f);
		}
		Assert.True (p.Shown ("Win"));
		Assert.Equal ("10", p.Text ("Label_HP"));
	}

	[Fact]
	public void The_build_menu_stays_on_screen_beside_the_cell ()
	{
		// Cells 0 and 777 are opposite corners of the grid. After scaling by 320, the 11 entries
		// sit 70 apart in x, stay within ±385, and lie 70 above cell 0 but 70 below cell 777.
		p.Open (1, 2);
		foreach (int cell in new[] { 0, 777 }) {
			p.Click ("Grid_Map/" + cell);
			Vector3 at = p.Find ("Grid_Map/" + cell).transform.position;
			UISprite[] entries = p.Find ("Tower_List").GetComponentsInChildren<UISprite> ();
			Assert.Equal (11, entries.Length);
			for (int i = 0; i < entries.Length; i++) {
				Vector3 entry = entries [i].transform.position;
				Assert.InRange (entry.x * 320, -385.01f, 385.01f);
				Assert.Equal (cell == 0 ? 70 : -70, (entry.y - at.y) * 320, 2);
				if (i > 0)
					Assert.Equal (70, (entry.x - entries [i - 1].transform.position.x) * 320, 2);
			}
			// The second click closes the menu before the next cell is tried.
			p.Click ("Grid_Map/" + cell);
		}
	}

	[Theory]
	[InlineData (0, 2)]
	[InlineData (1, 3)]
	[InlineData (2, 5)]
	public void Multi_shot_towers_fire_more_shots_by_level (int upgrades, int shots)
	{
		// Tower 7001 at cell 283 fires 2 bullets, 3 after one upgrade and 5 after two, counted
		// 0.04 s after pointing at obstacle 0.
		p.Open (1, 2);
		p.Build (283, 7001);
		for (int i = 0; i < upgrades; i++) {
			p.Select (283);
			p.Click ("Button_Up");
			p.Wait (0.1f);
		}
		p.Click ("Obstacle_Root/0");
		p.Wait (0.04f);
		Assert.Equal (shots, p.Find ("Bullets").GetComponentsInChildren<Bullet_DuoChong> ().Length);
		UISlider hp = p.Find ("Obstacle_Root/0").transform.FindChild ("Slider_HP").GetComponent<UISlider> ();
		p.Until (() => hp.value > 0, 1);
	}

	[Fact]
	public void The_level_data_is_consistent ()
	{
		// Opening a level makes DataManager's and Scene_Map's instances available. Towers and
		// monsters are loaded before the level checks look them up.
		p.Open (1, 2);
		DataManager data = DataManager.instance;
		data.Load_Tower_XML ();
		data.Load_Monster_XML ();
		HashSet<int> offered = new HashSet<int> ();
		List<Chapter_Data> chapters = data.Load_Chapter_XML ();
		Assert.Equal (new[] { 1, 2, 3 }, chapters.Select (c => c.chapter_id));
		foreach (Chapter_Data chapter in chapters) {
			// Each chapter file is read straight from Resources as well, so its Level ids and wave
			// counts can be checked against what the loader builds.
			int[][] levels = System.Xml.Linq.XDocument.Load (System.IO.Path.Combine (System.AppContext.BaseDirectory, "Resources/XMLs/Chapter_" + chapter.chapter_id + ".xml"))
				.Descendants ("Level").Select (l => new[] { (int)l.Attribute ("id"), (int)l.Attribute ("waves") }).ToArray ();
			Assert.True (chapter.chapter_id > 1 || levels.Length >= 3);
			for (int n = 1; n <= levels.Length; n++) {
				// Level ids are chapter × 1000 + n, for example 1003 for chapter 1 level 3. The
				// last level has nextId 0 and a nextChapter one higher.
				Map_Data map = data.Load_Level_XML (chapter.chapter_id * 1000 + n);
				bool last = n == levels.Length;
				Assert.Equal (new[] { n, levels [n - 1] [1] }, new[] { levels [n - 1] [0], map.spawn_list.Count });
				Assert.Equal (chapter.chapter_id * 1000 + n, map.id);
				Assert.Equal (last ? 0 : map.id + 1, map.nextId);
				Assert.Equal (chapter.chapter_id + (last ? 1 : 0), map.nextChapter);
				List<int> path = map.path_data.Select (d => d.grid).ToList ();
				Assert.Equal (path [0], map.start);
				Assert.Equal (path [path.Count - 1], map.end);
				// arrow 1 to 4 gives the first step of the path: +1, -70, -1 or +70.
				Assert.Equal (new[] { 1, -70, -1, 70 } [map.arrow - 1], path [1] - path [0]);
				for (int i = 0; i < path.Count; i++) {
					// A cell id is column × 70 + row, with 12 columns and 8 rows. Path steps go to
					// a neighbour 1 or 70 away, and every path cell is in disable_list.
					Assert.InRange (path [i] / 70, 0, 11);
					Assert.InRange (path [i] % 70, 0, 7);
					Assert.Contains (path [i], map.disable_list);
					if (i > 0)
						Assert.Contains (System.Math.Abs (path [i] - path [i - 1]), new[] { 1, 70 });
				}
				HashSet<int> taken = new HashSet<int> (map.disable_list);
				// Obstacle cells may not fall on the path or on each other. extra adds -1 for
				// types 2 and 4 and +70 for type 3, and type 4 also checks +69. For type 2 at 563
				// the cells are 563, 562, 563; the repeat of its own cell passes through the cell
				// == obs.position test.
				foreach (Obstacle_Data obs in map.obs_data) {
					int[] extra = { 0, 0, -1, 70, -1 };
					foreach (int cell in new[] { obs.position, obs.position + extra [obs.obstacle_type], obs.obstacle_type == 4 ? obs.position + 69 : obs.position })
						Assert.True (taken.Add (cell) || cell == obs.position, "cell " + cell + " of level " + map.id);
				}
				foreach (Spawn_Data wave in map.spawn_list)
					Assert.NotNull (data.Get_Monster_Data (wave.monster));
				// A tower's family is tower_id / 1000; across all levels the families offered must
				// be 1 to 9, 11 and 12.
				foreach (int tower in map.towers)
					offered.Add (data.Get_Tower_Data (tower).tower_id / 1000);
				Assert.True (map.newTower == 0 || Scene_Map.instance.newTower.transform.FindChild (map.newTower.ToString ()) != null);
			}
		}
		Assert.Equal (new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 11, 12 }, offered.OrderBy (t => t));

		// Upgrade chains run 1001→1002→1003 and 7001→7002→7003, and each ends with 0.
		foreach (int[] chain in new[] { new[] { 1001, 1002, 1003 }, new[] { 7001, 7002, 7003 } }) {
			for (int i = 0; i < 3; i++)
				Assert.Equal (i < 2 ? chain [i + 1] : 0, data.Get_Tower_Data (chain [i]).tower_nextid);
		}
		Assert.True (data.Get_Tower_Data (2001).slow > 0 && data.Get_Tower_Data (6001).duartion > 0);
		Assert.True (data.Get_Tower_Data (11001).poison > 0 && data.Get_Tower_Data (12001).money > 0);

		// The tutorial's gold buys its first tower and the upgrade that step 4 asks for, and a free
		// cell has its obstacle in range.
		Map_Data tutorial = data.Load_Level_XML (1001);
		Tower_Data first = data.Get_Tower_Data (tutorial.towers [0]);
		Assert.Equal (0, tutorial.newTower);
		Assert.True (tutorial.default_gold >= first.tower_price + data.Get_Tower_Data (first.tower_nextid).tower_price);
		int obstacle = tutorial.obs_data [0].position;
		// Range(0, 840) filtered to id % 70 < 8 lists all 96 cells. Distance is straight-line in
		// cells times 70, compared with the first tower's attack range.
		Assert.Contains (Enumerable.Range (0, 840).Where (c => c % 70 < 8 && c != obstacle && !tutorial.disable_list.Contains (c)),
			c => 70 * System.Math.Sqrt ((c / 70 - obstacle / 70) * (c / 70 - obstacle / 70) + (c % 70 - obstacle % 70) * (c % 70 - obstacle % 70)) <= first.tower_attackrange);
	}
}
