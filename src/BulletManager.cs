/*
 * Keeps a pool of clones of a template NGUI sprite and leaves their use to callers, who take one
 * with Get_Object and hand it back with Recycle_Object.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletManager : MonoBehaviour
{
    public static BulletManager instance;

    public UISprite ui_sprite;
    int number = 0;

    List<GameObject> use_list = new List<GameObject>();
    List<GameObject> idle_list = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    public GameObject Get_Object()
    {
        GameObject _obj;
        if (idle_list.Count > 0)
        {
            _obj = idle_list[0];
            idle_list.Remove(_obj);
        }
        else
        {
            // A clone is made only when no idle object is left, and each new clone is named after
            // the running count: "0", then "1", and so on.
            _obj = Add_Object();
        }
        use_list.Add(_obj);

        return _obj;
    }

    public void Recycle_Object(GameObject _obj)
    {
        use_list.Remove(_obj);
        idle_list.Add(_obj);
    }

    GameObject Add_Object()
    {
        GameObject _obj = Instantiate(ui_sprite.gameObject);
        _obj.transform.SetParent(ui_sprite.transform.parent, false);
        _obj.name = number.ToString();
        number++;
        return _obj;
    }

}
