/*
 * Runs one placed tower. After Init loads its stats and bullet atlas from tower data, each frame
 * that is not paused or over picks a target, turns the turret toward it on towers with tower_type
 * 1, and fires when the cooldown runs out. Targeting prefers the map's point_enemy when it is in
 * range and otherwise scans the enemy list. For most attack types Shoot takes a pooled object from
 * BulletManager, skins it from the tower's atlas, adds a bullet component chosen by attack_type
 * and hands it the target and tower_id. A plane launch sets isAttack, which stops aiming and
 * firing for half a second until a coroutine clears it.
 */
using UnityEngine;
using System.Collections;

public class Tower : MonoBehaviour {

    public int tower_id;
    public GameObject target;
    /// <summary>
    /// Range in world units, compared against XY distances. Only the attack_range_x setter changes
    /// it, so the 0.4 default holds until Init runs.
    /// </summary>
    public float attack_range = 0.4f;
    public int damage;

    private float _attack_range_x = 160;
    public float attack_range_x
    {
        get { return _attack_range_x; }
        set
        {
            _attack_range_x = value;
            // Divides by 320, the same factor Aim_Enemy applies to sprite heights. A data range of
            // 160 gives 0.5 world units.
            attack_range = value/320;
        }
    }
    
    /// <summary>
    /// Seconds between shots, copied from tower data. Shoot resets attack_cooldown to this value
    /// after each pass that reaches its end.
    /// </summary>
    public float attack_time = 1;
    /// <summary>
    /// Counts down by frame time in Shoot. It is zero after Init, so a tower that already has a
    /// target fires on its first frame.
    /// </summary>
    private float attack_cooldown = 0;
    public float speed = 2;
    public int tower_type = 1; // 1 = 吞噬者，1吞噬者特有
    /// <summary>
    /// 1 = 玻璃珠 2 = 弯弯 3 = 爆炸 4 = 太阳 5 = 魔法 6 = 月亮 7 = 多重， 8 = 火箭 , 9 = 飞机, 10 = 闪电(没用), 11 = 毒针, 12 = 毒蘑菇
    /// </summary>
    public int attack_type = 1;
    /// <summary>
    /// Used only by attack type 5, which keeps a Bullet_Mofa component on this object instead of
    /// taking a pooled bullet.
    /// </summary>
    public GameObject bullet;
    /// <summary>
    /// Badge that TowerManager.GoldChange shows or hides, depending on whether the next upgrade is
    /// affordable.
    /// </summary>
    public GameObject sprite_up;
    /// <summary>
    /// Aim_Enemy rotates this transform, and bullets copy its z angle. Attack types 1, 2, 7 and 11
    /// play its UISpriteAnimation, so that component must exist on it.
    /// </summary>
    public Transform turrentT;

    /// <summary>
    /// Update does nothing until Init sets this flag.
    /// </summary>
    private bool isInit = false;
    /// <summary>
    /// Set when a plane is launched and cleared by ContinueAim half a second later.
    /// </summary>
    private bool isAttack = false;
    /// <summary>
    /// Atlas applied to every bullet sprite this tower creates, except the type 5 bullet object.
    /// </summary>
    private UIAtlas atlas;

    private Tower_Data data;

    public void Init(int id)
    {
        tower_id = id;
        data = DataManager.instance.Get_Tower_Data(id);
        // Goes through the setter so that attack_range is recomputed from the data value.
        attack_range_x = data.tower_attackrange;
        attack_time = data.tower_attacktime;
        attack_cooldown = 0;
        damage = data.tower_damage;

        // Loads a prefab from Resources by the atlas name in the tower data. The prefab must carry
        // a UIAtlas.
        GameObject gameObj = Resources.Load<GameObject>("Atlas/Game/Towers/" + data.tower_atlas);
        atlas = gameObj.GetComponent<UIAtlas>();

        isInit = true;
    }

