/*
 * Stores one grid cell's placement state; after Init_Data the cell is a 70x70 NGUI widget with a
 * collider, so it can be clicked.
 */
using UnityEngine;

public class Grid_Node : MonoBehaviour
{
	public enum Grid_Type {
		available,	//可以摆放塔
		disable,	//禁止使用（在enemy路径上）
		tower,		//已经被摆上塔，禁止摆放
		obstacle,	//障碍物
	}

	public Grid_Type grid_type;
	public int id;
	private Vector2 grid_size = new Vector2 (70, 70);

	void Start ()
	{
		// Re-reads id from the object name, which Grid_Map sets to the id; a name that is not a
		// number makes int.Parse throw.
		id = int.Parse (gameObject.name);
	}

	public void Init_Data (bool _bool)
	{
		UIWidget widget = gameObject.AddComponent<UIWidget>();
		widget.depth = 20;
		widget.width = (int)grid_size.x;
		widget.height = (int)grid_size.y;
		// true marks a path cell as disable; false leaves the current type unchanged.
		if (_bool) grid_type = Grid_Type.disable;
		BoxCollider box = gameObject.AddComponent<BoxCollider> ();
		box.size = new Vector3 (grid_size.x, grid_size.y, 0);
	}

	void OnDrawGizmos ()
	{
		if (grid_type == Grid_Type.available) {
			Gizmos.color = Color.blue;
		}else {
			Gizmos.color = Color.red;
		}
		
		// Dividing the 70-unit cell by 320 gives the gizmo size in world units.
		Gizmos.DrawWireCube (transform.position, new Vector3 (grid_size.x/320, grid_size.y/320, 0));
	}
}
