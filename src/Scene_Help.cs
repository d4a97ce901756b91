/*
 * Shows the help screen as two swipeable panels of tower and enemy pages, one visible at a time,
 * with a page counter. isTower picks which panel and spring the arrows drive. index is the
 * zero-based page shared by the arrows and the centring callback. Switching tabs resets index to 0
 * and springs the hidden panel back to its start.
 */
using System;
using UnityEngine;

public class Scene_Help : Scene_Base 
{
	//帮助文字描述
	public UILabel current;
	public UILabel total;

	public UICenterOnChild on_centerTower;
	public UICenterOnChild on_centerMonster;

	public SpringPanel springTower;
	public SpringPanel springMonster;

	private int index = 0;

	public GameObject panelTower;
	public GameObject panelMonster;

	//按钮显示效果
	public UISprite btnTowerSprite;
	public UISprite btnMonsterSprite;

	/**
	 * 当前是防御塔
	 */ 
	private bool isTower;

	public override void On_Init(params object[] _args)
	{
		base.On_Init(_args);

		_type = Scene_Type.Scene_Help;

		on_centerTower.onCenter = On_Center;
		on_centerMonster.onCenter = On_Center;

		// Help reopens on the tower tab; one left on the enemy tab is switched back by Button_Tower.
		if (!isTower)
		{
			On_Click(btnTowerSprite.gameObject);
		}
		NGUITools.SetActive(panelTower, true);
		isTower = true;
		total.text = "/10";
	}

	public override void On_Hide()
	{
		base.On_Hide();
	}

	public override void On_Click(GameObject _click)
	{
		base.On_Click(_click);

		//如果按下箭头向左箭头
		if (_click.name.Equals("Button_Left"))
		{
			if (index > 0)
			{
				Prev();
			}

		}
		else if (_click.name.Equals("Button_Right"))
		{
			if (isTower)
			{
				// Tower pages run 0 to 9, shown as /10, and enemy pages run 0 to 15, shown as /16.
				if (index < 9)
				{
					Next();
				}
			}
			else
			{
				if (index < 15)
				{
					Next();
				}
			}

		}
		else if (_click.name.Equals("Button_Back"))
		{
			SceneManager.instance.Load_Scene(Scene_Type.Scene_Main);
		}
		else if (_click.name.Equals("Button_Enemy"))
		{
			if (isTower == true)
			{
				//文字描述改为1
				index = 0;
				current.text = (index + 1).ToString();
				//切切换为怪物
				NGUITools.SetActive(panelTower, false);
				NGUITools.SetActive(panelMonster, true);
				btnTowerSprite.spriteName = "ui-ptan";
				btnMonsterSprite.spriteName = "ui-ganan2";
				isTower = false;
				total.text = "/16";	
				// Started after isTower is updated, so Turn acts on the panel of the tab just
				// left.
				this.StartCoroutine(Turn());
			}
		}
		else if (_click.name.Equals("Button_Tower"))
		{
			if (isTower == false)
			{
				//文字描述改为1
				index = 0;
				current.text = (index + 1).ToString();
				//切换为防御塔
				NGUITools.SetActive(panelTower, true);
				NGUITools.SetActive(panelMonster, false);
				btnTowerSprite.spriteName = "ui-ptan2";
				btnMonsterSprite.spriteName = "ui-gan";
				isTower = true;
				total.text = "/10";		
				this.StartCoroutine(Turn());
			}
		}
	}

	/**
	 * 转换上下切换显示那一页
	 */
	private System.Collections.IEnumerator Turn(){
		yield return new WaitForSeconds(0.1f);
		if (!isTower)
		{
			// After a 0.1 s delay, resets the panel of the tab just left to x 0, so it opens at
			// page 1 when shown again.
			springTower.target = new Vector3(0, -46, 0);
			springTower.enabled = true;
		}
		else
		{
			springMonster.target = new Vector3(0, -46, 0);
			springMonster.enabled = true;
		}
	}

	private void On_Center(GameObject center)
	{
		// Page objects are named by their one-based number, so centring on "4" sets index 3 and
		// shows 4.
		index = int.Parse(center.name) - 1;
		current.text = center.name;
	}

	//上一英雄
	private void Prev()
	{
		index--;
		if (isTower)
		{
			// Pages are 400 units apart: index 3 gives target x -1200.
			springTower.target = new Vector3(index * -400, -46, 0);
			springTower.enabled = true;
		}
		else
		{
			springMonster.target = new Vector3(index * -400, -46, 0);
			springMonster.enabled = true;
		}
		// The label is one-based while index is zero-based.
		current.text = (index + 1).ToString();
	}

	//下一英雄
	private void Next()
	{
		index++;
		if (isTower)
		{
			springTower.target = new Vector3(index * -400, -46, 0);
			springTower.enabled = true;
		}
		else
		{
			springMonster.target = new Vector3(index * -400, -46, 0);
			springMonster.enabled = true;
		}
		current.text = (index + 1).ToString();
	}
}