    /// <summary>
    /// The order of steps matters: the target is refreshed first, then aimed at, then Shoot fires
    /// at that same target.
    /// </summary>
    void Update()
    {
        if (!isInit)
            return;

        if (GameControl.instance.gamePause)
            return;
        if (GameControl.instance.gameOver)
            return;

        Search_Enemy();
        // Only tower_type 1 turns its turret. Other types shoot along the turret's existing angle.
        if (tower_type == 1) // 吞噬者
        {
            // While a plane from the last half second is out, the frame ends here. Neither aiming
            // nor Shoot runs, so the cooldown also stops counting down.
            if (attack_type == 9 && isAttack)
                return;

            Aim_Enemy();
        }
        Shoot();
    }

    /// <summary>
    /// 搜索敌人
    /// </summary>
    void Search_Enemy()
    {
        // A point_enemy tagged Enemy or Obstacle becomes the target while it is within
        // attack_range. If it is out of range or missing, the enemy list is scanned instead. With
        // any other tag the current target is kept.
        if(Scene_Map.instance.point_enemy != null)
        {
            Vector3 t_pos = transform.position;
            Vector3 c_pos = Scene_Map.instance.point_enemy.transform.position;
            // Only x and y count toward range.
            float distance = Vector2.Distance(new Vector2(t_pos.x, t_pos.y), new Vector2(c_pos.x, c_pos.y));

            if(Scene_Map.instance.point_enemy.tag == "Enemy")
            {
                if (distance <= attack_range)
                {
                    target = Scene_Map.instance.point_enemy.GetComponent<Enemy>().gameObject;
                }
                else
                {
                    HasPointEnemy();
                }
            }
            else if(Scene_Map.instance.point_enemy.tag == "Obstacle")
            {
                if (distance <= attack_range)
                {
                    target = Scene_Map.instance.point_enemy.GetComponent<Obstacle>().gameObject;
                }
                else
                {
                    HasPointEnemy();
                }
            }
        }
        else if (Scene_Map.instance.point_enemy == null)
        {
            HasPointEnemy();
        }
    }

    /// <summary>
    /// 搜索区域内
    /// </summary>
    private void HasPointEnemy()
    {
        // Walks the enemy list in order. An out-of-range enemy clears target and the walk goes on.
        // The first in-range enemy is taken when target is empty or no point_enemy exists. With
        // enemies [far, near], far clears target and near is chosen. If every enemy is out of
        // range, target ends null. An empty list leaves target unchanged.
        ArrayList enemyList = Enemy_Root.instance.Get_Enemy_List();
        foreach (Enemy enemy in enemyList)
        {
            Vector3 t_pos = transform.position;
            Vector3 c_pos = enemy.transform.position;
            float distance = Vector2.Distance(new Vector2(t_pos.x, t_pos.y), new Vector2(c_pos.x, c_pos.y));

            if (distance > attack_range)
            {
                target = null;
                continue; ;
            }

            // With a point_enemy set and a target still held, an in-range enemy does not replace
            // that target.
            if (target == null || Scene_Map.instance.point_enemy == null)
            {
                target = enemy.gameObject;
                break;
            }
        }
    }

    IEnumerator ContinueAim()
    {
        // Started after each plane launch; once it finishes, Update aims and shoots again.
        yield return new WaitForSeconds(0.5f);
        isAttack = false;
    }

    /// <summary>
    /// 瞄准角度
    /// </summary>
    void Aim_Enemy()
    {
        // With no target, the turret keeps its last angle.
        if (target == null)
            return;

        Vector3 t_pos = transform.position;
        Vector3 aim_pos = Vector3.zero;

        if(target.transform.tag == "Enemy")
        {
            float height = target.GetComponent<UISprite>().localSize.y * 0.5f; // (localSises=宽x高) / 2 = 中心 / 320 = 转换种平面距离
            // A sprite 80 tall gives 40, which becomes 0.125 world units above the enemy's pivot.
            height /= 320;
            aim_pos = target.transform.position + new Vector3(0, height, 0);
        }
        else
        {
            aim_pos = target.transform.position;
        }

        Vector3 dir = (aim_pos - t_pos).normalized;
        // The angle from world up to the aim direction becomes the turret's z rotation.
        float an = GetAngle(Vector3.up, dir);
        turrentT.eulerAngles = new Vector3(0, 0, an);
    }

