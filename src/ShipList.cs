/*
 * Builds a vertical list with one item for each non-main ship in the ship config, using the
 * owned-ship prefab or the not-built prefab depending on ShipModel, and keeps each item's
 * RectTransform in a cache keyed by ship id. Every LateUpdate re-stacks the cached items by their
 * current heights and resizes the content, so an item that changes height pushes its neighbours.
 * When a ship is built, CreateExistShipItem swaps the not-built item for an owned one in the same
 * slot. The public lookups return nothing or null until the list is loaded, then hand out detail
 * views or RectTransforms for particular items.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 船只列表(包括已经拥有的船只和尚未拥有的船只)
/// </summary>
public class ShipList : BaseUI
{
#region UI component

    [SerializeField]
    private RectTransform m_ShipContent;

    [SerializeField]
    private RectTransform m_ExistShipPrefab;

    [SerializeField]
    private RectTransform m_UnExistShipPrefab;


#endregion
    private HESrollRect m_ScrollRect;

    /// <summary>
    /// Fetched from this GameObject on first use and cached after that.
    /// </summary>
    private HESrollRect ScrollRect
    {
        get
        {
            if (m_ScrollRect == null)
            {
                m_ScrollRect = GetComponent<HESrollRect>();
            }
            return m_ScrollRect;
        }
    }

    /// <summary>
    /// One entry per listed ship id; UpdateItemPosition stacks the items in the order this
    /// dictionary enumerates its values.
    /// </summary>
    private Dictionary<int, RectTransform> m_ShipTransCache = new Dictionary<int, RectTransform>();

    /// <summary>
    /// Set only at the end of InitShipList; the public lookups check it before touching the cache.
    /// </summary>
    private bool m_Loaded = false;
	// Use this for initialization
	void Start ()
	{
        // Keeps the list from being built a second time.
        if (m_Loaded)
        {
            return;
        }
        InitShipList();
        Voyage.Tutorial.TutorialManager.OnShipListLoaded();
    }

    private static int FIRSTSHIP = 10001;   // 基础船只
    private static int SECONDSHIP = 10002;  // 关卡打通

    private void LateUpdate()
    {
        // Re-stacking every frame overwrites the positions InitShipList sets and follows any later
        // change in an item's height.
        UpdateItemPosition();
    }

    protected override void BeforeShowUI(params object[] args)
    {
        // Scrolling is turned back on each time the list is shown, undoing any earlier
        // DisableScroll.
        EnableScroll();
    }

    /// <summary>
    /// 根据config文件和UserModel初始化船只列表
    /// </summary>
    private void InitShipList()
    {
        // Clears the content first, so only items built in this pass are left under it.
        VoyageTools.ClearChildren(m_ShipContent);
        List<SingleShipConfig> shipList = ConfigLoader.Instance.ShipConfig.ItemList;
        ShipModel shipModel = ShipModel.Instance;

        int index = 0;  // 记录船只引索
        foreach (SingleShipConfig ship in shipList)
        {
            // Main ships are left out of this list.
            if (ship.IsMainShip)
            {
                continue;
            }
             int shipId = ship.id;
            // 玩家是否拥有该船只
            if (shipModel.ShipExist(shipId))
            {
                CreateExistShipItem(ship);
            }
            else
            {
                CreateNotBuildShipItem(ship);
            }
            // The first layout assumes 200-unit items that overlap by 4. For example, index 2
            // gives y = 8 - 400 = -392. With three ships, the content height set below becomes
            // 3*200 - 4*2 + 15 = 607.
            m_ShipTransCache[ship.id].anchoredPosition = new Vector2(0, index * 4 - 200 * index);
            index++;    // 每个船只Item的大小200
        }
        // 初始化船只列表的大小
        m_ShipContent.sizeDelta = new Vector2(m_ShipContent.sizeDelta.x, index * 200 - 4 * (index - 1) + 15);
        m_Loaded = true;
    }

    /// <summary>
    /// 创建用户已拥有的船只，并加入到List中
    /// </summary>
    /// <param name="ship"></param>
    public void CreateExistShipItem(SingleShipConfig ship)
    {
        // Builds the owned-ship item. It is called both during InitShipList and from
        // UnExistShipControl.Build once a ship has been built.
        RectTransform rect = Instantiate(m_ExistShipPrefab);
        ExistShipController shipController = rect.GetComponent<ExistShipController>();
        shipController.ShowShipBaseInfo(ship, ShipModel.Instance.GetShipInfo(ship.id));
        rect.SetParent(m_ShipContent, false);
        // 如果之前有未购买的船只，将其删除
        if (m_ShipTransCache.ContainsKey(ship.id))
        {
            // Takes over the not-built item's sibling index and position so the swap happens in
            // place. The old entry must be removed before the Add below, because Add throws on a
            // duplicate key.
            rect.SetSiblingIndex(m_ShipTransCache[ship.id].GetSiblingIndex());
            rect.anchoredPosition = m_ShipTransCache[ship.id].anchoredPosition;
            Destroy(m_ShipTransCache[ship.id].gameObject);
            m_ShipTransCache.Remove(ship.id);
        }
        m_ShipTransCache.Add(ship.id, rect);
    }
    /// <summary>
    /// 用户未拥有的船只
    /// </summary>
    /// <param name="ship"></param>
    private void CreateNotBuildShipItem(SingleShipConfig ship)
    {
        RectTransform rect = Instantiate(m_UnExistShipPrefab);  // 创建一个未购买的船只
        // The ShipInfo is made here rather than fetched from ShipModel, which this class only
        // queries for owned ships.
        ShipInfo shipInfo = new ShipInfo(ship.id, EShipType.NORMAL_SHIP, 1);     // 新建一个船的对象
        UnExistShipControl unExistShipController = rect.GetComponent<UnExistShipControl>();
        unExistShipController.ShowShipBaseInfo(ship, shipInfo);
        rect.SetParent(m_ShipContent, false);

        // Add throws if this id is already cached; InitShipList visits each config entry once.
        m_ShipTransCache.Add(ship.id, rect);
    }
    
    /// <summary>
    /// Update item position and scroll rect container size
    /// </summary>
    private void UpdateItemPosition()
    {
        int index = 0;
        float offset = 0f;
        foreach (RectTransform rect in m_ShipTransCache.Values)
        {
            // Each item steps down by its own height minus 4, so neighbours overlap by 4. For
            // example, heights 200 and 150 give y = 0 and -196, and the next item lands at 8 - 350
            // = -342.
            rect.anchoredPosition = new Vector2(0, index * 4 - offset);
            offset += rect.rect.height;  // 注意这里的height是浮点数
            index++;
        }
        // The content height is the summed item heights, minus the overlaps, plus 15. An empty
        // cache gives 0 + 4 + 15 = 19.
        m_ShipContent.sizeDelta = new Vector2(m_ShipContent.sizeDelta.x, offset - 4 * (index - 1) + 15);
    }

    /// <summary>
    /// 展现一个船只的详细界面
    /// </summary>
    public void ShowFirstShipDetail()
    {
        // Like the other public lookups, this does nothing before the list is built.
        if (!m_Loaded)
        {
            return;
        }
        // This takes whichever entry comes first in the cache; a not-built ship has no detail to
        // open.
        if (!ShipModel.Instance.ShipExist(m_ShipTransCache.Keys.First()))
        {
            return;
        }
        // Keys.First and Values.First come from the same dictionary entry, so this is the item
        // whose ownership was just checked.
        var shipRect = m_ShipTransCache.Values.First();
        ExistShipController ship = shipRect.GetComponent<ExistShipController>();
        ship.OpenDetailInfo();
    }

    public bool IsLoaded()
    {
        return m_Loaded;
    }

    public RectTransform GetFirstBtnRectTransform()
    {
        if (!m_Loaded)
        {
            return null;
        }
        BaseShipItem item = FindShipItem(FIRSTSHIP);
        if (item == null)
        {
            return null;
        }
        // FindShipItem uses the same ShipExist test to choose which controller type it searches
        // for, so this cast always matches the item found.
        if (ShipModel.Instance.ShipExist(FIRSTSHIP))
        {
            return (item as ExistShipController).GetBtnRectTransform();
        }
        return (item as UnExistShipControl).GetBtnRectTransform();
    }

    public RectTransform GetFirstCaptainRectTransform()
    {
        if (!m_Loaded)
        {
            return null;
        }
        BaseShipItem item = FindShipItem(FIRSTSHIP);
        if (item == null)
        {
            return null;
        }
        return item.GetShipRectTransform();
    }

    public RectTransform GetFirstHireRectTransform()
    {
        if (!m_Loaded)
        {
            return null;
        }
        BaseShipItem item = FindShipItem(FIRSTSHIP);
        if (item == null)
        {
            return null;
        }
        // Walks from the item to its detail view, then to the first ShipNpc below it, then to that
        // NPC's hire button; a missing link at any step yields null.
        ShipDetailInfoView detailInfo = item.GetShipDetailInfo();
        if (detailInfo == null)
        {
            return null;
        }
        ShipNpc npc = detailInfo.GetComponentInChildren<ShipNpc>();
        if (npc == null)
        {
            return null;
        }
        return npc.GetEmployBtnRectTransform();
    }

    private BaseShipItem FindShipItem(int shipId)
    {
        // Searches the live children rather than the cache. GetComponentsInChildren without
        // arguments skips inactive objects, so a hidden item is not found.
        if (ShipModel.Instance.ShipExist(shipId))
        {
            ExistShipController[] items = m_ShipContent.GetComponentsInChildren<ExistShipController>();
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].GetConfig().id == shipId)
                {
                    return items[i];
                }
            }
        }
        else
        {
            UnExistShipControl[] items = m_ShipContent.GetComponentsInChildren<UnExistShipControl>();
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].GetConfig().id == shipId)
                {
                    return items[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 返回ShipList顶部
    /// </summary>
    public void BackToTop()
    {
        m_ShipContent.anchoredPosition = new Vector2(m_ShipContent.anchoredPosition.x, 0);
    }

    public void DisableScroll()
    {
        ScrollRect.enabled = false;
    }

    public void EnableScroll()
    {
        ScrollRect.enabled = true;
    }

    /// <summary>
    /// 展现船只的详细信息
    /// </summary>
    /// <param name="shipId"></param>
    public void ShowShipDetail(int shipId)
    {
        if (!m_Loaded)
        {
            return;
        }
        // Only owned ships carry ExistShipController; a not-built ship has no detail to open.
        if (!m_ShipTransCache.ContainsKey(shipId) || !ShipModel.Instance.ShipExist(shipId))
        {
            return;
        }
        var shipRect = m_ShipTransCache[shipId];
        ExistShipController ship = shipRect.GetComponent<ExistShipController>();
        ship.DirectlyOpenDetailInfo();
    }

    /// <summary>
    /// Returns null before loading, for an id that is not cached, for a not-built item that has no
    /// ExistShipController, or when the item has no detail view.
    /// </summary>
    public RectTransform GetFacebookRectTransform(int shipId)
    {
        if (!m_Loaded)
        {
            return null;
        }
        if (!m_ShipTransCache.ContainsKey(shipId))
        {
            return null;
        }
        var shipRect = m_ShipTransCache[shipId];
        ExistShipController ship = shipRect.GetComponent<ExistShipController>();
        if (ship == null)
        {
            return null;
        }
        var detailInfo = ship.GetShipDetailInfo();
        if (detailInfo == null)
        {
            return null;
        }
        return detailInfo.GetThirdConditionRect();
    }
}
