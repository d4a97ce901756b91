using UnityEngine;

public class Bullet_FeiJi : MonoBehaviour {
	/// <summary>
	/// data
	/// </summary>
	private GameObject obj;

	private Enemy enemy;

	private Obstacle obs;

	//each damage
	private int damage;

	/// <summary>
	/// attack enemy
	/// </summary>
	/// <param name="other">Other.</param>
	private void OnTriggerEnter(Collider other)
	{
		enemy = other.GetComponent<Enemy> ();
		if (enemy != null) {
			enemy.On_Hit (damage);
		}

		obs = other.GetComponent<Obstacle> ();
		if (obs != null) {
			obs.On_Hit (damage);
		}
	}

	/// <summary>
	/// init data
	/// </summary>
	/// <param name="tower">Tower.</param>
	/// <param name="_obj">OBJ.</param>
	/// <param name="_speed">Speed.</param>
	/// <param name="id">Identifier.</param>
	public void Init(Tower tower,GameObject _obj,float _speed,int id)
	{
		obj = _obj;

		Tween_Move move = gameObject.AddComponent<Tween_Move> ();
		move.from = tower.transform.position;

		move.to = tower.transform.position;

		move.duration = 0.5f;

		move.onFinished.Add(new EventDelegate(Play_Finish));

		Tower_Data data = DataManager.instance.Get_Tower_Data (id);
		damage = data.tower_damage;

		NGUITools.SetActive (gameObject,true);
	}

	/// <summary>
	/// recycle obj
	/// </summary>
	private void Play_Finish()
	{
		Bullet_FeiJi bullet = gameObject.GetComponent<Bullet_FeiJi> ();
		if(bullet != null)
		{	
			Destroy (bullet);
		}

		Tween_Move move = gameObject.GetComponent<Tween_Move> ();
		if(move != null)
		{
			Destroy (move);
		}

		UISprite sprite = gameObject.GetComponent<UISprite> ();
		// Restores a centred pivot so the pooled sprite is not reused with a different pivot.
		sprite.pivot = UIWidget.Pivot.Center;

		NGUITools.SetActive (gameObject,false);
		BulletManager.instance.Recycle_Object (gameObject);
	}
}
