/*
 * Reads the game's data tables from XML text assets fetched through ResManager and turns each
 * element's attributes into plain data objects. Chapters come back as a new list on each call. A
 * level becomes a Map_Data component added to this object. Towers and monsters are kept in
 * dictionaries by id for later lookups. Load_Tower_XML and Load_Monster_XML must run before
 * Get_Tower_Data or Get_Monster_Data can return anything but null, and instance is set only once
 * Awake has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

/// <summary>
/// Singleton that reads the chapter, level, tower and monster tables from XMLs under Resources.
/// </summary>
public class DataManager : MonoBehaviour
{
	public static DataManager instance;

	/// <summary>
	/// The single Map_Data on this object; each Load_Level_XML swaps it for a new one.
	/// </summary>
	private Map_Data map_data;
	private Dictionary<int, Tower_Data> tower_dictionary = new Dictionary<int, Tower_Data> ();
	private Dictionary<int, Monster_Data> monster_dictionary = new Dictionary<int, Monster_Data> ();

	void Awake ()
	{
		instance = this;
	}

	public List<Chapter_Data> Load_Chapter_XML ()
	{
		List<Chapter_Data> _list = new List<Chapter_Data> ();
		foreach (XmlNode item in Load_Nodes ("XMLs/Chapters", "Chapter")) {
			Chapter_Data _data = new Chapter_Data ();
			_data.chapter_id = (int)Number (item, "id");
			_list.Add (_data);
		}
		return _list;
	}

	/// <summary>
	/// Replaces the previous level's Map_Data with a fresh one filled from XMLs/Level_id.
	/// </summary>
	public Map_Data Load_Level_XML (int id)
	{
		// Removing the old component stops a Map_Data from piling up on the object for each level
		// loaded; the field is pointed at the new one at once.
		if (map_data != null) {
			Destroy (map_data);
		}
		map_data = gameObject.AddComponent<Map_Data> ();

		// Only the first Level element in the file is read.
		XmlNode level = Load_Nodes ("XMLs/Level_" + id, "Level") [0];
		map_data.id = (int)Number (level, "id");
		map_data.back_img = level.Attributes ["back_img"].Value;
		map_data.path_img = level.Attributes ["path_img"].Value;
		map_data.default_gold = (int)Number (level, "default_gold");
		map_data.start = (int)Number (level, "start");
		map_data.end = (int)Number (level, "end");
		map_data.nextId = (int)Number (level, "nextId");
		map_data.nextChapter = (int)Number (level, "nextChapter");
		map_data.arrow = (int)Number (level, "arrow");
		map_data.newTower = (int)Number (level, "newTower");

		// Children are taken in document order, so waves spawn and path cells run as the file
		// lists them; elements with any other name are skipped.
		foreach (XmlNode item in level.ChildNodes) {
			if (item.Name.Equals ("Wave")) {
				Spawn_Data _spawn = new Spawn_Data ();
				_spawn.monster = (int)Number (item, "monster");
				_spawn.count = (int)Number (item, "count");
				map_data.spawn_list.Add (_spawn);
			} else if (item.Name.Equals ("Obstacle")) {
				Obstacle_Data _obs = new Obstacle_Data ();
				_obs.obstacle_type = (int)Number (item, "type");
				_obs.position = (int)Number (item, "position");
				_obs.obs_name = item.Attributes ["name"].Value;
				_obs.obstacle_hp = (int)Number (item, "hp");
				_obs.obstacle_price = (int)Number (item, "price");
				map_data.obs_data.Add (_obs);
			} else if (item.Name.Equals ("Tower")) {
				map_data.towers.Add ((int)Number (item, "id"));
			} else if (item.Name.Equals ("Disable")) {
				map_data.disable_list.AddRange (Cells (item));
			} else if (item.Name.Equals ("Path")) {
				foreach (int grid in Cells (item)) {
					Path_Data _path = new Path_Data ();
					// Ids continue from the running count, so a Path listing "4,74,144" gives ids
					// 0, 1 and 2, and a second Path element would continue from 3.
					_path.id = map_data.path_data.Count;
					_path.grid = grid;
					map_data.path_data.Add (_path);
				}
			}
		}
		return map_data;
	}

	public void Load_Tower_XML ()
	{
		// A new dictionary on each call drops rows from an earlier load, and the indexer below
		// keeps the last row when an id repeats.
		tower_dictionary = new Dictionary<int, Tower_Data> ();
		foreach (XmlNode item in Load_Nodes ("XMLs/Tower", "Tower")) {
			Tower_Data _data = new Tower_Data ();
			_data.tower_id = (int)Number (item, "id");
			_data.tower_atlas = item.Attributes ["atlas"].Value;
			_data.tower_price = (int)Number (item, "price");
			_data.tower_nextid = (int)Number (item, "nextid");
			_data.recycle = (int)Number (item, "recycle");
			_data.tower_damage = (int)Number (item, "damage");
			_data.tower_attackrange = Number (item, "attackrange");
			_data.tower_attacktime = Number (item, "attacktime");
			_data.duartion = Number (item, "duartion");
			_data.slow = Number (item, "slow");
			_data.poison = Number (item, "poison");
			_data.money = (int)Number (item, "money");
			tower_dictionary [_data.tower_id] = _data;
		}
	}

	public void Load_Monster_XML ()
	{
		// Rebuilt per call like the tower table; a repeated id keeps its last row.
		monster_dictionary = new Dictionary<int, Monster_Data> ();
		foreach (XmlNode item in Load_Nodes ("XMLs/Monster", "Monster")) {
			Monster_Data _data = new Monster_Data ();
			_data.id = (int)Number (item, "id");
			_data.hp = (int)Number (item, "hp");
			_data.speed = Number (item, "speed");
			_data.price = (int)Number (item, "price");
			_data.sprite = item.Attributes ["sprite"].Value;
			monster_dictionary [_data.id] = _data;
		}
	}

	/// <summary>
	/// Returns null for an id that the tower table doesn't hold.
	/// </summary>
	public Tower_Data Get_Tower_Data (int id)
	{
		Tower_Data _data;
		tower_dictionary.TryGetValue (id, out _data);
		return _data;
	}

	public Monster_Data Get_Monster_Data (int id)
	{
		Monster_Data _data;
		monster_dictionary.TryGetValue (id, out _data);
		return _data;
	}

	/// <summary>
	/// GetElementsByTagName searches the whole document at any depth, so nested elements with the
	/// tag are returned too.
	/// </summary>
	private XmlNodeList Load_Nodes (string path, string tag)
	{
		TextAsset text = ResManager.instance.Load<TextAsset> (path);
		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.LoadXml (text.text);
		return xmlDoc.GetElementsByTagName (tag);
	}

	// An attribute that is missing reads as 0.
	private float Number (XmlNode item, string name)
	{
		XmlAttribute attribute = item.Attributes [name];
		// The invariant culture makes "1.5" read as 1.5 on any system locale. An attribute that is
		// present but not a number throws. Callers that cast to int truncate, so "2.9" becomes 2.
		return attribute == null ? 0 : float.Parse (attribute.Value, CultureInfo.InvariantCulture);
	}

	// Grid ids listed as "4,74,144" in walking order.
	private List<int> Cells (XmlNode item)
	{
		List<int> _list = new List<int> ();
		// Each part is trimmed, so "4, 74" reads as 4 and 74. An empty part, such as one left by a
		// trailing comma, makes int.Parse throw.
		foreach (string cell in item.InnerText.Split (',')) {
			_list.Add (int.Parse (cell.Trim ()));
		}
		return _list;
	}
}

public class Chapter_Data
{
	public int chapter_id;
}

/// <summary>
/// One row of the tower table; ids are attack type times 1000 plus the level.
/// </summary>
public class Tower_Data
{
	public int tower_id;
	public string tower_atlas;
	public int tower_price;
	public int tower_nextid;
	public int recycle;
	public int tower_damage;
	public float tower_attackrange;
	public float tower_attacktime;
	public float duartion;
	public float slow;
	public float poison;
	public int money;
}

/// <summary>
/// One obstacle: types 2, 3 and 4 also take the cells below, to the right, and both.
/// </summary>
public class Obstacle_Data
{
	public int obstacle_type;
	public int position;
	public string obs_name;
	public int obstacle_hp;
	public int obstacle_price;
}

/// <summary>
/// One wave: its monster and how many of them come.
/// </summary>
public class Spawn_Data
{
	public int monster;
	public int count;
}

/// <summary>
/// One monster kind; speed is in world units a second.
/// </summary>
public class Monster_Data
{
	public int id;
	public int hp;
	public float speed;
	public int price;
	public string sprite;
}
