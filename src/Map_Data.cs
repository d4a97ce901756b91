/*
 * Holds one level's settings. GameControl reads id, nextId and nextChapter for progress; the lists
 * hold waves, blocked cells, the path, obstacles and available towers.
 */
using UnityEngine;
using System.Collections.Generic;

public class Map_Data : MonoBehaviour
{
	public int id;
	public string back_img;
	public string path_img;
	public int default_gold;//开始金币初始化
	public int start;
	public int end;
	public int nextId;
	public int nextChapter;
	public int arrow;
	public int newTower;

	//每个地图的分波信息列表
	public List<Spawn_Data> spawn_list = new List<Spawn_Data>();
	//每个地图格子中不让摆放塔的列表
	public List<int> disable_list = new List<int> ();
	//每个地图管敌人走的路线列表
	public List<Path_Data> path_data = new List<Path_Data> ();
	//每个地图的障碍物信息列表
	public List<Obstacle_Data> obs_data = new List<Obstacle_Data> ();
	//每个地图的可用于摆放的塔列表
	public List<int> towers = new List<int> ();
}

/// <summary>
/// Pairs an id with a grid cell id.
/// </summary>
public class Path_Data
{
	public int id;
	public int grid;
}
