/*
 * Drives the game through a Player as a user would, with one xUnit fact or theory per feature: it
 * clicks named objects, waits game time and drags panels, then asserts on what is shown, on sprite
 * and label values, on gold and on PlayerPrefs keys. xUnit builds a new JobTests instance for
 * every test, so each test begins with its own Player. Several tests seed PlayerPrefs before the
 * first click, so the menus open on that saved progress.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, played through the host's scene as a player reaches it.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Every test works through this field; only the winning-and-losing test replaces it partway
	/// through.
	/// </summary>
	Player p = new Player ();

	[Fact]
	public void The_start_opens_the_main_menu ()
	{
		Assert.True (p.Shown ("Scene_Main"));
		Assert.True (p.Clickable ("Button_Mode_1"));
		Assert.False (p.Shown ("Scene_Chapter"));
	}

	[Fact]
	public void Main_menu_buttons_answer ()
	{
		p.Click ("Button_Set");
		Assert.True (p.Shown ("Option"));
		// Music is read from the AudioSource on GameControl's instance, and sound from its soundOn
		// flag. Each toggle is clicked twice, so the second pass proves that both switch back on.
		AudioSource music = GameControl.instance.GetComponent<AudioSource> ();
		p.Click ("Toggle_Music");
		p.Click ("Toggle_Sound");
		Assert.False (music.enabled);
		Assert.False (GameControl.instance.soundOn);
		p.Click ("Toggle_Music");
		p.Click ("Toggle_Sound");
		Assert.True (music.enabled);
		Assert.True (GameControl.instance.soundOn);
		// Reset is checked by seeding a level key first: after Button_Reset the key is gone, not
		// merely zeroed.
		PlayerPrefs.SetInt ("StickDefenceLevel1002", 3);
		p.Click ("Button_Reset");
		Assert.False (PlayerPrefs.HasKey ("StickDefenceLevel1002"));
		p.Click ("Button_Back");
		Assert.False (p.Shown ("Option"));
		p.Click ("Button_Help");
		Assert.True (p.Shown ("Scene_Help"));
		p.Click ("Button_Back");
		// Back from help returns to the main menu, which is why Button_Mode_1 can open the chapter
		// picker next.
		p.Click ("Button_Mode_1");
		Assert.True (p.Shown ("Scene_Chapter"));
	}

	[Fact]
	public void More_apps_reach_the_ad_stand_in ()
	{
		// Console output goes to a StringWriter and is restored in finally, so a failing click
		// cannot leave later tests writing into it.
		StringWriter output = new StringWriter ();
		TextWriter console = Console.Out;
		Console.SetOut (output);
		try {
			p.Click ("Button_More");
			p.Win_Tutorial ();
			p.Click ("Win/Button_More");
		} finally {
			Console.SetOut (console);
		}
		// Splitting on the message gives one more part than there are matches. Two clicks, one
		// from the main menu and one from the Win view, give 3 parts and a count of 2.
		Assert.Equal (2, output.ToString ().Split ("Ads: more apps shown").Length - 1);
	}

	[Fact]
	public void Chapter_picker_pages_and_opens_chapters ()
	{
		// Chapter3 set to 1 opens chapter 3, while chapter 2 has no key and so stays locked.
		PlayerPrefs.SetInt ("StickDefenceChapter3", 1);
		p.Click ("Button_Mode_1");
		Transform panel = p.Find ("Panel_Move").transform;
		// The first visit jumps to the highest open chapter.
		p.Wait (1);
		// The first page sits at x 0 and chapter 3 at -1300, so each page is 650 wide; the third
		// argument compares to one decimal place.
		Assert.Equal (-1300, panel.localPosition.x, 1);
		Assert.False (p.Shown ("1/Locked"));
		Assert.True (p.Shown ("2/Locked"));
		Assert.False (p.Shown ("3/Locked"));
		// Paging clamps at both ends: Right on the last page keeps -1300, and three Lefts from the
		// third page stop at 0.
		p.Click ("Button_Right");
		p.Wait (1);
		Assert.Equal (-1300, panel.localPosition.x, 1);
		p.Click ("Button_Left");
		p.Click ("Button_Left");
		p.Click ("Button_Left");
		p.Wait (1);
		Assert.Equal (0, panel.localPosition.x, 1);
		// A locked chapter ignores the click, so the chapter picker stays shown.
		p.Click ("2");
		Assert.True (p.Shown ("Scene_Chapter"));
		p.Click ("Button_Help");
		Assert.True (p.Shown ("Scene_Help"));
		p.Click ("Button_Back");
		p.Click ("Button_Mode_1");
		p.Click ("Button_Back");
		Assert.True (p.Shown ("Scene_Main"));
		p.Click ("Button_Mode_1");
		p.Click ("3");
		Assert.True (p.Shown ("Scene_Level"));
		// The level picker now shows chapter 3's path sprite; its name, 3001, equals that
		// chapter's first level id, 3 × 1000 + 1.
		Assert.Equal ("3001", p.Sprite ("1/Path"));
	}

	[Fact]
	public void Level_picker_shows_saved_progress_and_starts_levels ()
	{
		// A saved level value is the star count plus one, as the sprites below show: 4 gives
		// ui-3j, 2 gives ui-1j, and a level with no key shows ui-dgks. AllClear1001 turns on level
		// 1's Cleared mark.
		PlayerPrefs.SetInt ("StickDefenceLevel1001", 4);
		PlayerPrefs.SetInt ("StickDefenceLevel1002", 2);
		PlayerPrefs.SetInt ("StickDefenceLevelAllClear1001", 1);
		p.Click ("Button_Mode_1");
		p.Click ("1");
		Assert.Equal ("ui-3j", p.Sprite ("1/Locked"));
		Assert.True (p.Shown ("1/Cleared"));
		Assert.Equal ("ui-1j", p.Sprite ("2/Locked"));
		Assert.False (p.Shown ("2/Cleared"));
		Assert.Equal ("ui-dgks", p.Sprite ("3/Locked"));
		// Once the picker settles, level 1 is selected: it has two waves and a playable button.
		p.Wait (1);
		Assert.Equal ("Play", p.Text ("Button_Play/Label"));
		Assert.Equal ("2", p.Text ("Label_Waves"));
		// Dragging the panel 1000 to the left selects level 3. It has no key, so it is locked, and
		// it has three waves; clicking its entry does not open it.
		p.game.Drag ("Panel_Move", -1000);
		p.Wait (1);
		Assert.Equal ("Locked", p.Text ("Button_Play/Label"));
		Assert.False (p.Clickable ("Button_Play"));
		Assert.Equal ("3", p.Text ("Label_Waves"));
		p.Click ("3");
		Assert.True (p.Shown ("Scene_Level"));
		p.game.Drag ("Panel_Move", 1000);
		p.Wait (1);
		// Play starts the selected level 1 with 300 gold, while clicking entry 2 starts level 2
		// directly with 3000.
		p.Click ("Button_Play");
		Assert.Equal ("300", p.Text ("Label_Gold"));
		p.Click ("Button_Menu");
		p.Click ("Button_Back");
		p.Click ("2");
		Assert.Equal ("3000", p.Text ("Label_Gold"));
		p.Click ("Button_Menu");
		p.Click ("Button_Back");
		p.Click ("Button_Help");
		Assert.True (p.Shown ("Scene_Help"));
		p.Click ("Button_Back");
		p.Click ("Button_Mode_1");
		p.Click ("1");
		p.Click ("Button_Back");
		Assert.True (p.Shown ("Scene_Chapter"));
	}

	[Fact]
	public void Help_pages_through_towers_and_monsters ()
	{
		p.Click ("Button_Help");
		p.Wait (0.5f);
		// The tower tab counts from 1 to 10 and clamps: Left at 1 stays at 1, and twelve Rights
		// stop at 10.
		Assert.Equal ("1", p.Text ("Label_Current"));
		p.Click ("Button_Left");
		Assert.Equal ("1", p.Text ("Label_Current"));
		for (int i = 0; i < 12; i++)
			p.Click ("Button_Right");
		Assert.Equal ("10", p.Text ("Label_Current"));
		// The enemy tab sets the total to 16, swaps the tab sprite and shows Panel_Monster; twenty
		// Rights stop at 16.
		p.Click ("Button_Enemy");
		Assert.Equal ("/16", p.Text ("Label_Total"));
		Assert.Equal ("ui-ganan2", p.Sprite ("Button_Enemy"));
		Assert.True (p.Shown ("Panel_Monster"));
		for (int i = 0; i < 20; i++)
			p.Click ("Button_Right");
		Assert.Equal ("16", p.Text ("Label_Current"));
		// Dragging the monster panel 2400 to the right brings the page from 16 back to 10.
		p.Wait (3);
		p.game.Drag ("Panel_Monster", 2400);
		p.Wait (2);
		Assert.Equal ("10", p.Text ("Label_Current"));
		p.Click ("Button_Tower");
		Assert.Equal ("/10", p.Text ("Label_Total"));
		Assert.False (p.Shown ("Panel_Monster"));
		p.Click ("Button_Back");
		Assert.True (p.Shown ("Scene_Main"));
		// Help left on the enemy tab reopens on the tower tab.
		p.Click ("Button_Help");
		p.Click ("Button_Enemy");
		p.Click ("Button_Right");
		p.Wait (1);
		p.Click ("Button_Back");
		p.Click ("Button_Help");
		p.Wait (1);
		// Reopened help starts on page 1 of the tower tab with the enemy sprite unselected.
		// Choosing the enemy tab again puts the monster panel back at x 0, not at the page that
		// was left.
		Assert.Equal ("1", p.Text ("Label_Current"));
		Assert.Equal ("ui-gan", p.Sprite ("Button_Enemy"));
		Assert.False (p.Shown ("Panel_Monster"));
		p.Click ("Button_Enemy");
		p.Wait (1);
		Assert.Equal (0, p.Find ("Panel_Monster").transform.localPosition.x, 1);
	}

	[Fact]
	public void A_level_starts_with_its_map_then_the_countdown_then_the_waves ()
	{
		// Chapter 1 level 2 builds 96 grid cells, 17 path nodes and 4 obstacles. It starts with
		// 3000 gold and 10 lives and offers New_Tower/1 before the start.
		p.Open (1, 2, 1);
		Assert.Equal (96, p.Find ("Grid_Map").GetComponentsInChildren<Grid_Node> ().Length);
		Assert.Equal (17, p.Find ("Path_Root").GetComponentsInChildren<Path_Node> ().Length);
		Assert.Equal (4, p.Find ("Obstacle_Root").GetComponentsInChildren<Obstacle> ().Length);
		Assert.Equal ("3000", p.Text ("Label_Gold"));
		Assert.Equal ("10", p.Text ("Label_HP"));
		Assert.True (p.Shown ("New_Tower/1"));
		// The countdown stays hidden until Button_Start is clicked, even after 3 s; starting also
		// hides the new tower notice.
		p.Wait (3);
		Assert.False (p.Shown ("Ready"));
		p.Click ("Button_Start");
		Assert.False (p.Shown ("New_Tower/1"));
		// The count sprite steps about once a second: 3 at the start, 2 after 1.1 s and 0 after
		// 3.3 s, while the wave label is still 0. By about 4.4 s Ready is gone, wave 1 has begun
		// and its first monster sits under Enemy_Root.
		Assert.Equal ("ui-3", p.Sprite ("Count"));
		p.Wait (1.1f);
		Assert.Equal ("ui-2", p.Sprite ("Count"));
		p.Wait (2.2f);
		Assert.Equal ("ui-0", p.Sprite ("Count"));
		Assert.Equal ("0", p.Text ("Waves/Label_Wave"));
		p.Wait (1.1f);
		Assert.False (p.Shown ("Ready"));
		Assert.Equal ("1", p.Text ("Waves/Label_Wave"));
		Assert.True (p.Shown ("Enemy_Root/0"));
	}

	[Fact]
	public void The_tutorial_runs_steps_1_to_7 ()
	{
		p.Click ("Button_Mode_1");
		p.Click ("1");
		p.Click ("1");
		// Each action moves the tutorial on by exactly one step: pick cell 215, build 1001 (the
		// only tower offered, since 2001 stays hidden), select it, upgrade it, then point at
		// obstacle 0.
		Assert.True (p.Shown ("Help/Step1"));
		Assert.False (p.Shown ("Ready"));
		p.Click ("Grid_Map/215");
		Assert.True (p.Shown ("Help/Step2"));
		p.Wait (0.1f);
		Assert.False (p.Shown ("Tower_List/2001"));
		p.Click ("Tower_List/1001");
		Assert.True (p.Shown ("Help/Step3"));
		p.Select (215);
		Assert.True (p.Shown ("Help/Step4"));
		p.Click ("Button_Up");
		Assert.True (p.Shown ("Help/Step5"));
		p.Click ("Obstacle_Root/0");
		// Step 6 does not follow the click at once, so the test waits for it with Until.
		p.Until (() => p.Shown ("Help/Step6"));
		Assert.False (p.Shown ("Help/Step5"));
		// Ending step 6 clears isHelp, and the countdown starts at ui-3.
		p.Click ("Button_Speed");
		Assert.False (p.Shown ("Help/Step6"));
		Assert.False (Scene_Map.instance.isHelp);
		Assert.Equal ("ui-3", p.Sprite ("Ready/Count"));
	}

	[Fact]
	public void Building_takes_a_free_cell_and_the_price ()
	{
		// Cell 74 is free in chapter 2 level 1. Buying 3001 leaves 290 gold, puts the tower under
		// that cell and closes the build menu.
		p.Open (2, 1);
		p.Click ("Grid_Map/74");
		Assert.True (p.Shown ("Button_Create"));
		p.Wait (0.1f);
		p.Click ("Tower_List/3001");
		Assert.Equal (290, p.Gold);
		Assert.True (p.Shown ("Grid_Map/74/3001"));
		Assert.False (p.Shown ("Button_Create"));
		p.Build (144, 3001);
		p.Click ("Grid_Map/214");
		// With two 3001 towers bought, entry 6001 shows Pric0 and takes no clicks, while 1001
		// still shows Pric1. A second click on the same cell closes the menu.
		Assert.Equal ("Pric0", p.Sprite ("Tower_List/6001"));
		Assert.False (p.Clickable ("Tower_List/6001"));
		Assert.Equal ("Pric1", p.Sprite ("Tower_List/1001"));
		p.Click ("Grid_Map/214");
		Assert.False (p.Shown ("Button_Create"));
		// Cell 3 cannot be built on: a Forbidden marker appears at that cell's position for about
		// a second, and no build menu opens.
		p.Click ("Grid_Map/3");
		Assert.True (p.Shown ("Forbidden"));
		Assert.Equal (p.Find ("Grid_Map/3").transform.position, p.Find ("Forbidden").transform.position);
		Assert.False (p.Shown ("Button_Create"));
		p.Wait (1.1f);
		Assert.False (p.Shown ("Forbidden"));
	}

	[Fact]
	public void Upgrading_and_selling_change_the_tower_and_the_gold ()
	{
		// Prices traced from the gold: from 3000, building 1001 costs 100 (its sell label reads
		// 80), upgrading to 1002 costs 180 and leaves 2720, and upgrading to 1003 costs 260 and
		// leaves 2460. Selling then returns 432, which is 80% of the 540 spent in total.
		p.Open (1, 2);
		p.Build (144, 1001);
		p.Select (144);
		Assert.Equal ("180", p.Text ("Button_Up/Label"));
		Assert.Equal ("80", p.Text ("Button_Sell/Label"));
		p.Click ("Button_Up");
		p.Wait (0.1f);
		Assert.Equal (2720, p.Gold);
		Assert.True (p.Shown ("Grid_Map/144/1002"));
		Assert.False (p.Shown ("Grid_Map/144/1001"));
		p.Select (144);
		p.Click ("Button_Up");
		p.Wait (0.1f);
		p.Select (144);
		Assert.Equal (2460, p.Gold);
		// At the end of the chain the upgrade button shows ui-TOP with an empty label and takes no
		// clicks.
		Assert.Equal ("ui-TOP", p.Sprite ("Button_Up"));
		Assert.Equal ("", p.Text ("Button_Up/Label"));
		Assert.False (p.Clickable ("Button_Up"));
		p.Click ("Button_Sell");
		p.Wait (0.1f);
		Assert.Equal (2892, p.Gold);
		Assert.False (p.Shown ("Grid_Map/144/1003"));
		Assert.Equal (Grid_Node.Grid_Type.available, p.Find ("Grid_Map/144").GetComponent<Grid_Node> ().grid_type);
	}

	[Theory]
	[InlineData (1001)]
	[InlineData (2001)]
	[InlineData (3001)]
	[InlineData (4001)]
	[InlineData (5001)]
	[InlineData (6001)]
	[InlineData (7001)]
	[InlineData (8001)]
	[InlineData (9001)]
	[InlineData (11001)]
	[InlineData (12001)]
	public void Each_attack_type_damages_its_target (int tower)
	{
		// Pointing at obstacle 0 makes the tower at cell 144 fire on it. The slider value rising
		// above 0 within 2 s counts as damage.
		p.Open (1, 2);
		p.Build (144, tower);
		int gold = p.Gold;
		p.Click ("Obstacle_Root/0");
		Obstacle obstacle = p.Find ("Obstacle_Root/0").GetComponent<Obstacle> ();
		UISlider hp = obstacle.transform.FindChild ("Slider_HP").GetComponent<UISlider> ();
		p.Until (() => hp.value > 0, 2);
		// Only 11001 leaves the obstacle poisoned and only 12001 earns gold by hitting. The gold
		// baseline is read after building, so the tower's price is not counted.
		Assert.Equal (tower == 11001, obstacle.isPoison);
		Assert.Equal (tower == 12001, p.Gold > gold);
	}

	[Theory]
	[InlineData (2001)]
	[InlineData (6001)]
	public void Slowing_towers_slow_monsters (int tower)
	{
		// The first monster starts at speed 0.3, and a 2001 or 6001 tower at cell 72 must bring it
		// below that within 5 s.
		p.Open (1, 2);
		p.Build (72, tower);
		p.Until (() => p.Shown ("Enemy_Root/0"));
		Enemy enemy = p.Find ("Enemy_Root/0").GetComponent<Enemy> ();
		Assert.Equal (0.3f, enemy.move_speed);
		p.Until (() => enemy.move_speed < 0.3f, 5);
	}

	[Fact]
	public void A_click_chooses_the_towers_target_and_a_second_lets_it_go ()
	{
		p.Open (1, 2);
		p.Build (72, 1001);
		Tower tower = p.Find ("Grid_Map/72/1001").GetComponent<Tower> ();
		GameObject obstacle = p.Find ("Obstacle_Root/0");
		p.Until (() => p.Shown ("Enemy_Root/0"));
		GameObject enemy = p.Find ("Enemy_Root/0");
		p.Wait (0.1f);
		// By default the tower aims at the monster. Clicking obstacle 0 marks it Selected, and the
		// tower switches to it within 0.1 s. Clicking the monster moves the mark to it, and
		// clicking the marked object a second time clears both the mark and point_enemy.
		Assert.Same (enemy, tower.target);
		p.Click ("Obstacle_Root/0");
		Assert.True (p.Shown ("Obstacle_Root/0/Selected"));
		p.Wait (0.1f);
		Assert.Same (obstacle, tower.target);
		p.Click ("Enemy_Root/0");
		Assert.True (p.Shown ("Enemy_Root/0/Selected"));
		Assert.False (p.Shown ("Obstacle_Root/0/Selected"));
		p.Wait (0.1f);
		Assert.Same (enemy, tower.target);
		p.Click ("Enemy_Root/0");
		Assert.False (p.Shown ("Enemy_Root/0/Selected"));
		Assert.Null (Scene_Map.instance.point_enemy);
		p.Click ("Obstacle_Root/0");
		p.Click ("Obstacle_Root/0");
		Assert.False (p.Shown ("Obstacle_Root/0/Selected"));
		Assert.Null (Scene_Map.instance.point_enemy);
	}

	[Fact]
	public void Monsters_walk_the_path_cost_a_life_at_its_end_and_pay_when_killed ()
	{
		// The first monster spawns exactly on cell 1; one second later it has moved only along x,
		// keeping that cell's y to four places. Reaching the end of the path takes HP from 10 to 9
		// and removes the monster.
		p.Open (1, 2);
		p.Until (() => p.Shown ("Enemy_Root/0"));
		Transform first = p.Find ("Enemy_Root/0").transform;
		Assert.Equal (p.Find ("Grid_Map/1").transform.position, first.position);
		p.Wait (1);
		Assert.Equal (p.Find ("Grid_Map/1").transform.position.y, first.position.y, 4);
		Assert.True (first.position.x > p.Find ("Grid_Map/1").transform.position.x);
		p.Until (() => p.Text ("Label_HP") == "9");
		Assert.Null (p.Find ("Enemy_Root/0"));

		// A 1001 tower at cell 495 kills the next monster it reaches. The kill adds exactly 15
		// gold and shows a bomb and a +15 tip, and the tip is gone within a second.
		p.Build (495, 1001);
		int gold = p.Gold;
		p.Until (() => p.Gold > gold);
		// The first monster within reach is one of the second wave, priced 15.
		Assert.Equal (gold + 15, p.Gold);
		Assert.Equal ("ui-zjjbk", p.Sprite ("Tips/0"));
		Assert.Equal ("+15", p.Text ("Tips/0/Label"));
		Assert.True (p.Shown ("Bombs/0"));
		// The gold tip floats 40 to 80 above the spot of the kill, where the bomb shows.
		Assert.InRange (p.Find ("Tips/0").transform.localPosition.y - p.Find ("Bombs/0").transform.localPosition.y, 40, 80);
		p.Until (() => !p.Shown ("Tips/0"), 1);
	}

	[Fact]
	public void A_destroyed_obstacle_pays_frees_its_cell_and_the_last_shows_the_all_clear ()
	{
		// In chapter 3 level 1, destroying obstacle 0 leaves 420 gold, turns cell 143 available
		// and shows All_Clear.
		p.Open (3, 1);
		p.Build (144, 1001);
		p.Click ("Obstacle_Root/0");
		p.Until (() => !p.Shown ("Obstacle_Root/0"));
		Assert.Equal (420, p.Gold);
		Assert.Equal (Grid_Node.Grid_Type.available, p.Find ("Grid_Map/143").GetComponent<Grid_Node> ().grid_type);
		Assert.True (p.Shown ("All_Clear"));
		Assert.True (Scene_Map.instance.isAllClear);
	}

	[Fact]
	public void Pause_menu_restart_back_and_speed ()
	{
		// Button_Pause toggles gamePause, its own sprite, Paused and Waves. The menu also pauses
		// the game, and Continue resumes it.
		p.Open (1, 2);
		p.Click ("Button_Pause");
		Assert.True (GameControl.instance.gamePause);
		Assert.Equal ("ui-ztzt2", p.Sprite ("Button_Pause"));
		Assert.True (p.Shown ("Paused"));
		Assert.False (p.Shown ("Waves"));
		p.Click ("Button_Pause");
		Assert.False (GameControl.instance.gamePause);
		Assert.Equal ("ui-ztzt1", p.Sprite ("Button_Pause"));
		Assert.False (p.Shown ("Paused"));
		Assert.True (p.Shown ("Waves"));
		p.Click ("Button_Menu");
		Assert.True (p.Shown ("Stop_Menu"));
		Assert.True (GameControl.instance.gamePause);
		p.Click ("Button_Continue");
		Assert.False (p.Shown ("Stop_Menu"));
		Assert.False (GameControl.instance.gamePause);
		// Speed doubles Time.timeScale, and a second click sets it back to 1.
		p.Click ("Button_Speed");
		Assert.Equal (2f, Time.timeScale);
		Assert.Equal ("ui-bsan2", p.Sprite ("Button_Speed"));
		p.Click ("Button_Speed");
		Assert.Equal (1f, Time.timeScale);
		// Restart is run at double speed with a tower built. It resets gold to 3000, removes the
		// tower, offers 11 build entries again and sets timeScale back to 1.
		p.Build (144, 1001);
		p.Click ("Button_Speed");
		p.Click ("Button_Menu");
		p.Click ("Button_Restart");
		p.Wait (0.1f);
		Assert.Equal (3000, p.Gold);
		Assert.False (p.Shown ("Grid_Map/144/1001"));
		p.Click ("Grid_Map/144");
		Assert.Equal (11, p.Find ("Tower_List").GetComponentsInChildren<UISprite> ().Length);
		Assert.Equal (1f, Time.timeScale);
		p.Until (() => p.Shown ("Enemy_Root/0"));
		p.Click ("Button_Menu");
		p.Click ("Button_Back");
		Assert.True (p.Shown ("Scene_Level"));
		// The waves of the level that was left stop with it.
		p.Click ("2");
		p.Wait (3);
		Assert.False (p.Shown ("Enemy_Root/0"));
	}

	[Fact]
	public void Winning_saves_the_stars_and_opens_the_next_level_and_losing_shows_the_lose_view ()
	{
		// Winning the tutorial saves 4 for 1001 (three stars plus one), unlocks 1002 at 1 and
		// records its all clear; the Win view reports 2 waves.
		p.Win_Tutorial ();
		Assert.True (p.Shown ("Win"));
		Assert.Equal ("ui-3j", p.Sprite ("Win/Star"));
		Assert.Equal ("2", p.Text ("Win/Label_Wave"));
		Assert.Equal (4, PlayerPrefs.GetInt ("StickDefenceLevel1001"));
		Assert.Equal (1, PlayerPrefs.GetInt ("StickDefenceLevel1002"));
		Assert.Equal (1, PlayerPrefs.GetInt ("StickDefenceLevelAllClear1001"));
		p.Click ("Win/Button_Select");
		Assert.True (p.Shown ("Scene_Level"));
		Assert.False (p.Shown ("Win"));
		Assert.False (p.Shown ("2/Locked"));

		// A new Player starts the losing case. Chapter 1 level 3, left without towers, loses all
		// 10 lives during wave 1 of 3.
		p = new Player ();
		p.Open (1, 3);
		p.Until (() => p.Shown ("Lose"));
		Assert.Equal ("0", p.Text ("Label_HP"));
		Assert.Equal ("1", p.Text ("Lose/Label_Wave"));
		Assert.Equal ("3", p.Text ("Lose/Label_Total"));
		Assert.Equal (2, PlayerPrefs.GetInt ("StickDefenceLevel1003"));
		p.Click ("Lose/Button_Select");
		Assert.True (p.Shown ("Scene_Level"));
	}

	[Fact]
	public void UIViewport_fits_its_camera_between_the_markers ()
	{
		// The main camera carries the MainCamera tag. The two markers are one world unit apart on
		// each axis and centred on the origin.
		GameObject source = new GameObject ("Main Camera");
		source.tag = "MainCamera";
		source.AddComponent<Camera> ();
		GameObject topLeft = new GameObject ("Top_Left");
		topLeft.transform.position = new Vector3 (-0.5f, 0.5f, 0);
		GameObject bottomRight = new GameObject ("Bottom_Right");
		bottomRight.transform.position = new Vector3 (0.5f, -0.5f, 0);
		GameObject go = new GameObject ("Viewport");
		Camera camera = go.AddComponent<Camera> ();
		UIViewport viewport = go.AddComponent<UIViewport> ();
		viewport.topLeft = topLeft.transform;
		viewport.bottomRight = bottomRight.transform;
		viewport.fullSize = 2;
		// The expected rect is 320/854 wide at x 267/854, which centres it because 267 + 320 + 267
		// = 854; a height of 0.5 at y 0.25 centres it vertically. The asserted orthographicSize of
		// 1 equals fullSize 2 times that height.
		p.Wait (0.05f);
		Assert.Equal (267f / 854, camera.rect.x, 4);
		Assert.Equal (0.25f, camera.rect.y, 4);
		Assert.Equal (320f / 854, camera.rect.width, 4);
		Assert.Equal (0.5f, camera.rect.height, 4);
		Assert.Equal (1f, camera.orthographicSize, 4);
		Assert.True (camera.enabled);
		// Disabling a marker switches the camera off by the next update.
		topLeft.SetActive (false);
		p.Wait (0.05f);
		Assert.False (camera.enabled);
	}
}
