using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Bullet_TaiYang : MonoBehaviour {
	//monster and obstacle
	private GameObject obj;
	private Enemy enemy;
	private Obstacle obs;

	//each damage
	private int damage;

	private Tower_Data data;

	/// <summary>
	/// Raises the trigger enter event. attack
	/// </summary>
	/// <param name="other">Other.</param>
	private void OnTriggerEnter(Collider other)
	{
		// Each entering collider is hit once; if one object has both Enemy and Obstacle, both take
		// damage.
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
	}

	/// <summary>
	/// init data
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void Init(int id)
	{
		NGUITools.SetActive (gameObject,true);

		Tween_Move move = gameObject.AddComponent<Tween_Move> ();
		move.from = transform.position;
		move.to = transform.position;
		move.duration = 0.1f;
		move.PlayForward ();

		data = DataManager.instance.Get_Tower_Data (id);
		damage = data.tower_damage;

		StartCoroutine (Play_Finish ());
	}

	/// <summary>
	/// recycle object
	/// </summary>
	/// <returns>The finish.</returns>
	IEnumerator Play_Finish()
	{
		yield return new WaitForSeconds (0.5f);

		UISpriteAnimation anim = GetComponent<UISpriteAnimation> ();
		if(anim != null)
		{	
			Destroy (anim);
		}

		Bullet_TaiYang bullet = gameObject.GetComponent<Bullet_TaiYang> ();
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
