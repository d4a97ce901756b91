using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Bullet_MoGu : MonoBehaviour {
	/// <summary>
	/// bullet positon info
	/// </summary>
	private GameObject obj;

	//attack enemy
	private Enemy enemy;

	//attack obstacle
	private Obstacle obs;

	//damage per enemy
	private int damage;

	//tower data
	private Tower_Data data;

	/// <summary>
	/// attack enemies and obstacles in range
	/// </summary>
	/// <param name="other">Other.</param>
	private void OnTriggerEnter(Collider other)
	{
		enemy = other.GetComponent<Enemy> ();
		if(enemy != null)
		{
			enemy.On_Hit (damage);
		}

		obs = other.GetComponent<Obstacle> ();
		if (obs != null) {
			obs.On_Hit (damage);
		}

		// Calls GoldChange with data.money and true once per entering collider, so touching three
		// colliders calls it three times, whether or not they carry an Enemy or Obstacle.
		TowerManager.instance.GoldChange (data.money, true);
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

		UISpriteAnimation anim = gameObject.GetComponent<UISpriteAnimation> ();

		anim.loop = false;
		anim.framesPerSecond = 18;

		data = DataManager.instance.Get_Tower_Data (id);
		damage = data.tower_damage;

		StartCoroutine (Play_Finish ());
	}

	/// <summary>
	/// recycle object
	/// </summary>
	IEnumerator Play_Finish()
	{
		// Cleanup is time-based rather than tied to the tween ending, since no finish callback is
		// registered.
		yield return new WaitForSeconds (0.5f);

		UISpriteAnimation anim = GetComponent<UISpriteAnimation> ();
		if(anim != null)
		{	
			Destroy (anim);
		}

		Bullet_MoGu bullet = gameObject.GetComponent<Bullet_MoGu> ();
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
