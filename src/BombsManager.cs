/*
 * Pools copies of a template NGUI sprite and plays a short, non-looping sprite animation at a
 * given position. Show_Bomb takes a copy through Get_Object, adds a fresh animation component and
 * starts Bomb_Finish, which after 0.3 seconds hides the copy, removes that component and returns
 * it to the idle list. The static instance is only assigned in Awake, so callers see null before
 * then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombsManager : MonoBehaviour
{
    public static BombsManager instance;

    public UISprite ui_sprite;
    int number = 0;

    List<GameObject> use_list = new List<GameObject>();
    List<GameObject> idle_list = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    GameObject Get_Object()
    {
        GameObject _obj;
        // Idle copies are reused from the front of the list; a new clone is made only when none
        // are idle, so the pool grows to the largest number shown at once.
        if (idle_list.Count > 0)
        {
            _obj = idle_list[0];
            idle_list.Remove(_obj);
        }
        else
        {
            _obj = Add_Object();
        }
        use_list.Add(_obj);

        return _obj;
    }

    void Recycle_Object(GameObject _obj)
    {
        use_list.Remove(_obj);
        idle_list.Add(_obj);
    }

    GameObject Add_Object()
    {
        GameObject _obj = Instantiate(ui_sprite.gameObject);
        // Passing false keeps the clone's local position, rotation and scale under the template's
        // parent instead of preserving its world transform.
        _obj.transform.SetParent(ui_sprite.transform.parent, false);
        _obj.name = number.ToString();
        number++;
        return _obj;
    }

    public void Show_Bomb(Vector3 _v)
    {
        GameObject bomb = Get_Object();
        UISprite sprite = bomb.GetComponent<UISprite>();
        sprite.alpha = 1f;

        // A new animation component is added on every show; Bomb_Finish destroys it, so a recycled
        // copy never carries two.
        UISpriteAnimation anim = bomb.AddComponent<UISpriteAnimation>();
        anim.enabled = true;
        anim.loop = false;
        anim.namePrefix = "death_";
        anim.framesPerSecond = 15;
        anim.Play();

        bomb.transform.position = _v;
        NGUITools.SetActive(bomb, true);
        StartCoroutine(Bomb_Finish(bomb));
    }

    IEnumerator Bomb_Finish(GameObject _obj)
    {
        yield return new WaitForSeconds(0.3f);
        NGUITools.SetActive(_obj, false);

        UISpriteAnimation anim = _obj.GetComponent<UISpriteAnimation>();
        if (anim != null)
        {
            Destroy(anim);
        }

        Recycle_Object(_obj);
    }
}
