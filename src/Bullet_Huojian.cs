using UnityEngine;

public class Bullet_Huojian : MonoBehaviour {
	/// <summary>
	/// bullet's positon info
	/// </summary>
	private GameObject obj;

	//attack enemy
	private Enemy enemy;

	//attack obstacle
	private Obstacle obs;

	//damge per box
	private int damage;

	/// <summary>
	/// attack enemy or obstacle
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
	/// init bullet
	/// </summary>
	/// <param name="_obj">OBJ.</param>
	/// <param name="_speed">Speed.</param>
	/// <param name="id">Identifier.</param>
	public void Init (GameObject _obj,float _speed,int id)
	{
		obj = _obj;

		Tween_Move move = gameObject.AddComponent<Tween_Move> ();

		move.from = transform.position;

		Vector3 s = obj.transform.position;
		if ( obj.transform.tag == "Enemy") {
			s += new Vector3(0,_obj.GetComponent<UISprite>().localSize.y * 0.5f / 320 ,0);
		}

		if (move.from.x != s.x) {
			// Slope of the aiming line; from (0,0) toward (0.5,0.5) k is 1, so the end point
			// becomes (1.333,1.333), about 1.885 away.
			float k = (move.from.y - s.y) / (move.from.x - s.x);
			if (move.from.x > s.x) {
				float y = k * (-1.333f - move.from.x) + move.from.y;
				s = new Vector3 (-1.333f, y, 0);
			} else {
				float y = k * (1.333f - move.from.x) + move.from.y;
				s = new Vector3 (1.333f, y, 0);
			}
		} else if (move.from.y > s.y) {
			s = new Vector3 (move.from.x, -1, 0);
		} else {
			s = new Vector3 (move.from.x, 1, 0);
		}

		float dis = Vector2.Distance (new Vector2 (move.from.x, move.from.y), new Vector2 (s.x, s.y));
		move.to = s;

		move.duration = dis / _speed;

		move.onFinished.Add (new EventDelegate (Play_Finish));
		move.PlayForward ();

		Tower_Data data = DataManager.instance.Get_Tower_Data (id);
		damage = data.tower_damage;

		NGUITools.SetActive (gameObject, true);
	}

	/// <summary>
	/// Play the finish.recycle bullet
	/// </summary>
	private void Play_Finish()
	{
		UISpriteAnimation anim = GetComponent<UISpriteAnimation> ();
		if(anim != null)
		{	
			Destroy (anim);
		}

		Bullet_Huojian bullet = gameObject.GetComponent<Bullet_Huojian> ();
		if(bullet != null)
		{	
			Destroy (bullet);
		}

		Tween_Move move = gameObject.GetComponent<Tween_Move> ();
		if(move != null)
		{
			Destroy (move);
		}

		NGUITools.SetActive (gameObject,false);
		BulletManager.instance.Recycle_Object (gameObject);
	}
}
