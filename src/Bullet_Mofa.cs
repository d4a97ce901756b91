using UnityEngine;

/// <summary>
/// A beam that stays on the tower, turns to face its target and stretches to reach it, dealing
/// damage five times a second while the target stays in range.
/// </summary>
public class Bullet_Mofa : MonoBehaviour {
	/// <summary>
	/// positoin info
	/// </summary>
	private GameObject obj;

	private Enemy enemy;

	private Obstacle obs;

	//speed 
	private float speed;

	private UISprite sprite;

	//false does not attack or end attack
	private bool is_attack;

	//attack duration
	private float time;

	//damage per sec
	private int damage;

	//range
	private float range;

	/// <summary>
	/// aim and attack enemy or obstacle
	/// </summary>
	void Update()
	{
		if(GameControl.instance.gamePause)
		{
			return;
		}

		Aim_Enemy ();

		Attack ();
	}

	/// <summary>
	/// init data and attributes
	/// </summary>
	/// <param name="_obj">OBJ.</param>
	/// <param name="_speed">Speed.</param>
	/// <param name="id">Identifier.</param>
	/// <param name="_range">Range.</param>
	public void Init(GameObject _obj,float _speed,int id,float _range)
	{
		NGUITools.SetActive (gameObject,true);

		obj = _obj;
		speed = _speed;
		range = _range;
		sprite = gameObject.GetComponent<UISprite> ();

		Tower_Data data = DataManager.instance.Get_Tower_Data (id);
		damage = data.tower_damage;
	}

	/// <summary>
	/// Aim the m_Enemy which in range.
	/// </summary>
	private void Aim_Enemy()
	{
		// When the target is gone the beam hides itself and shrinks to 2 pixels.
		if(obj == null)
		{
			is_attack = false;

			sprite.height = 2;
			NGUITools.SetActive (gameObject,false);
			return;
		}

		enemy = obj.GetComponent<Enemy> ();
		obs = obj.GetComponent<Obstacle> ();

		Vector3 p1 = transform.position;
		Vector3 p2 = obj.transform.position;
		if(obj.transform.tag == "Enemy")
		{
			// Aims at the middle of a monster sprite.
			p2 += new Vector3(0,obj.GetComponent<UISprite>().localSize.y * 0.5f / 320,0);
		}

		Vector3 dir = (p2 - p1).normalized;

		float rot = GetAngle (Vector3.up,dir);

		transform.eulerAngles = new Vector3 (0,0,rot);

		Vector3 p3 = transform.position;
		Vector3 p4 = obj.transform.position;

		float dis = Vector2.Distance (new Vector2 (p3.x,p3.y),new Vector2 (p4.x,p4.y));
		// The length is measured to the target's base, not to the raised aim point; 320 pixels
		// make one world unit, so 0.5 units gives 160.
		sprite.height = (int)(dis * 320);

		is_attack = true;

		// Out of range, the beam hides and stops hurting until the next Init.
		if(dis > range)
		{
			is_attack = false;

			sprite.height = 2;
			NGUITools.SetActive (gameObject,false);
		}
	}

	/// <summary>
	/// Gets the angle.
	/// </summary>
	/// <returns>The angle.</returns>
	/// <param name="_c">C.</param>
	/// <param name="_t">The tangent value.</param>
	float GetAngle(Vector3 _c, Vector3 _t)
	{
		float dot = Vector3.Dot (_c,_t);

		float m1 = Mathf.Sqrt (_c.x * _c.x + _c.y * _c.y);
		float m2 = Mathf.Sqrt (_t.x * _t.x + _t.y * _t.y);

		// Turns the angle to degrees and makes it negative when the target is to the right, so the
		// Z turn follows the direction.
		float k = Mathf.Acos (dot / (m1 * m2)) * 57.29578f;
		if (_t.x > _c.x) {
			k *= -1;
		}

		return k;
	}

	/// <summary>
	/// attack enemy or obstacle
	/// </summary>
	void Attack()
	{
		if(is_attack == false)
		{
			return;
		}

		time += Time.deltaTime;
		// Every 0.2 seconds of game time the target takes one hit, so five hits a second.
		if (time >= 0.2f) 
		{
			time = 0;

			if(enemy != null)
			{
				enemy.On_Hit (damage);
			}

			if(obs != null)
			{
				obs.On_Hit (damage);
			}
		}
	}
}
