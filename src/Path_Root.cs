/*
 * Editor helper. The Show_Path context menu collects objects tagged Path_Node; OnDrawGizmos then
 * draws a red line from each node to its next node and a small cube at each node.
 */
using UnityEngine;

public class Path_Root : MonoBehaviour
{
	GameObject[] nodes;

	[ContextMenu("Show_Path")]
	public void Show_Path ()
	{
		nodes = GameObject.FindGameObjectsWithTag ("Path_Node");
	}

	void OnDrawGizmos ()
	{
		// Draws nothing until Show_Path has run, and the collected array only changes when it runs
		// again.
		if (nodes == null)
			return;
		Gizmos.color = Color.red;
		foreach (GameObject item in nodes) {
			Path_Node node = item.GetComponent<Path_Node> ();
			if (node != null) {
				if (node.next_node != null) {
					Gizmos.DrawLine (node.current_node.transform.position, node.next_node.transform.position);
				}
				Gizmos.DrawCube (node.transform.position, new Vector3 (0.01f, 0.01f, 0.01f));
			}
		}
	}
}
