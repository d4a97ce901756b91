using UnityEngine;

public class Bullet_Pingzi : MonoBehaviour {
	/// <summary>
	/// data
	/// </summary>
	private GameObject obj;

	private Enemy enemy;

	private Obstacle obs;

	//each damage
	private int damage;

	//tower data
	private Tower_Data data;

	/// <summary>
	/// Init the specified _obj and id.
	/// </summary>
	/// <param name="_obj">OBJ.</param>
	/// <param name="id">Identifier.</param>
	public void Init(GameObject _obj,int id)
	{
		NGUITools.SetActive (gameObject,true);

		obj = _obj;

		Tween_Move move = gameObject.AddComponent<Tween_Move> ();
		move.from = transform.position;

		float dis = Vector2.Distance (new Vector2 (move.from.x,move.from.y),new Vector2 (obj.transform.position.x,obj.transform.position.y));

		// Duration is half the distance, so a target 3 units away gives 1.5.
		move.duration = dis * 0.5f;

		Vector3 pos = new Vector3 (0,0,0);

		enemy = _obj.GetComponent<Enemy> ();
		obs = _obj.GetComponent<Obstacle> ();

		if(enemy != null)
		{
			// Leads along the axis toward the enemy's current node by move_speed times duration;
			// at speed 0.2 and duration 1.5, an enemy heading down is aimed 0.3 units below
			// itself.
			if(enemy.initial_node.current_node.transform.position.x > enemy.gameObject.transform.position.x)
			{
				pos = enemy.transform.position + new Vector3 (enemy.move_speed * move.duration,0,0);
			}
			else if(enemy.initial_node.current_node.transform.position.x < enemy.gameObject.transform.position.x)
			{
				pos = enemy.transform.position - new Vector3 (enemy.move_speed * move.duration,0,0);
			}
			else if(enemy.initial_node.current_node.transform.position.y > enemy.gameObject.transform.position.y)
			{
				pos = enemy.transform.position + new Vector3 (0,enemy.move_speed * move.duration,0);
			}
			else if(enemy.initial_node.current_node.transform.position.y < enemy.gameObject.transform.position.y)
			{
				pos = enemy.transform.position - new Vector3 (0,enemy.move_speed * move.duration,0);
			}
			else
			{
				//nothing
			}

			// Raises the aim point by half the sprite height divided by 320, so a height of 64
			// lifts it by 0.1.
			float height = enemy.GetComponent<UISprite> ().localSize.y * 0.5f / 320;

			pos += new Vector3 (0,height,0);
		}

		if(obs != null)
		{
			pos = obj.transform.position;
		}

		move.to = pos;

		move.onFinished.Add(new EventDelegate(Play_Finish));
		move.PlayForward ();

		data = DataManager.instance.Get_Tower_Data (id);
		damage = data.tower_damage;
	}

	/// <summary>
	/// Recyle this object
	/// </summary>
	private void Play_Finish()
	{
		if(enemy != null)
		{
			enemy.On_Hit (damage);
		}

		if(obs != null)
		{
			obs.On_Hit (damage);
		}

		Bullet_Pingzi bullet = gameObject.GetComponent<Bullet_Pingzi> ();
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