    /// <summary>
    /// direction nromalize = cos * |direction| * |direction|
    /// cos = cos / |direction| / |direction|
    /// 
    /// 没有Mathf.Acos(cos / directionLength / direction.normalized Length) 这个是eulerAngle从0到180，这个负数是-180~0
    /// </summary>
    /// <param name="_c"></param>
    /// <param name="_t"></param>
    /// <returns></returns>
    float GetAngle(Vector3 _c, Vector3 _t)
    {
        // Takes the unsigned angle from Acos in degrees, 0 to 180, and then signs it by side. With
        // _c up and _t (1,0,0), the dot is 0, Acos gives 90, and the x test flips it to -90, which
        // turns the turret to face right.
        float cos = Vector3.Dot(_c, _t);

        float cLength = Mathf.Sqrt(_c.x*_c.x + _c.y*_c.y);
        float tLength = Mathf.Sqrt(_t.x*_t.x + _t.y*_t.y);

        // Dividing by both XY lengths gives the cosine even when the direction has a z part.
        float angle = Mathf.Acos(cos/(cLength*tLength)) * Mathf.Rad2Deg;

        // The reference passed by Aim_Enemy is Vector3.up, whose x is 0. Any target to the right
        // therefore gets a negative angle, because a positive z rotation turns counterclockwise in
        // Unity.
        if (_t.x > _c.x)
            angle *= -1;

        return angle;
    }

