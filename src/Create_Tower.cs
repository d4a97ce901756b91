using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The build menu on Tower_List: shows its entries in a row beside the chosen cell.
/// </summary>
public class Create_Tower : MonoBehaviour
{
	private List<GameObject> towers = new List<GameObject> ();
	private int size = 70;

	public void Init (List<GameObject> _towers)
	{
		towers = _towers;
	}

	/// <summary>
	/// Takes the cell's local position. The row sits above the cell, or below it on the top rows
	/// (above 135, as in TowerManager.ShowSelectTowers); it is centred on the cell and moved inward
	/// where it would pass the outer columns at ±385, so it stays on screen.
	/// </summary>
	public void Show (Vector3 _position)
	{
		float y = _position.y > 135 ? -size : size;
		float width = (towers.Count - 1) * size;
		float x = Mathf.Clamp (_position.x - width / 2, -385, 385 - width) - _position.x;

		for (int i = 0; i < towers.Count; i++) {
			towers [i].transform.localPosition = new Vector3 (x + i * size, y, 0);
		}
		NGUITools.SetActive (transform.parent.gameObject, true);
	}

	public void Close ()
	{
		NGUITools.SetActive (transform.parent.gameObject, false);
	}
}
