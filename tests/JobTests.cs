using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, played through the host's scene as a player reaches it.
/// </summary>
public class JobTests
{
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
		AudioSource music = GameControl.instance.GetComponent<AudioSource> ();
		p.Click ("Toggle_Music");
		p.Click ("Toggle_Sound");
		Assert.False (music.enabled);
		Assert.False (GameControl.instance.soundOn);
		p.Click ("Toggle_Music");
		p.Click ("Toggle_Sound");
		Assert.True (music.enabled);
		Assert.True (GameControl.instance.soundOn);
		PlayerPrefs.SetInt ("StickDefenceLevel1002", 3);
		p.Click ("Button_Reset");
		Assert.False (PlayerPrefs.HasKey ("StickDefenceLevel1002"));
		p.Click ("Button_Back");
		Assert.False (p.Shown ("Option"));
		p.Click ("Button_Help");
		Assert.True (p.Shown ("Scene_Help"));
		p.Click ("Button_Back");
		p.Click ("Button_Mode_1");
		Assert.True (p.Shown ("Scene_Chapter"));
	}

	[Fact]
	public void More_apps_reach_the_ad_stand_in ()
	{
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
		Assert.Equal (2, output.ToString ().Split ("Ads: more apps shown").Length - 1);
	}

	[Fact]
	public void Chapter_picker_pages_and_opens_chapters ()
	{
		PlayerPrefs.SetInt ("StickDefenceChapter3", 1);
		p.Click ("Button_Mode_1");
		Transform panel = p.Find ("Panel_Move").transform;
		// The first visit jumps to the highest open chapter.
		p.Wait (1);
		Assert.Equal (-1300, panel.localPosition.x, 1);
		Assert.False (p.Shown ("1/Locked"));
		Assert.True (p.Shown ("2/Locked"));
		Assert.False (p.Shown ("3/Locked"));
		p.Click ("Button_Right");
		p.Wait (1);
		Assert.Equal (-1300, panel.localPosition.x, 1);
		p.Click ("Button_Left");
		p.Click ("Button_Left");
		p.Click ("Button_Left");
		p.Wait (1);
		Assert.Equal (0, panel.localPosition.x, 1);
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
		Assert.Equal ("3001", p.Sprite ("1/Path"));
	}

	[Fact]
	public void Level_picker_shows_saved_progress_and_starts_levels ()
	{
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
		p.Wait (1);
		Assert.Equal ("Play", p.Text ("Button_Play/Label"));
		Assert.Equal ("2", p.Text ("Label_Waves"));
		p.game.Drag ("Panel_Move", -1000);
		p.Wait (1);
		Assert.Equal ("Locked", p.Text ("Button_Play/Label"));
		Assert.False (p.Clickable ("Button_Play"));
		Assert.Equal ("3", p.Text ("Label_Waves"));
		p.Click ("3");
		Assert.True (p.Shown ("Scene_Level"));
		p.game.Drag ("Panel_Move", 1000);
		p.Wait (1);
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
		Assert.Equal ("1", p.Text ("Label_Current"));
		p.Click ("Button_Left");
		Assert.Equal ("1", p.Text ("Label_Current"));
		for (int i = 0; i < 12; i++)
			p.Click ("Button_Right");
		Assert.Equal ("10", p.Text ("Label_Current"));
		p.Click ("Button_Enemy");
		Assert.Equal ("/16", p.Text ("Label_Total"));
		Assert.Equal ("ui-ganan2", p.Sprite ("Button_Enemy"));
		Assert.True (p.Shown ("Panel_Monster"));
		for (int i = 0; i < 20; i++)
			p.Click ("Button_Right");
		Assert.Equal ("16", p.Text ("Label_Current"));
		p.Wait (3);
		p.game.Drag ("Panel_Monster", 2400);
		p.Wait (2);
		Assert.Equal ("10", p.Text ("Label_Current"));
		p.Click ("Button_Tower");
		Assert.Equal ("/10", p.Text ("Label_Total"));
		Assert.False (p.Shown ("Panel_Monster"));
		p.Click ("Button_Back");
		Assert.True (p.Shown ("Scene_Main"));
	}

	[Fact]
	public void A_level_starts_with_its_map_then_the_countdown_then_the_waves ()
	{
		p.Open (1, 2, 1);
		Assert.Equal (96, p.Find ("Grid_Map").GetComponentsInChildren<Grid_Node> ().Length);
		Assert.Equal (17, p.Find ("Path_Root").GetComponentsInChildren<Path_Node> ().Length);
		Assert.Equal (4, p.Find ("Obstacle_Root").GetComponentsInChildren<Obstacle> ().Length);
		Assert.Equal ("3000", p.Text ("Label_Gold"));
		Assert.Equal ("10", p.Text ("Label_HP"));
		Assert.True (p.Shown ("New_Tower/1"));
		p.Wait (3);
		Assert.False (p.Shown ("Ready"));
		p.Click ("Button_Start");
		Assert.False (p.Shown ("New_Tower/1"));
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
}
