/*
 * Gives access to the enemy root, the grid map, the tower and the enemy list through a static
 * instance.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour
{
	public static GameManager instance;
	public Enemy_Root enemy_root;
	public Grid_Map grid_map;
	public GameObject tower;

	public ArrayList enemy_list = new ArrayList ();

	void Awake ()
	{
		instance = this;
	}

	/// <summary>
	/// Returns a new ArrayList of the same Enemy references, so callers may add or remove items
	/// without changing enemy_list.
	/// </summary>
	public ArrayList Get_Enemy_List ()
	{
		ArrayList _list = new ArrayList ();
		foreach (Enemy item in enemy_list) {
			_list.Add (item);
		}
		return _list;
	}
	
}
