/*
 * Shows floating gold tips using pooled copies of a template sprite. Money_Tips takes an object,
 * sets its sprite and "+n" label, and adds a new Tween_Tips that rises from 40 to 80 units above
 * the given point over half a second. When the tween finishes, Play_Finish hides the object,
 * removes that tween and returns the object to the idle pool.
 */
using UnityEngine;
using System.Collections.Generic;

// 提示管理类，实现飘动文字效果
public class TipsManager : MonoBehaviour
{
	// 自身引用
	public static TipsManager instance;

	// 基本模板
	public UISprite ui_sprite;

	// 基本文本
	public UILabel label;

	// 序列号
	int number;
	
	// 正在使用
	List<GameObject> use_list = new List<GameObject> ();

	// 闲置状态
	List<GameObject> idle_list = new List<GameObject> ();

	void Awake ()
	{
		instance = this;
	}

	// 获取一个对象
	GameObject Get_Object ()
	{
		// Takes the first idle object or makes a new one; either way it is tracked as in use.
		GameObject _obj;

		if (idle_list.Count > 0) {
			_obj = idle_list [0];
			idle_list.Remove (_obj);
		} else {
			_obj = Add_Object ();
		}
		
		use_list.Add (_obj);
		
		return _obj;
	}

	// 回收一个对象
	void Recycle_Object (GameObject _obj)
	{
		use_list.Remove (_obj);
		idle_list.Add (_obj);
	}

	//增加一个对象
	GameObject Add_Object ()
	{
		GameObject _object = GameObject.Instantiate (ui_sprite.gameObject) as GameObject;
		// Passing false keeps the clone's local transform under the template's parent; clones are
		// named by a running counter.
		_object.transform.SetParent (ui_sprite.transform.parent, false);
		_object.name = number.ToString ();
		number++;
		return _object;
	}

	// 播放金币提示
	public void Money_Tips (Vector3 _v, int _n)
	{
		GameObject _g = Get_Object ();

		UISprite ui = _g.GetComponent<UISprite> ();
		ui.spriteName = "ui-zjjbk";
		ui.MakePixelPerfect ();
		_g.GetComponentsInChildren<UILabel> (true) [0].text = "+" + _n;

		Tween_Tips _tween = _g.AddComponent<Tween_Tips> ();
		_tween.from = new Vector3 (_v.x, _v.y + 40, 0);
		_tween.to = new Vector3 (_v.x, _v.y + 80, 0);
		_tween.duration = 0.5f;

		// Play_Finish is bound by name, with the tip object as its one argument.
		EventDelegate _delegate = new EventDelegate (this, "Play_Finish");
		_delegate.parameters [0] = new EventDelegate.Parameter (_g);
		EventDelegate.Add (_tween.onFinished, _delegate);

		_tween.tweenFactor = 0;
		_tween.PlayForward ();
		NGUITools.SetActive (_g, true);
	}

	// 动画停止回调
	void Play_Finish (GameObject _obj)
	{
		NGUITools.SetActive (_obj, false);

		// 回收Tween组件
		Tween_Tips _tween = _obj.GetComponent<Tween_Tips> ();

		if (_tween != null) {
			// The tween is removed so the next reuse of this object adds a fresh one.
			Destroy (_tween);
		}
		
		// 回收对象
		Recycle_Object (_obj);
	}
}
