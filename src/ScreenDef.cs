/*
 * Fixed design screen size and small grid cell length.
 */
using UnityEngine;

public class ScreenDef : MonoBehaviour
{
	/** 支持设计尺寸 */
	public const int width = 854;
	/** 支持设计尺寸 */
	public const int height = 640;

	/** 小格子长度 */
	public const int converse_value = 320;
}
