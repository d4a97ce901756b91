/*
 * Manages building on the map. Init loads tower and monster data, builds build-menu buttons for
 * the map's towers and sets the starting gold. Clicking a menu button places that tower's prefab
 * under grid_select and charges its price; callers set grid_select through SetSelectGrid.
 * Selecting a placed tower opens a ring with upgrade and sell buttons. Upgrading replaces the
 * tower with its next id, and selling frees the grid and refunds the recycle value. Gold changes
 * made through GoldChange refresh the menu buttons and, when its flag is set, the upgrade badges
 * on placed towers and the open ring.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TowerManager : MonoBehaviour {

    /// <summary>
    /// Singleton set in Awake; other scripts reach the manager through it.
    /// </summary>
    public static TowerManager instance;

    /// <summary>
    /// Current gold. GoldChange brings it back to zero whenever a change leaves it negative.
    /// </summary>
    public int defaultGoldNums = 0;

    private Map_Data mMapData;

    public bool isOpenCreate = false; // 创建炮台按钮是否打开
    /// <summary>
    /// The grid that new towers are placed under and that selling frees.
    /// </summary>
    public Grid_Node grid_select; // 当前选择的格子

    private Transform button_create; // 创建炮台按钮
    private Create_Tower create_tower;
    
    private GameObject tower;
    /// <summary>
    /// Atlases keyed by atlas name. This map also decides which towers get a menu button.
    /// </summary>
    private Dictionary<string, UIAtlas> tower_atlas;
    /// <summary>
    /// Tower prefabs cached by id string.
    /// </summary>
    private Dictionary<string, GameObject> tower_dictionary;

    /// <summary>
    /// Build-menu buttons, each named with its tower id.
    /// </summary>
    public List<GameObject> tower_list = new List<GameObject>();
    /// <summary>
    /// Placed towers, named with their id so GoldChange can look up upgrade prices.
    /// </summary>
    public List<GameObject> create_towers = new List<GameObject>();

    public Transform select_tower;

    public UISprite button_up;
    public UISprite button_sell;

    TweenScale tween;

    /// <summary>
    /// 是否打开选择炮台界面
    /// </summary>
    public bool isOpenSelect = false;
    /// <summary>
    /// 当前选择的炮台
    /// </summary>
    private Tower nowSelectTower;

    // 出售与升级
    public UILabel label_sell;
    public UILabel label_update;
    public GameObject forbidden;
    
    void Awake()
    {
        instance = this;
    }
    
    public void Init(Map_Data mapData)
    {
        mMapData = mapData;

        // Gold is reset before the menu is built and then set to the map's starting gold with b
        // false, which leaves placed towers alone.
        defaultGoldNums = 0;

        tower_atlas = new Dictionary<string, UIAtlas>();
        tower_dictionary = new Dictionary<string, GameObject>();

        Init_Towers();
        GoldChange(mapData.default_gold, false);

        UIEventListener l = UIEventListener.Get(button_up.gameObject);
        // Both ring buttons share Button_Click, which tells them apart by object name.
        l.onClick = Button_Click;

        l = UIEventListener.Get(button_sell.gameObject);
        l.onClick = Button_Click;
    }

    void Button_Click(GameObject click)
    {
        if (nowSelectTower == null)
            return;

        Tower_Data currentData = DataManager.instance.Get_Tower_Data(nowSelectTower.tower_id);

        // If the next tower is affordable, the old one is destroyed and CreateTowers builds the
        // next id under grid_select and charges its full price. The old tower gives no refund.
        if (click.name.Equals("Button_Up"))
        {
            // A next id of zero or less means there is no upgrade.
            if (currentData.tower_nextid <= 0)
                return;

            Tower_Data nextData = DataManager.instance.Get_Tower_Data(currentData.tower_nextid);

            if (isEnoughGold(nextData.tower_price))
            {
                create_towers.Remove(nowSelectTower.gameObject);
                // Unity destroys the object at the end of the frame, but it has already left
                // create_towers, so GoldChange no longer visits it.
                Destroy(nowSelectTower.gameObject);

                CreateTowers(nextData.tower_id);
                CloseSelectTowers();
            }


            // The tutorial step advances whether or not the upgrade was affordable.
            if (Scene_Map.instance.isHelp && Scene_Map.instance.helpStep == 4)
            {
                Scene_Map.instance.Step5();
            }   
        }
        else if (click.name.Equals("Button_Sell"))
        {
            // Selling marks grid_select available again, refunds the recycle value of the selected
            // tower, then removes the tower.
            if (grid_select != null)
            {
                grid_select.grid_type = Grid_Node.Grid_Type.available; 
                GoldChange(currentData.recycle, true);
                
                create_towers.Remove(nowSelectTower.gameObject);
                Destroy(nowSelectTower.gameObject);
                CloseSelectTowers();
            }
        }
    }

    /// <summary>
    /// Only the first tower using each atlas gets a button; later towers sharing that atlas are
    /// skipped. index counts only the buttons created, so they sit 70 apart with no gaps.
    /// </summary>
    private void Init_Towers()
    {
        DataManager.instance.Load_Tower_XML();
        DataManager.instance.Load_Monster_XML();
  
        button_create = transform.Find("Button_Create");
        tower = button_create.transform.Find("Tower_List/Tower").gameObject;
        create_tower = tower.transform.parent.GetComponent<Create_Tower>();
        tower_list = new List<GameObject>();

        int index = 0;
        for (int i = 0; i < mMapData.towers.Count; i++)
        {
            int towerId = mMapData.towers[i];
            Tower_Data towerData = DataManager.instance.Get_Tower_Data(towerId);

            if (!tower_atlas.ContainsKey(towerData.tower_atlas))
            {
                string path = "Atlas/Game/Towers/" + towerData.tower_atlas;
                GameObject gameObj = Resources.Load<GameObject>(path);
                UIAtlas atlas = gameObj.GetComponent<UIAtlas>();


                if (atlas != null)
                {
                    tower_atlas.Add(towerData.tower_atlas, atlas);

                    CreateTowerMenu(index, towerData.tower_atlas, towerId);

                    index++;
                }
            }
        }

        create_tower.Init(tower_list);

        // The build menu starts hidden.
        NGUITools.SetActive(button_create.gameObject, false);
    }

    void Create_Tower_Click(GameObject _tower)
    {
        // Menu button names are the tower ids set in CreateTowerMenu.
        int id = int.Parse(_tower.name);
        CreateTowers(id);

        if (Scene_Map.instance.isHelp && Scene_Map.instance.helpStep == 2)
        {
            Scene_Map.instance.Step3();
        }
    }

    /// <summary>
    /// Returns without placing anything when gold is short. Otherwise the prefab is parented at
    /// grid_select's origin, named with its id for GoldChange, the build menu closes and the grid
    /// becomes a tower cell. The tower is then initialised and the price is taken with badges
    /// refreshed. The return value is null in both cases.
    /// </summary>
    Tower CreateTowers(int towerId)
    {
        Tower_Data data = DataManager.instance.Get_Tower_Data(towerId);

        if (!isEnoughGold(data.tower_price))
            return null;

        GameObject comObj = GetTowersModel(data.tower_id.ToString());
        GameObject go = Instantiate(comObj) as GameObject;
        go.transform.SetParent(grid_select.transform, false);
        go.transform.localPosition = Vector3.zero;
        go.name = towerId.ToString();

        create_tower.Close();
        isOpenCreate = false;

        grid_select.grid_type = Grid_Node.Grid_Type.tower;

        Tower tower = go.GetComponent<Tower>();
        tower.Init(towerId);
        create_towers.Add(go);

        GoldChange(-data.tower_price, true);

        return null;
    }

    void CreateTowerMenu(int index, string key, int id)
    {
        // Clones the hidden template next to it; index 2 puts the button at x 140.
        GameObject go = Instantiate(tower) as GameObject;
        go.transform.SetParent(tower.transform.parent, false);
        go.transform.localPosition = new Vector3(index * 70, 0, 0);

        UISprite sprite = go.GetComponent<UISprite>();
        sprite.atlas = tower_atlas[key];
        sprite.spriteName = "Pric1";
        go.name = id.ToString();
        NGUITools.SetActive(go, true);

        UIEventListener l = UIEventListener.Get(go);
        l.onClick = Create_Tower_Click;

        tower_list.Add(go);
    }



    /// <summary>
    /// Loads Prefabs/&lt;id&gt; only once. A missing prefab is not cached, so later calls try
    /// Resources again and return null.
    /// </summary>
    GameObject GetTowersModel(string towerId)
    {
        if (tower_dictionary.ContainsKey(towerId))
        {
            return tower_dictionary[towerId];
        }
        else
        {
            string path = "Prefabs/" + towerId;
            GameObject tObj = Resources.Load<GameObject>(path);
            if (tObj != null)
            {
                tower_dictionary.Add(towerId.ToString(), tObj);
            }
            return tObj;
        }       
    }

    /// <summary>
    /// Places the ring on the tower and replays its scale tween from the start. It then lays out
    /// the two buttons by where the tower's grid sits.
    /// </summary>
    public void ShowSelectTowers(Tower tower)
    {
        nowSelectTower = tower;
        select_tower.position = tower.transform.position;

        if (tween == null)
            tween = select_tower.GetComponent<TweenScale>();
        
        tween.tweenFactor = 0;
        tween.PlayForward();
        
        isOpenSelect = true;

        ChangeSelectTower();

        Vector3 p = tower.transform.parent.localPosition;
        
        // Grids low on the map, with y below -215, put the buttons beside or above the tower. In a
        // corner, with x beyond ±315, the upgrade button goes up: a grid at (-400,-300) gives sell
        // at (70,0) and upgrade at (0,70).
        if (p.y < -215)
        { 
            if (p.x < -315)
            {
                button_sell.transform.localPosition = new Vector3(70, 0, 0);
                button_up.transform.localPosition = new Vector3(0, 70, 0);
            }
            else if (p.x > 315)
            {
                button_sell.transform.localPosition = new Vector3(-70, 0, 0);
                button_up.transform.localPosition = new Vector3(0, 70, 0);
            }
            else
            {
                button_sell.transform.localPosition = new Vector3(70, 0, 0);
                button_up.transform.localPosition = new Vector3(-70, 0, 0);
            }
        }
        else if (p.y > 135)
        {
            // Grids high on the map, with y above 135, mirror this, putting the upgrade button
            // below in corners.
            if (p.x < -315)
            {
                button_sell.transform.localPosition = new Vector3(70, 0, 0);
                button_up.transform.localPosition = new Vector3(0, -70, 0);
            }
            else if (p.x > 315)
            {
                button_sell.transform.localPosition = new Vector3(-70, 0, 0);
                button_up.transform.localPosition = new Vector3(0, -70, 0);
            }
            else
            {
                button_sell.transform.localPosition = new Vector3(70, 0, 0);
                button_up.transform.localPosition = new Vector3(-70, 0, 0);
            }
        }
        else
        {
            // Grids in the middle rows put sell below and upgrade above.
            button_sell.transform.localPosition = new Vector3(0, -70, 0);
            button_up.transform.localPosition = new Vector3(0, 70, 0);
        }

        Tower_Data data = DataManager.instance.Get_Tower_Data(tower.tower_id);

        button_sell.spriteName = "ui-cxpt";
        label_sell.text = data.recycle.ToString();
    }

    /// <summary>
    /// Sets the upgrade button to one of three states: affordable, too expensive (collider off with
    /// the price shown), or top level when the next id is 0. A negative next id matches none of
    /// these, which leaves the sprite unchanged and the collider on.
    /// </summary>
    void ChangeSelectTower()
    {
        if (isOpenSelect && nowSelectTower != null)
        {
            Tower_Data data = DataManager.instance.Get_Tower_Data(nowSelectTower.tower_id);
            Tower_Data tempData = null;
            BoxCollider button_collier = button_up.GetComponent<BoxCollider>();

            // Re-enabled first so that each refresh starts from a clickable button.
            button_collier.enabled = true;

            if (data != null && data.tower_nextid > 0)
            {
                tempData = DataManager.instance.Get_Tower_Data(data.tower_nextid);

                if (tempData.tower_price > defaultGoldNums)
                {
                    button_up.spriteName = "ui-bksj";
                    label_update.text = tempData.tower_price.ToString();
                    button_collier.enabled = false;
                }
                else
                {
                    button_up.spriteName = "ui-shengjik";
                    label_update.text = tempData.tower_price.ToString();
                }
            }
            else if (data.tower_nextid == 0)
            {
                button_up.spriteName = "ui-TOP";
                label_update.text = string.Empty;
                button_collier.enabled = false;
            }
        }
    }

    /// <summary>
    /// 关闭炮台选择界面
    /// </summary>
    public void CloseSelectTowers()
    {
        isOpenSelect = false;

        // tween is assigned only in ShowSelectTowers, so this must follow at least one call to it.
        tween.tweenFactor = 1;
        tween.PlayReverse();

        // Refreshes the badges and the ring without changing gold, though it still fires
        // onAddGoldCallBack with 0.
        GoldChange(0, true);
    }


    /// <summary>
    /// 改变因金钱不足的炮台
    /// </summary>
    void ChangeTowerMenu()
    {
        // Buttons whose price exceeds current gold switch to Pric0 and stop taking clicks.
        foreach (var item in tower_list)
        {
            int id = int.Parse(item.name);
            Tower_Data data = DataManager.instance.Get_Tower_Data(id);
            UISprite sp = item.GetComponent<UISprite>();
            BoxCollider bc = item.GetComponent<BoxCollider>();

            if (data.tower_price > defaultGoldNums)
            {
                sp.spriteName = "Pric0";
                bc.enabled = false;
            }
            else
            {
                sp.spriteName = "Pric1";
                bc.enabled = true;
            }
        }
    }

    public delegate void AddGoldCallBack(int nums);
    /// <summary>
    /// Receives the amount of the change, not the new total.
    /// </summary>
    public AddGoldCallBack onAddGoldCallBack;

    /// <summary>
    /// Adds value, refreshes the build menu, clamps gold at zero and notifies listeners. With b
    /// true it also updates each placed tower's upgrade badge and the open ring.
    /// </summary>
    public void GoldChange(int value, bool b)
    {
        defaultGoldNums += value;
        ChangeTowerMenu();

        if (defaultGoldNums < 0)
        {
            defaultGoldNums = 0;
        }

        if (onAddGoldCallBack != null)
            onAddGoldCallBack(value);


        if (!b)
            return;

        foreach (var item in create_towers)
        {
            int id = int.Parse(item.name);
            Tower_Data data = DataManager.instance.Get_Tower_Data(id);

            if (data.tower_nextid != 0)
            {
                Tower_Data d = DataManager.instance.Get_Tower_Data(data.tower_nextid);

                // The badge shows when gold equals or exceeds the next tower's price.
                if (defaultGoldNums >= d.tower_price)
                {
                    NGUITools.SetActive(item.GetComponent<Tower>().sprite_up, true);
                }
                else
                {
                    NGUITools.SetActive(item.GetComponent<Tower>().sprite_up, false);
                }
            }
            else
            {
                NGUITools.SetActive(item.GetComponent<Tower>().sprite_up, false);
            }
        }

        ChangeSelectTower();
    }

    /// <summary>
    /// Equal gold counts as enough, so 100 gold buys a tower priced at 100.
    /// </summary>
    public bool isEnoughGold(int nums)
    {
        if (defaultGoldNums < nums)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void SetSelectGrid(Grid_Node grid)
    {
        grid_select = grid;
    }

    /// <summary>
    /// Positions the build menu at the grid. SetSelectGrid is a separate call, so callers set both.
    /// </summary>
    public void OpenCreateTower(GameObject grid)
    {
        create_tower.Show(grid.transform.localPosition);
        button_create.transform.position = grid.transform.position;
        isOpenCreate = true;
    }

    public void CloseCreateTower()
    {
        create_tower.Close();
        isOpenCreate = false;
    }

    /// <summary>
    /// 展示无法创建炮台
    /// </summary>
    public void ShowForbidden(GameObject click)
    {
        // Each call starts its own one-second timer, so overlapping calls hide the marker when the
        // first timer ends.
        forbidden.transform.localPosition = click.transform.localPosition;
        NGUITools.SetActive(forbidden, true);

        TweenAlpha ta = forbidden.GetComponent<TweenAlpha>();
        ta.tweenFactor = 0;
        ta.PlayForward();

        StartCoroutine(Play_Finish(1.0f));
    }

    IEnumerator Play_Finish(float time)
    {
        yield return new WaitForSeconds(time);
        NGUITools.SetActive(forbidden, false);
    }
}
