/*
 * Moves a pooled bullet with a tween from its position toward an enemy's predicted position or an
 * obstacle's position, then applies the hit when the tween ends. Init must run first: it adds the
 * Tween_Move, picks the target point and reads the tower's damage data by id. Play_Finish,
 * registered as the tween's finish callback, applies damage to the target (and a slow to an
 * enemy), destroys this component and the tween, and hands the object back to BulletManager's
 * pool.
 */
using UnityEngine;

public class Bullet_BianBian : MonoBehaviour
{
    GameObject obj;
    Enemy enemy;
    Obstacle obs;

    int damage;
    Tower_Data data;


    public void Init(GameObject _obj, int id)
    {
        NGUITools.SetActive(gameObject, true);
        obj = _obj;

        Tween_Move move = gameObject.AddComponent<Tween_Move>();
        move.from = transform.position;

        float distance = Vector2.Distance(new Vector2(move.from.x, move.from.y), new Vector2(obj.transform.position.x, obj.transform.position.y));
        // Flight time is half the planar distance, so a target 4 units away gives a 2 second
        // tween.
        move.duration = distance * 0.5f;

        Vector3 global_position = new Vector3(0, 0, 0);
        enemy = _obj.GetComponent<Enemy>();
        obs = _obj.GetComponent<Obstacle>();

        // Leads the enemy along the single axis toward its current node by move_speed times
        // duration, checking x before y; speed 0.5 and duration 2 give a 1 unit offset.
        if (enemy != null)
        {
            if (enemy.initial_node.current_node.transform.position.x > enemy.gameObject.transform.position.x)
            {
                global_position = enemy.transform.position + new Vector3(enemy.move_speed * move.duration,0,0);
            }
            else if (enemy.initial_node.current_node.transform.position.x < enemy.gameObject.transform.position.x)
            {
                global_position = enemy.transform.position - new Vector3(enemy.move_speed * move.duration, 0, 0);
            }
            else if (enemy.initial_node.current_node.transform.position.y > enemy.gameObject.transform.position.y)
            {
                global_position = enemy.transform.position + new Vector3(0, enemy.move_speed * move.duration, 0);
            }
            else if (enemy.initial_node.current_node.transform.position.y < enemy.gameObject.transform.position.y)
            {
                global_position = enemy.transform.position - new Vector3(0, enemy.move_speed * move.duration, 0);
            }

            // Aims higher by half the sprite's height divided by 320; a sprite 64 high adds 0.1.
            float y = (enemy.GetComponent<UISprite>().localSize.y * 0.5f) / 320;
            global_position += new Vector3(0, y,0);
        }

        // Checked after the enemy case, so an obstacle's own position replaces any enemy lead.
        if (obs != null)
        {
            global_position = obj.transform.position;
        }

        move.to = global_position;
        move.onFinished.Add(new EventDelegate(Play_Finish));
        move.PlayForward();

        data = DataManager.instance.Get_Tower_Data(id);
        damage = data.tower_damage;
    }

    void Play_Finish()
    {
        if (enemy != null)
        {
            enemy.On_Hit(damage);
            // The second argument is 1 minus the slow value, so a slow of 0.3 passes 0.7.
            enemy.SlowDown(data.duartion, 1f - data.slow);
        }

        if (obs != null)
        {
            obs.On_Hit(damage);
        }

        // Removing this component and the tween lets the pooled object receive fresh ones on its
        // next Init.
        Bullet_BianBian d = gameObject.GetComponent<Bullet_BianBian>();
        if (d != null)
        {
            Destroy(d);
        }

        Tween_Move t = gameObject.GetComponent<Tween_Move>();
        if (t != null)
        {
            Destroy(t);
        }

        NGUITools.SetActive(gameObject, false);

        BulletManager.instance.Recycle_Object(gameObject);
    }
}
