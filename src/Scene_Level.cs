/*
 * Shows the levels of one chapter as a scrolling row, with lock, star and cleared markers read
 * from PlayerPrefs, and starts a map for an unlocked level. On_Init takes the chapter number as a
 * string, loads that chapter's atlas and XML wave counts, then builds one item per XML level,
 * reusing the prefab object as the first item. Items are renamed to their one-based number. That
 * name plus startId (chapter times 1000) forms both the saved level id and the argument sent to
 * the map scene. The centring callback tracks the current item and updates the tower preview, the
 * wave count and the Play button.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class Scene_Level : Scene_Base 
{
	//地图预制的物体
	public GameObject level_go;
	//关卡个数
	public UILabel label_waves;
	//塔的图片
	public UISprite sprite_tower;

	//地图对应的波数
	private Dictionary<int,int> configData; 
	//物体列表
	private List<GameObject> level_list = new List<GameObject>();
	//卡顿效果
	private UICenterOnChild on_center;
	//当前正运动的图片
	private UISprite sprite_current;
	//开始按钮
	public UIButton button_play;
	//关卡前景
	public UISprite sprite_prospects;
	//每个关卡的图标
	private UIAtlas atlas;

	private int startId;

	public override void On_Init(params object[] _args)
	{
		base.On_Init(_args);
		// Without a chapter argument, nothing is loaded or built.
		if (_args.Length <= 0)
		{
			return;
		}
		_type = Scene_Type.Scene_Level;

		//加载关卡
		Load_Levels1_XML((string)_args[0]);
		// Chapter "2" gives startId 2000, so its level 5 has id 2005.
		startId = int.Parse((string)_args[0]) * 1000;

		sprite_tower.atlas = this.atlas;
		sprite_tower.MakePixelPerfect();

		sprite_prospects.atlas = this.atlas;

		on_center = level_go.transform.parent.GetComponent<UICenterOnChild>();
		if (on_center == null)
		{
			on_center = level_go.transform.parent.gameObject.AddComponent<UICenterOnChild>();
		}
		on_center.onCenter = On_Center;

		Show_Levels();
	}

	public override void On_Hide()
	{
		base.On_Hide();

		sprite_current = null;
	}

	public override void On_Click(GameObject _click)
	{
		base.On_Click(_click);

		if (_click.name.Equals("Button_Help"))
		{
			SceneManager.instance.Load_Scene(Scene_Type.Scene_Help);
		}
		else if (_click.name.Equals("Button_Back"))
		{ 
			SceneManager.instance.Load_Scene(Scene_Type.Scene_Chapter);
		}
		else if (_click.name.Equals("Button_Play"))
		{
			// sprite_current is set by On_Center and cleared by On_Hide, so Play needs an item to
			// have been centred since the scene was shown.
			int level = int.Parse(sprite_current.name) + startId;
			object[] args = new object[1] { level };
			SceneManager.instance.Load_Scene(Scene_Type.Scene_Map, args);
		}
	}

	//物体回调
	private void On_Center(GameObject _center)
	{
		UISprite tower = _center.GetComponent<UISprite>();
		sprite_current = tower;

		int level = int.Parse(_center.name);
		sprite_tower.spriteName = "towers_" + level;
		sprite_tower.MakePixelPerfect();

		int state = GetState(_center);
		if (state == 0)
		{
			button_play.state = UIButtonColor.State.Disabled;
			// Disabling the collider as well as setting the Disabled state keeps a locked level's
			// Play button from receiving clicks.
			button_play.GetComponent<BoxCollider>().enabled = false;
			button_play.transform.FindChild("Label").GetComponent<UILabel>().text = "Locked";
		}
		else
		{
			button_play.state = UIButtonColor.State.Normal;
			button_play.GetComponent<BoxCollider>().enabled = true;
			button_play.transform.FindChild("Label").GetComponent<UILabel>().text = "Play";
		}

		// configData is keyed by the XML id, so this lookup by item name needs ids 1..n; a missing
		// key throws KeyNotFoundException.
		label_waves.text =configData[level].ToString();
		sprite_current = tower;
	}
	//加载所有关卡
	private void Load_Levels1_XML(string _name)
	{
		GameObject atlasGo = Resources.Load<GameObject>("Atlas/Game/Levels/Level_" + _name);
		atlas = atlasGo.GetComponent<UIAtlas>();
		TextAsset text = Resources.Load("XMLs/Chapter_" + _name) as TextAsset;
		configData = new Dictionary<int, int>();
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(text.text);
		XmlNodeList xmlNodeList = xmlDoc.GetElementsByTagName("Level");
		foreach (XmlNode item in xmlNodeList)
		{
			// Only slots 0 and 1 are filled; an absent id or waves attribute stays 0.
			int[] typedata = new int[3];
			foreach (XmlAttribute attribute in item.Attributes)
			{
				if (attribute.Name.Equals("id"))
				{
					typedata[0] = int.Parse(attribute.Value);
				}
				else if (attribute.Name.Equals("waves"))
				{
					typedata[1] = int.Parse(attribute.Value);
				}
			}
			// Dictionary.Add throws on a repeated id.
			configData.Add(typedata[0], typedata[1]);
		}
	}
	//显示所有关卡
	private void Show_Levels()
	{
		//初始化物体列表
		Init_Level_List(configData.Count);

		//遍历列表
		for (int i = 0; i < level_list.Count; i++)
		{
			GameObject level = level_list[i];
			// Items are 530 units apart, matching the -530 per position used in Turn.
			level.transform.localPosition = new Vector3(530 * i, 0, 0);

			//解锁第一个地图
			if (i == 0)
			{
				int level_id = startId + int.Parse(level.name);
				if (!PlayerPrefs.HasKey("StickDefenceLevel" + level_id))
				{
					// The first level is marked unlocked (state 1) the first time it is shown, and
					// an existing value is never overwritten.
					PlayerPrefs.SetInt("StickDefenceLevel" + level_id, 1);
				}
			} 

			//根据物体初始化地图
			Init_Levels(level, i);
		}

		//遍历地图列表
		for (int index = level_list.Count; index > 0; index--)
		{
			//获取地图状态
			int level_id = startId + index;
			// Counting down finds the highest level whose state is exactly 1, meaning unlocked but
			// without stars, and scrolls to it.
			int is_clear = PlayerPrefs.GetInt("StickDefenceLevel" + level_id);

			//如果点击地图
			if(is_clear == 1)
			{ 
				GameObject obj = level_list[index - 1];
				//指定物体显示
				this.StartCoroutine(Turn(obj,0f));
				break;
			}
			this.StartCoroutine(Turn(level_list[0], 0f));
		}
	} 

	//指定物体
	private System.Collections.IEnumerator Turn( GameObject obj, float time ){
		yield return new WaitForSeconds(time);

		Transform panel_move = this.transform.Find("Panel_Move");

		SpringPanel spring_panel = panel_move.GetComponent<SpringPanel>();
		if (spring_panel == null)
		{ 
			spring_panel = panel_move.gameObject.AddComponent<SpringPanel>();
		}

		int _index = int.Parse(obj.name) - 1;
		// Level "3" gives position 2 and target x -1060.
		int posX = -530 * _index;

		// Only x changes; y stays at the panel's current height.
		spring_panel.target = new Vector3(posX, panel_move.localPosition.y);
		spring_panel.enabled = true;  

		label_waves.text = configData[int.Parse(obj.name)].ToString();
	}
	//获取关卡状态
	private int GetState(GameObject obj)
	{
		int level_id = startId + int.Parse(obj.name);
		// Returns 0 when the key is absent, which reads as locked.
		int level = PlayerPrefs.GetInt("StickDefenceLevel" + level_id);
		return level;
	}
	//初始化地图
	private void Init_Levels(GameObject _level, int _index)
	{
		UISprite sprite = _level.GetComponent<UISprite>();
		UILabel label = _level.transform.FindChild("Label").gameObject.GetComponent<UILabel>();
		UISprite sprite_path = _level.transform.FindChild("Path").gameObject.GetComponent<UISprite>();

		if (sprite != null)
		{
			sprite.atlas = this.atlas;
			sprite.spriteName = "ss_map";
			label.text = (_index + 1).ToString();
			sprite_path.spriteName = (startId + _index + 1).ToString();
			sprite_path.atlas = this.atlas;
		} 
		// GetState, On_Center, Turn and Level_Click all parse this name as the one-based level
		// number.
		_level.name = (_index + 1).ToString();
		//获取每个物体的关卡状态
		int state = GetState(_level);

		GameObject locked = _level.transform.FindChild("Locked").gameObject;
		UISprite spriteLocked = locked.GetComponent<UISprite>();
		if (spriteLocked != null)
		{
			//未解锁
			if (state == 0)
			{
				NGUITools.SetActive(locked, true);
				spriteLocked.spriteName = "ui-dgks";
			}
			else 
			{ 
				//已解锁
				if (state == 1)
				{
					NGUITools.SetActive(locked, false);
				}
				else if (state == 2)
				{ 
					//完成1星
					NGUITools.SetActive(locked, true);
					spriteLocked.spriteName = "ui-1j";
				}
				else if (state == 3)
				{
					//完成2星
					NGUITools.SetActive(locked, true);
					spriteLocked.spriteName = "ui-2j";
				}
				else if (state == 4)
				{
					//完成3星
					NGUITools.SetActive(locked, true);
					spriteLocked.spriteName = "ui-3j";
				}  

				//添加事件：进入关卡
				UIEventListener listener = UIEventListener.Get(_level);
				listener.onClick = Level_Click;  
			}
			spriteLocked.MakePixelPerfect();
		}

		GameObject all = _level.transform.FindChild("Cleared").gameObject;
		int level_id = startId + int.Parse(_level.name);
		// The cleared marker shows only when the AllClear key exists and is non-zero.
		if(!PlayerPrefs.HasKey("StickDefenceLevelAllClear" + level_id.ToString()))
		{
			NGUITools.SetActive(all, false);
		}
		else
		{
			int state_all = PlayerPrefs.GetInt("StickDefenceLevelAllClear" + level_id.ToString());
			if(state_all == 0)
			{
				NGUITools.SetActive(all, false);
			}
			else
			{
				NGUITools.SetActive(all, true);
			}
		}
	} 
	//进入关卡
	private void Level_Click(GameObject _click)
	{
		int level = int.Parse(_click.name) + startId;
		object[] args = new object[1] { level };


		SceneManager.instance.Load_Scene(Scene_Type.Scene_Map, args);

	}
	//初始化物体列表
	private void Init_Level_List(int _count)
	{
		//列表小于数据，就添加物体
		if (_count > level_list.Count)
		{
			for (int index = 0, count = _count - level_list.Count; index < count; index++)
			{
				Add_Level();
			}
		}
		//列表大于数据，就删除物体
		else if (_count < level_list.Count)
		{
			for (int index = 0, count = level_list.Count - _count; index < count; index++)
			{
				GameObject level = level_list[level_list.Count - 1];
				level_list.Remove(level);
				GameObject.Destroy(level);
			}
		}
	}
	//添加物体
	private void Add_Level()
	{
		if (level_list.Count == 0)//如果列表为0，直接使用原物体
		{
			level_list.Add(level_go);
		}
		else
		{
			GameObject level = GameObject.Instantiate(level_go);

			level.transform.SetParent(level_go.transform.parent, false);

			level_list.Add(level);
		}
	}
}
