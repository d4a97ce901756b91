/*
 * Shows the chapter-select screen as a horizontally scrolling row of chapter items and opens the
 * level screen for an unlocked chapter. On_Init loads the chapter records, sorts them by id and
 * builds one item per record, reusing the prefab object as the first item and cloning the rest.
 * The index field holds the zero-based centred chapter. The centring callback, the first-open
 * scroll and the arrow buttons all set it, and every spring target is derived from it at 650 units
 * per chapter.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Scene_Chapter : Scene_Base 
{
	//场景的panel
	public UIPanel panel;
	//地图预制的物体
	public GameObject chapter_go;
	//弹簧效果
	private SpringPanel spring_panel;
	//卡顿效果
	private UICenterOnChild on_center;
	//章节数据
	private List<Chapter_Data> chapter_list;
	//索引
	private int index;
	//地图列表
	private List<GameObject> level_list = new List<GameObject>();
	//地图数量
	private int index_total = 3;
	//是否第一次
	private bool isFirst = true;

	public override void On_Init(params object[] _args)
	{
		base.On_Init(_args);

		_type = Scene_Type.Scene_Chapter;

		//加载章节数据
		chapter_list = DataManager.instance.Load_Chapter_XML();
		chapter_list.Sort(Compare_Id);

		//初始化场景
		Init_Scene();
	}

	public override void On_Hide()
	{
		base.On_Hide();

		// Detaches the centring callback while the scene is hidden; Init_Scene attaches it again
		// on the next init.
		on_center.onCenter = null;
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
			SceneManager.instance.Load_Scene(Scene_Type.Scene_Main);
		}
		else if (_click.name.Equals("Button_Left"))
		{
			if (index > 0)
			{
				Prev_Chapter();
			}
		}
		else if (_click.name.Equals("Button_Right"))
		{
			// The upper bound comes from index_total, not from the chapter count, so with
			// index_total at 3 the right arrow stops at index 2.
			if (index < index_total - 1)
			{
				Next_Chapter();
			}
		}
	}

	//初始化章节场景
	private void Init_Scene()
	{
		if(spring_panel == null)
		{ 
			spring_panel = panel.GetComponent<SpringPanel>();
			if (spring_panel == null)
			{
				spring_panel = panel.gameObject.AddComponent<SpringPanel>();
			}
		}
		on_center = chapter_go.transform.parent.GetComponent<UICenterOnChild>();
		if (on_center == null)
		{
			on_center = chapter_go.transform.parent.gameObject.AddComponent<UICenterOnChild>();
		}
		on_center.onCenter = On_Center;
		Init_Level_List(chapter_list.Count);

		//遍历循环章节数据
		for (int index = 0; index < chapter_list.Count; index++)
		{
			//获取章节数据
			Chapter_Data chapter_data = chapter_list[index];
			GameObject level = level_list[index];
			// Items sit 650 units apart, matching the -650 per index used for spring targets: item
			// 2 is at x 1300 and is centred by target x -1300.
			level.transform.localPosition = new Vector3(650 * index, 0, 0);

			//初始化章节控件
			Init_Chapter(level, chapter_data);
		}  

		//如果是第一次初始化场景
		if (isFirst)
		{ 
			//遍历地图列表
			for (int index = level_list.Count; index > 0; index--)
			{
				//获取地图状态
				int is_clear = PlayerPrefs.GetInt("StickDefenceChapter" + index);

				//地图状态是否可点击
				if (is_clear == 1)
				{
					// Scanning from the last chapter down picks the highest-numbered chapter whose
					// saved flag is 1 and scrolls there at once; if no flag is 1 the panel is not
					// moved.
					GameObject obj = level_list[index - 1];
					//前后数据显示地图
					this.StartCoroutine(Turn_Chapter(obj, 0f));
					break;
				}
			}  

			// Only the first On_Init jumps to the saved chapter; later inits keep the current
			// scroll position.
			isFirst = false;
		} 
	}
       
	//初始化章节控件
	private void Init_Chapter(GameObject _level, Chapter_Data _chapter_data)
	{
		//获取章节
		Chapter chapter = _level.GetComponent<Chapter>();
		if (chapter == null)
		{
			chapter = _level.AddComponent<Chapter>();
		}
		//初始化章节数据
		chapter.Init(_chapter_data);

		//添加事件
		UIEventListener _listener = UIEventListener.Get(_level);
		_listener.onClick = Chapter_Click;
	}

	//章节按钮的事件
	private void Chapter_Click(GameObject _click)
	{
		// Only state 1 opens the level screen; the item's name is passed as the single argument
		// that Scene_Level parses as its chapter number.
		if (_click.GetComponent<Chapter>().state == 1)
		{
			object[] args = new object[1]
			{
				_click.name
			};

			SceneManager.instance.Load_Scene(Scene_Type.Scene_Level,args);
		}
	}

	//列表比较，返回一个数字
	private int Compare_Id(Chapter_Data _chapter_data_1,Chapter_Data _chapter_data_2)
	{
		// Sorts ascending by chapter_id: ids 3 and 1 return 2, which puts chapter 1 first.
		return _chapter_data_1.chapter_id - _chapter_data_2.chapter_id;
	}

	//当物体中心一致时回调
	private void On_Center(GameObject _center)
	{
		Chapter button = _center.GetComponent<Chapter>();
		// Chapter.index minus one becomes the zero-based position used for spring targets.
		index = button.index - 1;
	}


	//弹簧效果指定物体
	private IEnumerator Turn_Chapter(GameObject obj,float time)
	{
		yield return new WaitForSeconds(time);

		index = obj.GetComponent<Chapter>().index - 1;

		spring_panel.target = new Vector3(-650 * index, -40, 0);

		spring_panel.enabled = true;
	}

	//上一关
	private void Prev_Chapter()
	{
		index--;
		spring_panel.target = new Vector3(index * -650, -40, 0);
		spring_panel.enabled = true;
	}

	//下一关
	private void Next_Chapter()
	{
		index++;
		spring_panel.target = new Vector3(index * -650, -40, 0);
		spring_panel.enabled = true;
	}

	//初始化物体列表
	private void Init_Level_List(int _count)
	{
		//列表小于数据，就添加物体
		if (_count > level_list.Count)
		{
			// The count is fixed before the loop because Add_Level grows level_list; with 1 item
			// and 4 records, 3 are added.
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
				// Trims from the end, so the prefab object at position 0 is the last one removed.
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
			// The first entry is the prefab object itself; clones share its parent, so the
			// centring component on that parent sees them too.
			level_list.Add(chapter_go);
		}
		else
		{
			//实例化克隆体
			GameObject level = GameObject.Instantiate(chapter_go);
			//设置父节点
			level.transform.SetParent(chapter_go.transform.parent, false);
			//添加到列表
			level_list.Add(level);
		}
	}
}
