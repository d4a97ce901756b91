using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sends a level's waves along the path: each wave's monsters leave the first node one after
/// another, and the next wave comes once the last monster is cleared.
/// </summary>
public class Enemy_Root : MonoBehaviour
{
	public static Enemy_Root instance;

	public UILabel label_total;
	public UILabel label_current;

	// The template that each monster is cloned from.
	public Enemy enemy;
	// Seconds between two monsters of a wave.
	public float interval = 1f;

	List<Spawn_Data> spawn_list;
	Path_Node first_node;
	int number;

	void Awake ()
	{
		instance = this;
	}

	public void Start_Spawn (List<Spawn_Data> _spawn_list, Path_Node _node)
	{
		spawn_list = _spawn_list;
		first_node = _node;
		number = 0;
		// Monsters of a level that was left are gone with it.
		GameManager.instance.enemy_list.Clear ();
		label_total.text = spawn_list.Count.ToString ();
		label_current.text = "0";
	}

	public void StartCor ()
	{
		StartCoroutine (Spawn_Waves ());
	}

	IEnumerator Spawn_Waves ()
	{
		for (int i = 0; i < spawn_list.Count; i++) {
			label_current.text = (i + 1).ToString ();
			Monster_Data _data = DataManager.instance.Get_Monster_Data (spawn_list [i].monster);
			for (int j = 0; j < spawn_list [i].count; j++) {
				while (GameControl.instance.gamePause) {
					yield return null;
				}
				if (GameControl.instance.gameOver) {
					yield break;
				}
				Spawn_Enemy (_data);
				yield return new WaitForSeconds (interval);
			}
			while (GameManager.instance.enemy_list.Count > 0 || GameControl.instance.gamePause) {
				if (GameControl.instance.gameOver) {
					yield break;
				}
				yield return null;
			}
		}
		// Every wave is cleared: a win while lives remain.
		GameControl.instance.GameOver ();
	}

	void Spawn_Enemy (Monster_Data _data)
	{
		GameObject _obj = Instantiate (enemy.gameObject);
		_obj.transform.SetParent (enemy.transform.parent, false);
		_obj.name = number.ToString ();
		number++;
		_obj.GetComponent<Enemy> ().InitData (_data, first_node);
	}

	public ArrayList Get_Enemy_List ()
	{
		return GameManager.instance.Get_Enemy_List ();
	}
}
