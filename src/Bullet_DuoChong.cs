using UnityEngine;

public class Bullet_DuoChong : MonoBehaviour {
	/// <summary>
	/// Position data
	/// </summary>
	private GameObject obj;

	private Enemy enemy;

	private Obstacle obs;

	//damage per bullet
	private int damage;

	//tower data
	private Tower_Data data;

	/// <summary>
	/// Raises the trigger enter event.
	/// </summary>
	/// <param name="other">Other.</param>
	private void OnTriggerEnter(Collider other)
	{
		// Any collider ends the bullet, even one carrying neither an Enemy nor an Obstacle.
		enemy = other.GetComponent<Enemy> ();
		if(enemy != null)
		{
			enemy.On_Hit (damage);
		}

		obs = other.GetComponent<Obstacle> ();
		if(obs != null)
		{
			obs.On_Hit (damage);
		}

		Bullet_DuoChong bullet = gameObject.GetComponent<Bullet_DuoChong> ();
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

	/// <summary>
	/// Init Data
	/// </summary>
	/// <param name="_speed">Speed.</param>
	/// <param name="id">Identifier.</param>
	/// <param name="angle">Angle.</param>
	public void Init(float _speed,int id,float angle)
	{
		Tween_Move move = gameObject.AddComponent<Tween_Move> ();
		move.from = transform.position;

		float height = 0;
		float len;

		Vector3 s = Vector3.zero;

		// Angles are in degrees and multiplied by 0.017453292 to get radians for Tan; from (0,0)
		// at 45 degrees the height is 1, len is 1 and the end point is (-1,1).
		if(angle > 0 && angle < 90)
		{
			height = 1 - transform.position.y;
			len = Mathf.Tan(angle * 0.017453292f) * height;

			s = new Vector3 (transform.position.x - len,1,0);
		}
		else if(angle < 360 && angle > 270)
		{
			height = 1 - transform.position.y;
			len = Mathf.Tan((360 - angle) * 0.017453292f) * height;

			s = new Vector3 (transform.position.x + len,1,0);
		}
		else if(angle > 90 && angle < 180)
		{
			height = 1 + transform.position.y;
			len = Mathf.Tan((180 - angle) * 0.017453292f) * height;

			s = new Vector3 (transform.position.x - len,-1,0);
		}
		else if(angle < 270 && angle > 180)
		{
			height = 1 + transform.position.y;
			len = Mathf.Tan((angle - 180) * 0.017453292f) * height;

			s = new Vector3 (transform.position.x + len,-1,0);
		}
		else if(angle == 0)
		{
			height = 1 - transform.position.y;

			s = new Vector3 (transform.position.x,1,0);
		}
		else if(angle == 180)
		{
			height = transform.position.y + 1;

			s = new Vector3 (transform.position.x,-1,0);
		}
		else if(angle == 90)
		{
			height = transform.position.x + 1.333f;

			s = new Vector3 (-1.333f,transform.position.y,0);
		}
		else if(angle == 270)
		{
			height = 1.333f - transform.position.x;

			s = new Vector3 (1.333f,transform.position.y,0);
		}
		else
		{
			height = 1 - transform.position.y;
			len = Mathf.Tan((angle - 360) * 0.017453292f) * height;

			s = new Vector3 (transform.position.x - len,1,0);
		}

		move.to = s;
		float dis = Vector2.Distance (new Vector2 (move.from.x,move.from.y),new Vector2 (s.x,s.y));

		// From (0,0) to (-1,1) the distance is about 1.414, so a speed of 2 gives a duration near
		// 0.707.
		move.duration = dis / _speed;

		move.onFinished.Add(new EventDelegate(Play_Finish));
		move.PlayForward ();

		Tower_Data data = DataManager.instance.Get_Tower_Data (id);
		damage = data.tower_damage;

		NGUITools.SetActive (gameObject, true);
	}

	/// <summary>
	/// recycle object
	/// </summary>
	private void Play_Finish()
	{
		Bullet_DuoChong bullet = gameObject.GetComponent<Bullet_DuoChong> ();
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
