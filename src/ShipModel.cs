using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fleet: the ships built beside the main ship. Time moves on their time stamps (seconds): a
/// build ends at BuildEndTime, and a sailing ship earns its profit of one interval at each
/// NextProfitBalanceTime. The profit waits (NextProfitBalanceTime 0) until the player collects it,
/// unless a captain is aboard (AutoMode): he collects it by himself and the ship sails on.
/// </summary>
public class ShipModel : AbstractModel
{
    [SerializeField]
    private List<ShipInfo> m_ShipList = new List<ShipInfo>();

    public ShipModel()
    {
    }

    //默认实现
    public static ShipModel Instance
    {
        get
        {
            return GetInstance<ShipModel>();
        }
    }

    public List<ShipInfo> ShipList
    {
        get { return m_ShipList; }
    }

    #region Overrides of AbstractModel
    public override void AfterLoad()
    {
        if (m_ShipList == null)
        {
            m_ShipList = new List<ShipInfo>();
        }
    }

    public override void OnApplicationPause(bool paused) { }

    // Indexed loop: a listener of the events may build a ship.
    public override void Update()
    {
        long now = HEUtils.GetTimeStamp(true);
        for (int i = 0; i < m_ShipList.Count; i++)
        {
            ShipInfo ship = m_ShipList[i];
            if (ship.Status == EShipStatus.BUILDING && now >= ship.BuildEndTime)
            {
                ship.Status = EShipStatus.BUILD_COMPLETE;
                SetDataModified();
                DispatchEvent(EShipModelEvent.SHIP_BUILD_COMPLETE);
            }
            else if (ship.Status == EShipStatus.SAILING && ship.NextProfitBalanceTime > 0 && now >= ship.NextProfitBalanceTime)
            {
                BalanceProfit(ship, now);
            }
        }
    }
    #endregion

    /// <summary>
    /// Without a captain one profit waits and the ship earns no more until it is collected. A
    /// captain collects every interval that has passed, at most a day's worth
    /// (MaxBanlanceTimesOnce) after a long absence.
    /// </summary>
    private void BalanceProfit(ShipInfo ship, long now)
    {
        SingleShipConfig config = ConfigLoader.Instance.ShipConfig.GetShipConfig(ship.ShipId);
        if (!ship.AutoMode)
        {
            ship.WaitCollectProfit += ship.OneTimeProfit;
            ship.NextProfitBalanceTime = 0;
            SetDataModified();
            return;
        }
        long times = (now - ship.NextProfitBalanceTime) / config.profitIntervalTime + 1;
        ship.NextProfitBalanceTime += times * config.profitIntervalTime;
        SetDataModified();
        UserInfoModel.Instance.AddCash(Math.Min(times, config.MaxBanlanceTimesOnce()) * ship.OneTimeProfit);
    }

    public ShipInfo GetShipInfo(int shipId)
    {
        return m_ShipList.Find(ship => ship.ShipId == shipId);
    }

    public bool ShipExist(int shipId)
    {
        return GetShipInfo(shipId) != null;
    }

    /// <summary>
    /// The ship is laid down at level 1 and is built buildTime seconds from now; the caller pays.
    /// </summary>
    public void StartBuild(int shipId)
    {
        ShipInfo ship = new ShipInfo(shipId, EShipType.NORMAL_SHIP, 1);
        ship.Status = EShipStatus.BUILDING;
        ship.BuildEndTime = HEUtils.GetTimeStamp(true) + ConfigLoader.Instance.ShipConfig.GetShipConfig(shipId).buildTime;
        m_ShipList.Add(ship);
        SetDataModified();
    }

    /// <summary>
    /// Launches a built ship (or one finished with diamonds, whose build then ends now); the caller
    /// has set its port and its first balance time.
    /// </summary>
    public void StartSail(int shipId)
    {
        ShipInfo ship = GetShipInfo(shipId);
        ship.Status = EShipStatus.SAILING;
        ship.BuildEndTime = Math.Min(ship.BuildEndTime, HEUtils.GetTimeStamp(true));
        SetDataModified();
        DispatchEvent(EShipModelEvent.SHIP_START_SAIL);
    }

    public void ClearWaitCollectProfit(int shipId)
    {
        GetShipInfo(shipId).WaitCollectProfit = 0;
        SetDataModified();
    }

    public void SetShipProfitNextBalanceTime(int shipId, long time)
    {
        GetShipInfo(shipId).NextProfitBalanceTime = time;
        SetDataModified();
    }

    public void UpgradeShipLevel(int shipId)
    {
        GetShipInfo(shipId).Level++;
        SetDataModified();
    }

    /// <summary>
    /// A captain puts his ship in AutoMode; a ship whose profit waits sails on at once. A first
    /// mate's double profit is read from SailorModel.
    /// </summary>
    public void EmploySailor(int npcId)
    {
        NPC npc = ConfigLoader.Instance.NpcConfig.GetNPCConfig(npcId);
        if (npc.role != ESailorRole.CAPTAIN)
        {
            return;
        }
        ShipInfo ship = GetShipInfo(npc.ownerShip);
        ship.AutoMode = true;
        if (ship.Status == EShipStatus.SAILING && ship.NextProfitBalanceTime == 0)
        {
            ship.NextProfitBalanceTime = HEUtils.GetTimeStamp(true) + ConfigLoader.Instance.ShipConfig.GetShipConfig(ship.ShipId).profitIntervalTime;
        }
        SetDataModified();
    }

    /// <summary>
    /// A ship not built yet whose level the main ship has reached and whose price the cash covers.
    /// </summary>
    public bool HasShipCanBuild()
    {
        int level = MainShipModel.Instance.MainShipInfo.Level;
        long cash = UserInfoModel.Instance.UserInfo.Cash;
        foreach (SingleShipConfig config in ConfigLoader.Instance.ShipConfig.ItemList)
        {
            if (!config.IsMainShip && config.needLevel <= level && config.price <= cash && !ShipExist(config.id))
            {
                return true;
            }
        }
        return false;
    }

    public bool HasShipInBuilding()
    {
        return m_ShipList.Exists(ship => ship.Status == EShipStatus.BUILDING);
    }

    public int CurrentUnlockedShipNum()
    {
        return m_ShipList.Count;
    }

    public int TotalShipNum()
    {
        return ConfigLoader.Instance.ShipConfig.SubShipNum;
    }

    /// <summary>
    /// Cash a second of the fleet's sailing ships.
    /// </summary>
    public double GetAllShipEarnSpeed()
    {
        double speed = 0;
        foreach (ShipInfo ship in m_ShipList)
        {
            if (ship.Status == EShipStatus.SAILING)
            {
                speed += ship.EarnSpeed;
            }
        }
        return speed;
    }
}
