using Host;
using UnityEngine;
using Xunit;

// The engine stand-in holds the scene in static state.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Plays the host's scene with the host's own commands, as a player does, with progress kept in
/// memory.
/// </summary>
public class Player
{
	public readonly Game game = Game.Start (null);

	public void Click (string name)
	{
		Assert.Equal ("", game.Click (name));
	}

	public bool Clickable (string name)
	{
		return game.Find (name, true) != null;
	}

	public void Wait (float seconds)
	{
		game.Wait (seconds);
	}

	/// <summary>
	/// Plays on in steps of a tenth of a second until done holds, at most for seconds.
	/// </summary>
	public void Until (System.Func<bool> done, float seconds = 30)
	{
		for (float t = 0; !done (); t += 0.1f) {
			Assert.True (t < seconds, "not reached in time");
			Wait (0.1f);
		}
	}

	public GameObject Find (string name)
	{
		return game.Find (name);
	}

	public bool Shown (string name)
	{
		return game.Find (name) != null;
	}

	public string Text (string name)
	{
		return Find (name).GetComponent<UILabel> ().text;
	}

	public string Sprite (string name)
	{
		return Find (name).GetComponent<UISprite> ().spriteName;
	}

	public int Gold {
		get { return int.Parse (Text ("Label_Gold")); }
	}

	/// <summary>
	/// Opens a level from the main menu with its save value: 1 is a first visit, 2 (one star)
	/// goes straight to the countdown, and 0 keeps what is saved.
	/// </summary>
	public void Open (int chapter, int level, int saved = 2)
	{
		PlayerPrefs.SetInt ("StickDefenceChapter" + chapter, 1);
		if (saved > 0)
			PlayerPrefs.SetInt ("StickDefenceLevel" + (chapter * 1000 + level), saved);
		Click ("Button_Mode_1");
		Click (chapter.ToString ());
		Click (level.ToString ());
	}

	public void Build (int cell, int tower)
	{
		Click ("Grid_Map/" + cell);
		Wait (0.1f);
		Click ("Tower_List/" + tower);
		Wait (0.1f);
	}

	/// <summary>
	/// Opens the select popup on a tower's cell and waits for it to scale in.
	/// </summary>
	public void Select (int cell)
	{
		Click ("Grid_Map/" + cell);
		Wait (0.3f);
	}

	/// <summary>
	/// The tutorial on level 1001, played to a win with one upgraded tower and all lives left.
	/// </summary>
	public void Win_Tutorial ()
	{
		Click ("Button_Mode_1");
		Click ("1");
		Click ("1");
		Build (215, 1001);
		Select (215);
		Click ("Button_Up");
		Click ("Obstacle_Root/0");
		Wait (3);
		Click ("Button_Speed");
		Wait (60);
	}
}
