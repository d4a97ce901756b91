/*
 * A destructible obstacle on the grid. InitData sets its hp, bounty and cells, and On_Hit lowers
 * hp and shows a damage slider. Death pays the bounty and calls On_Dead, which Obstacle_Root
 * assigns. Clicking it toggles it as Scene_Map's selected target.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
	private float hp = 100;
	public float max_hp = 100;
	public int type;
	public int grid;
	public int price;
	private UISlider slider;
	public GameObject selectObj;
	private bool isInit;
	private bool isDeath;
	/// <summary>
	/// Holds whichever obstacle ran Awake last.
	/// </summary>
	public static Obstacle instance;

	public float current_hp {
		get{ return hp; }
		// Setting current_hp also resets max_hp, so the slider fraction is measured from the new
		// value.
		set{ hp = value; max_hp = value;}
	}

	void Awake ()
	{
		instance = this;	
	}

	void Update ()
	{
		if (!isInit)
			return;
		
		if (!GameControl.instance.gamePause) {
			if (isPoison) {
				// Poison damage is applied every frame and not scaled by deltaTime, so the total
				// depends on frame rate: 2 seconds at 60 fps with damage 1 is about 120.
				poisonTime -= Time.deltaTime;
				if (poisonTime <= 0) {
					RecoverPoison ();
				}else {
					On_Hit(poisonDamage);
				}
			}
		}
	}


	public void InitData (int _hp, int _price, int _type, int _grid) {
		current_hp = _hp;
		price = _price;
		type = _type;
		grid = _grid;
		slider =  transform.FindChild ("Slider_HP").GetComponent<UISlider> ();
		selectObj = transform.FindChild ("Selected").gameObject;
		// The slider shows damage taken, so 0 means full health.
		slider.value = 0;
		UIEventListener listener = UIEventListener.Get (gameObject);
		listener.onClick = On_Obstacle_Click;
		isInit = true;
		
		NGUITools.SetActive (gameObject, true);
		
		NGUITools.SetActive (slider.gameObject, false);
		NGUITools.SetActive (selectObj, false);
	}


	/// <summary>
	/// No selection: select the clicked object. Same object clicked again: deselect it. Another
	/// object selected: hide that one's marker and select the new one.
	/// </summary>
	public static void On_Obstacle_Click (GameObject click) {
		GameObject select = click.transform.FindChild ("Selected").gameObject;
		
		if (Scene_Map.instance.point_enemy == null) {
			Scene_Map.instance.point_enemy = click;
			NGUITools.SetActive (select, true);
		}else if (Scene_Map.instance.point_enemy == click) {
			NGUITools.SetActive (select, false);
			Scene_Map.instance.point_enemy = null;
		}else {
			NGUITools.SetActive (Scene_Map.instance.point_enemy.transform.FindChild ("Selected").gameObject, false);
			Scene_Map.instance.point_enemy = click;
			NGUITools.SetActive (select, true);
		}
	}

	public delegate void Dead_Call_Back (Obstacle _obs);
	public Dead_Call_Back On_Dead;

	public void On_Hit (float _hp)
	{
		// hp only drops while positive; with max 100 and hp 25 the slider reads 1 - 0.25 = 0.75.
		if (hp > 0)
			hp -= _hp;
		
		if (slider != null) {
			NGUITools.SetActive (slider.gameObject, true);
			slider.value = 1-(hp/max_hp);
		}
		// isDeath keeps later hits from running Death again once hp is at or below 0.
		if (hp <= 0 && !isDeath) {
			Death(true);
		}
	}

	void Death (bool isAdd) {
		if (isAdd) {
			
			TowerManager.instance.GoldChange (price, true);
		
			TipsManager.instance.Money_Tips(transform.localPosition, price);
		}
		if (!isDeath) {
			isDeath = true;
			NGUITools.SetActive (slider.gameObject, false);
			BombsManager.instance.Show_Bomb (transform.position);
			On_Dead(this);
		}
	}

	public bool isPoison;
	float poisonTime;
	
	float poisonDamage;
	public void Poison (float time, float damage) {
		// A repeated call replaces time and damage instead of adding to them.
		if (!isPoison) {
			isPoison = true;
		}
		poisonDamage = damage;
		poisonTime = time;
	}
	
	void RecoverPoison () {
		isPoison = false;
		poisonDamage = 0;
	}
}
