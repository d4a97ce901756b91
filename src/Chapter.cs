using UnityEngine;

/// <summary>
/// A chapter card: index is the 1-based chapter id, and state 1 means the chapter is open.
/// </summary>
public class Chapter : MonoBehaviour
{
	public int index;
	public int state;

	public void Init (Chapter_Data _chapter_data)
	{
		index = _chapter_data.chapter_id;
		// Scene_Chapter hands the card's name on as the chapter id.
		gameObject.name = index.ToString ();

		// Chapter 1 is always open; another opens once SaveGame has stored its key as 1.
		if (index == 1 || PlayerPrefs.GetInt ("StickDefenceChapter" + index) == 1) {
			state = 1;
		} else {
			state = 0;
		}
		NGUITools.SetActive (transform.FindChild ("Locked").gameObject, state == 0);
	}
}
