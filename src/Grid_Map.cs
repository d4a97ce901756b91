/*
 * Builds the tower grid as child objects of this transform and returns the cells keyed by id.
 */
using UnityEngine;
using System.Collections.Generic;

public class Grid_Map : MonoBehaviour
{
	public int row = 8;
	public int column = 12;
	public int size=70;
	private bool hasSpawn;
	Dictionary<int, Grid_Node> grid_dictionary = new Dictionary<int, Grid_Node>();
	

	public Dictionary<int, Grid_Node> Spawn_Grid ()
	{
		grid_dictionary = new Dictionary<int, Grid_Node>();
		for (int x = 0; x < column; x++) {
			for (int y = 0; y < row; y++) {
				// The id is size*x + y, so with size 70 column 2, row 3 is 143. A step of 1 moves
				// one row, a step of size moves one column; Obstacle_Root uses these steps.
				int _id = size * x + y;
				GameObject go = new GameObject (_id.ToString());
				go.transform.parent = transform;
				go.transform.localEulerAngles = Vector3.zero;
				go.transform.localScale = Vector3.one;
				// Cell centres start half a cell in from (-420, -320); with 12 columns and 8 rows
				// of 70 the grid covers x -420 to 420 and y -320 to 240.
				Vector3 vec = new Vector3 (-420+x*size+size/2f, -320+y*size+size/2f, 0);
				go.transform.localPosition = vec;
				Grid_Node node =  go.AddComponent<Grid_Node> ();
				node.id = _id;
				if (!grid_dictionary.ContainsKey(node.id)) {
					grid_dictionary.Add (node.id, node);
				}
			}
		}
		return grid_dictionary;
	}
}
