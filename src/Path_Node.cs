/*
 * Links a path waypoint to the next one; Set_Node also sets current_node, which Path_Root's gizmos
 * draw from.
 */
using UnityEngine;

public class Path_Node : MonoBehaviour
{
	public Path_Node current_node;
	public Path_Node next_node;

	public void Set_Node (Path_Node _node)
	{
		next_node = _node;
		current_node = this;
	}
}
