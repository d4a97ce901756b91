using UnityEngine;

/// <summary>
/// One monster on the path: walks toward initial_node at move_speed world units a second, costs a
/// life at the end of the path, and pays its price in gold when killed.
/// </summary>
public class Enemy : MonoBehaviour
{
	public Path_Node initial_node;
	public float move_speed;
	public int price;
	private float hp = 100;
	private float max_hp = 100;
	private float speed;
	private UISlider slider;
	private bool isInit;
	private bool isDeath;

	public void InitData (Monster_Data _data, Path_Node _node)
	{
		hp = _data.hp;
		max_hp = _data.hp;
		speed = _data.speed;
		move_speed = speed;
		price = _data.price;
		initial_node = _node;
		transform.position = _node.transform.position;
		GetComponent<UISprite> ().spriteName = _data.sprite;
		slider = transform.FindChild ("Slider_HP").GetComponent<UISlider> ();
		slider.value = 0;
		// A click picks the towers' target by the same rules as an obstacle's.
		UIEventListener listener = UIEventListener.Get (gameObject);
		listener.onClick = Obstacle.On_Obstacle_Click;
		isInit = true;

		NGUITools.SetActive (gameObject, true);

		NGUITools.SetActive (slider.gameObject, false);
		NGUITools.SetActive (transform.FindChild ("Selected").gameObject, false);
		GameManager.instance.enemy_list.Add (this);
	}

	void Update ()
	{
		if (!isInit || isDeath)
			return;
		if (GameControl.instance.gamePause)
			return;

		if (slowTime > 0) {
			slowTime -= Time.deltaTime;
			if (slowTime <= 0) {
				move_speed = speed;
			}
		}
		if (isPoison) {
			poisonTime -= Time.deltaTime;
			if (poisonTime <= 0) {
				isPoison = false;
			} else {
				// Per frame, as Obstacle takes its poison.
				On_Hit (poisonDamage);
				if (isDeath)
					return;
			}
		}

		Vector3 _target = initial_node.transform.position;
		transform.position = Vector3.MoveTowards (transform.position, _target, move_speed * Time.deltaTime);
		if (transform.position == _target) {
			if (initial_node.next_node != null) {
				initial_node = initial_node.next_node;
			} else {
				// The end of the path costs a life.
				GameControl.instance.Hit ();
				Remove ();
			}
		}
	}

	public void On_Hit (float _hp)
	{
		if (hp > 0)
			hp -= _hp;

		if (slider != null) {
			NGUITools.SetActive (slider.gameObject, true);
			slider.value = 1 - (hp / max_hp);
		}
		if (hp <= 0 && !isDeath) {
			Death ();
		}
	}

	void Death ()
	{
		TowerManager.instance.GoldChange (price, true);
		TipsManager.instance.Money_Tips (transform.localPosition, price);
		BombsManager.instance.Show_Bomb (transform.position);
		Remove ();
	}

	void Remove ()
	{
		isDeath = true;
		GameManager.instance.enemy_list.Remove (this);
		Destroy (gameObject);
	}

	float slowTime;

	/// <summary>
	/// Scales the speed by factor for time seconds; a new slow replaces the one running.
	/// </summary>
	public void SlowDown (float time, float factor)
	{
		slowTime = time;
		move_speed = speed * factor;
	}

	public bool isPoison;
	float poisonTime;
	float poisonDamage;

	public void Poison (float time, float damage)
	{
		isPoison = true;
		poisonDamage = damage;
		poisonTime = time;
	}
}