    /// <summary>
    /// 射击攻击速度
    /// </summary>
    void Shoot()
    {
        // The cooldown keeps falling while there is no target, so a tower that has been waiting
        // fires at once when a target appears.
        attack_cooldown -= Time.deltaTime;
        if (attack_cooldown <= 0)
        {
            // Returning here skips the reset at the end, which leaves the cooldown at or below
            // zero.
            if (target == null)
                return;

            // Each branch builds one kind of bullet. An attack_type with no branch, such as 10,
            // fires nothing but still resets the cooldown below.
            if (attack_type == 1) // 玻璃珠
            {   
                // The pooled object's UISprite and BoxCollider are reused. The bullet component is
                // added with AddComponent on every shot.
                GameObject bObj = BulletManager.instance.Get_Object();

                UISprite uisp = bObj.GetComponent<UISprite>();
                uisp.atlas = atlas;
                // The last three digits of tower_id pick the sprite variant. An id of 7002 gives 2
                // and the sprite name BPingZi2_1.
                int game_id = tower_id % 1000;
                uisp.spriteName = "BPingZi" + game_id + "_1";
                uisp.MakePixelPerfect();
                BoxCollider bc = bObj.GetComponent<BoxCollider>();
                // The collider matches the pixel-perfect sprite size.
                bc.size = uisp.localSize;

                UISpriteAnimation spriteA = turrentT.gameObject.GetComponent<UISpriteAnimation>();
                if (!spriteA.enabled)
                    spriteA.enabled = true;

                // The turret animation is enabled when needed and replayed on every shot.
                spriteA.Play();

                Bullet_Pingzi bullet = bObj.AddComponent<Bullet_Pingzi>();
                bObj.transform.position = transform.position;
                // The bullet starts at the tower and faces the turret's current z angle.
                bObj.transform.localEulerAngles = new Vector3(0, 0, turrentT.localEulerAngles.z);
                bullet.Init(target, tower_id);
            }
            else if (attack_type == 2) // 弯弯
            {
                GameObject bObj = BulletManager.instance.Get_Object();

                UISprite uisp = bObj.GetComponent<UISprite>();
                uisp.atlas = atlas;
                int game_id = tower_id % 1000;
                uisp.spriteName = "BBianBian" + game_id + "_1";
                uisp.MakePixelPerfect();
                BoxCollider bc = bObj.GetComponent<BoxCollider>();
                bc.size = uisp.localSize;

                UISpriteAnimation spriteA = turrentT.gameObject.GetComponent<UISpriteAnimation>();
                if (!spriteA.enabled)
                    spriteA.enabled = true;

                spriteA.Play();

                Bullet_BianBian bullet = bObj.AddComponent<Bullet_BianBian>();
                bObj.transform.position = transform.position;
                bObj.transform.localEulerAngles = new Vector3(0, 0, turrentT.localEulerAngles.z);
                bullet.Init(target, tower_id);
            }
            else if (attack_type == 3) // 爆炸
            {
                GameObject bObj = BulletManager.instance.Get_Object();

                UISprite uisp = bObj.GetComponent<UISprite>();
                uisp.atlas = atlas;

                int game_id = tower_id % 1000;
                uisp.spriteName = "ZhaDan" + game_id + "_1";
                uisp.MakePixelPerfect();
                BoxCollider bc = bObj.GetComponent<BoxCollider>();
                // The bomb collider is fixed at 140 by 140 rather than following the sprite.
                bc.size = new Vector2(140, 140);

                // The bomb gets its own looping 60 fps animation, using the tower-specific frame
                // prefix.
                UISpriteAnimation spriteA = bObj.AddComponent<UISpriteAnimation>();
                spriteA.framesPerSecond = 60;
                spriteA.namePrefix = "ZhaDan" + game_id + "_";
                spriteA.loop = true;

                Bullet_ZhaDan bullet = bObj.AddComponent<Bullet_ZhaDan>();
                bObj.transform.position = transform.position;
                bObj.transform.localEulerAngles = new Vector3(0, 0, turrentT.localEulerAngles.z);
                bullet.Init(target, tower_id);
            }
            else if (attack_type == 4) // 太阳
            {
                GameObject bObj = BulletManager.instance.Get_Object();

                UISprite uisp = bObj.GetComponent<UISprite>();
                uisp.atlas = atlas;
                int game_id = tower_id % 1000;
                uisp.spriteName = "BTaiYang" + game_id + "_1";
                uisp.MakePixelPerfect();
                BoxCollider bc = bObj.GetComponent<BoxCollider>();
                bc.size = uisp.localSize;

                // The sun plays its frames once at 16 fps. It gets no rotation and no target, only
                // tower_id.
                UISpriteAnimation ua = bObj.AddComponent<UISpriteAnimation>();

                ua.framesPerSecond = 16;
                ua.namePrefix = "BTaiYang_";
                ua.loop = false;

                Bullet_TaiYang bullet = bObj.AddComponent<Bullet_TaiYang>();
                bObj.transform.position = transform.position;
                bullet.Init(tower_id);
            }
            else if (attack_type == 5) // 魔法
            {
                // Magic uses the tower's own bullet object. Bullet_Mofa is added on first use and
                // re-initialised on each shot with the target, speed and attack_range.
                Bullet_Mofa bof = bullet.GetComponent<Bullet_Mofa>();
                if (bof == null)
                {
                    bof = bullet.AddComponent<Bullet_Mofa>();
                }

                bof.Init(target, speed, tower_id, attack_range);
            }
            else if (attack_type == 6) // 月亮
            {
                GameObject bObj = BulletManager.instance.Get_Object();

                UISprite uisp = bObj.GetComponent<UISprite>();
                uisp.atlas = atlas;
                // The moon sprite and frame prefix carry no tower number, unlike the per-tower
                // names in types 1 to 4 and 8.
                uisp.spriteName = "BYueLiang_1";
                uisp.MakePixelPerfect();
                BoxCollider bc = bObj.GetComponent<BoxCollider>();
                bc.size = uisp.localSize;

                UISpriteAnimation ua = bObj.AddComponent<UISpriteAnimation>();

                ua.framesPerSecond = 16;
                ua.namePrefix = "BYueLiang_";
                ua.loop = false;

                Bullet_YueLiang bullet = bObj.AddComponent<Bullet_YueLiang>();
                bObj.transform.position = transform.position;
                bullet.Init(tower_id);
            }
            else if (attack_type == 7) // 多重
            {
                UISpriteAnimation spriteA = turrentT.gameObject.GetComponent<UISpriteAnimation>();
                if (!spriteA.enabled)
                    spriteA.enabled = true;

                spriteA.Play();

                // The bullet count depends on the exact id: 7001 fires 2, 7002 fires 3 and any
                // other id fires 5. All of them are spaced 20 degrees apart around the turret
                // angle.
                if (tower_id == 7001)
                {    
                    // 短炮台
                    for (int i = 0; i < 2; i++)
                    {
                        GameObject bObj = BulletManager.instance.Get_Object();

                        UISprite uisp = bObj.GetComponent<UISprite>();
                        uisp.atlas = atlas;
                        uisp.spriteName = "BDuoChong";
                        uisp.MakePixelPerfect();
                        BoxCollider bc = bObj.GetComponent<BoxCollider>();
                        bc.size = uisp.localSize;

                        Bullet_DuoChong bow = bObj.AddComponent<Bullet_DuoChong>();
                        bObj.transform.position = transform.position;

                        // i values 0 and 1 give -10 and +10 degrees from the turret.
                        float angle = turrentT.localEulerAngles.z + 20 * i - 10;
                        bObj.transform.localEulerAngles = new Vector3(0, 0, angle);
                        // Fan bullets receive an angle rather than a target.
                        bow.Init(speed, tower_id, angle);
                    }    
                }
                else if (tower_id == 7002)
                {
                    // 中炮台
                    for (int i = 0; i < 3; i++)
                    {
                        GameObject bObj = BulletManager.instance.Get_Object();

                        UISprite uisp = bObj.GetComponent<UISprite>();
                        uisp.atlas = atlas;
                        uisp.spriteName = "BDuoChong";
                        uisp.MakePixelPerfect();
                        BoxCollider bc = bObj.GetComponent<BoxCollider>();
                        bc.size = uisp.localSize;

                        Bullet_DuoChong bow = bObj.AddComponent<Bullet_DuoChong>();
                        bObj.transform.position = transform.position;

                        // i values 0 to 2 give -20, 0 and +20 degrees.
                        float angle = turrentT.localEulerAngles.z + ((i - 1) * 20);
                        bObj.transform.localEulerAngles = new Vector3(0, 0, angle);
                        bow.Init(speed, tower_id, angle);
                    }    
                }
                else
                {   
                    // 长炮台
                    for (int i = 0; i < 5; i++)
                    {
                        GameObject bObj = BulletManager.instance.Get_Object();

                        UISprite uisp = bObj.GetComponent<UISprite>();
                        uisp.atlas = atlas;
                        uisp.spriteName = "BDuoChong";
                        uisp.MakePixelPerfect();
                        BoxCollider bc = bObj.GetComponent<BoxCollider>();
                        bc.size = uisp.localSize;

                        Bullet_DuoChong bow = bObj.AddComponent<Bullet_DuoChong>();
                        bObj.transform.position = transform.position;

                        // i values 0 to 4 give -40 through +40 degrees in 20-degree steps.
                        float angle = turrentT.localEulerAngles.z + ((i - 2) * 20);
                        bObj.transform.localEulerAngles = new Vector3(0, 0, angle);
                        bow.Init(speed, tower_id, angle);
                    }
                }
                
            }
            else if (attack_type == 8) // 火箭
            {
                GameObject bObj = BulletManager.instance.Get_Object();

                UISprite uisp = bObj.GetComponent<UISprite>();
                uisp.atlas = atlas;
                int game_id = tower_id % 1000;
                uisp.spriteName = "BHuoJian" + game_id + "_1";
                uisp.MakePixelPerfect();
                BoxCollider bc = bObj.GetComponent<BoxCollider>();
                bc.size = uisp.localSize;

                UISpriteAnimation ua = bObj.AddComponent<UISpriteAnimation>();

                ua.framesPerSecond = 10;
                ua.namePrefix = "BHuoJian" + game_id + "_";
                ua.loop = true;

                Bullet_Huojian bow = bObj.AddComponent<Bullet_Huojian>();
                bObj.transform.position = transform.position;
                bObj.transform.localEulerAngles = new Vector3(0, 0, turrentT.localEulerAngles.z);
                bow.Init(target, speed, tower_id);
            }
            else if (attack_type == 9) // 飞机
            {
                GameObject bObj = BulletManager.instance.Get_Object();

                UISprite uisp = bObj.GetComponent<UISprite>();
                uisp.atlas = atlas;
                int game_id = tower_id % 1000;
                uisp.spriteName = "BFeiJi_" + game_id;
                uisp.MakePixelPerfect();
                // A bottom pivot anchors the sprite's base at the tower position.
                uisp.pivot = UIWidget.Pivot.Bottom;
                BoxCollider bc = bObj.GetComponent<BoxCollider>();
                bc.size = uisp.localSize;

                Bullet_FeiJi bow = bObj.AddComponent<Bullet_FeiJi>();
                bObj.transform.position = transform.position;
                bObj.transform.localEulerAngles = new Vector3(0, 0, turrentT.localEulerAngles.z);
                // The plane also receives this tower.
                bow.Init(this, target, speed, tower_id);

                // Through ContinueAim, this stops aiming and firing in Update for 0.5 seconds.
                isAttack = true;
                StartCoroutine(ContinueAim());
            }
            else if (attack_type == 11) // 毒针
            {
                GameObject bObj = BulletManager.instance.Get_Object();

                UISprite uisp = bObj.GetComponent<UISprite>();
                uisp.atlas = atlas;
                uisp.spriteName = "BDuZhen";
                uisp.MakePixelPerfect();
                BoxCollider bc = bObj.GetComponent<BoxCollider>();
                bc.size = uisp.localSize;

                Bullet_DuZhen bow = bObj.AddComponent<Bullet_DuZhen>();
                bObj.transform.position = transform.position;
                bObj.transform.localEulerAngles = new Vector3(0, 0, turrentT.localEulerAngles.z);
                bow.Init(target, tower_id);

                UISpriteAnimation spriteA = turrentT.gameObject.GetComponent<UISpriteAnimation>();
                if (!spriteA.enabled)
                    spriteA.enabled = true;

                // The needle plays the turret animation after launching, while types 1, 2 and 7
                // play it before.
                spriteA.Play();
            }
            else if (attack_type == 12) // 毒蘑菇
            {
                GameObject bObj = BulletManager.instance.Get_Object();

                UISprite uisp = bObj.GetComponent<UISprite>();
                uisp.atlas = atlas;
                uisp.spriteName = "BMoGu_1";
                uisp.MakePixelPerfect();
                BoxCollider bc = bObj.GetComponent<BoxCollider>();
                bc.size = uisp.localSize;

                // The mushroom plays once at 18 fps and, like the sun and moon, sits at the tower
                // without rotation.
                UISpriteAnimation ua = bObj.AddComponent<UISpriteAnimation>();

                ua.framesPerSecond = 18;
                ua.namePrefix = "BMoGu_";
                ua.loop = false;

                Bullet_MoGu bow = bObj.AddComponent<Bullet_MoGu>();
                bObj.transform.position = transform.position;
                bow.Init(tower_id);
            }

            // Reached for every type once a target exists, so even a type with no branch waits
            // attack_time before its next pass.
            attack_cooldown = attack_time;
        }
    }
}
