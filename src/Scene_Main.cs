/*
 * Handles the main menu buttons: opening the chapter or help screens, showing or hiding the
 * options panel, the more-apps link and the progress reset.
 */
using System;
using UnityEngine;
using FUGSDK;

public class Scene_Main : Scene_Base {

	/**
	 * 设置界面
	 */
	public GameObject option;

	public override void On_Init(params object[] _args) {
		base.On_Init (_args);
	}

	public override void On_Hide()
	{
		base.On_Hide();
	}

	public override void On_Click(GameObject _click)
	{
		base.On_Click(_click);

		if (_click.name.Equals("Button_Mode_1"))
		{
			SceneManager.instance.Load_Scene(Scene_Type.Scene_Chapter);
		}
		else if (_click.name.Equals("Button_Help"))
		{
			SceneManager.instance.Load_Scene(Scene_Type.Scene_Help);
		}
		else if (_click.name.Equals("Button_More"))
		{
			// The more-apps page is shown only when Ads reports one is available.
			if (Ads.Instance.HasMoreApp())
			{
				Ads.Instance.ShowMoreApp();
			}
		}
		else if (_click.name.Equals("Button_Set"))
		{
			NGUITools.SetActive(option, true);
		}
		else if (_click.name.Equals("Button_Reset"))
		{
			// Erases every PlayerPrefs key, including the chapter and level unlock, star and
			// cleared flags the other scenes read.
			PlayerPrefs.DeleteAll();
		}
		else if (_click.name.Equals("Button_Back"))
		{
			NGUITools.SetActive(option, false);
		}
	}
}
