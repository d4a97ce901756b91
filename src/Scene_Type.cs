/// <summary>
/// The screens SceneManager switches between; each scene object is named after one. Scene_Main
/// comes first, as Scene_Main never sets its type and so keeps the default.
/// </summary>
public enum Scene_Type
{
	Scene_Main,
	Scene_Chapter,
	Scene_Level,
	Scene_Map,
	Scene_Help,
}
