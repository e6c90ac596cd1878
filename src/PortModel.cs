using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's record of every port of PortConfig: reached, explored, its treasure and the
/// investment in its speciality. An investment runs until InvestSpecialtyEndTime (ms, the
/// level's CD after it starts); Update then raises the invest level.
/// </summary>
public class PortModel : AbstractModel
{
    [SerializeField]
    private List<PortInfo> m_PortList = new List<PortInfo>();

    public PortModel()
    {
    }

    //默认实现
    public static PortModel Instance
    {
        get
        {
            return GetInstance<PortModel>();
        }
    }

    #region Overrides of AbstractModel
    /// <summary>
    /// Every port of the config gets its info, so a new game and a port added to the config both
    /// start unreached.
    /// </summary>
    public override void AfterLoad()
    {
        if (m_PortList == null)
        {
            m_PortList = new List<PortInfo>();
        }
        foreach (SinglePortConfig port in ConfigLoader.Instance.PortConfig.ItemList)
        {
            if (GetPortInfo(port.id) == null)
            {
                m_PortList.Add(new PortInfo { PortId = port.id });
                SetDataModified();
            }
        }
    }

    public override void OnApplicationPause(bool paused) { }

    public override void Update()
    {
        long now = HEUtils.GetTimeStamp(false);
        foreach (PortInfo info in m_PortList)
        {
            if (info.Investing() && now >= info.InvestSpecialtyEndTime)
            {
                InvestComplete(info);
            }
        }
    }
    #endregion

    public PortInfo GetPortInfo(int portId)
    {
        return m_PortList.Find(info => info.PortId == portId);
    }

    public void ReachedPort(int portId)
    {
        GetPortInfo(portId).Reached = true;
        SetDataModified();
    }

    public void AddPortExploreTimes(int portId)
    {
        GetPortInfo(portId).ExploreTimes++;
        SetDataModified();
    }

    public void AddPortTotalDiamonds(int portId, long diamonds)
    {
        GetPortInfo(portId).TotalDiamonds += (int)diamonds;
        SetDataModified();
    }

    public bool HasGotTreasure(int portId)
    {
        return GetPortInfo(portId).GotTreasure;
    }

    /// <summary>
    /// The treasure is found once; the explore screen and its confirm window both report it.
    /// </summary>
    public void SetHasGotTreasure(int portId)
    {
        PortInfo info = GetPortInfo(portId);
        if (info.GotTreasure)
        {
            return;
        }
        info.GotTreasure = true;
        SetDataModified();
        DispatchEvent(EPortModelEvent.EXPLORED_PORT_TREASURE);
    }

    /// <summary>
    /// Starts the investment of the next level (the caller pays); it completes after that level's
    /// CD.
    /// </summary>
    public void InvitePortSpeciality(int portId)
    {
        PortInfo info = GetPortInfo(portId);
        int specialtyId = ConfigLoader.Instance.PortConfig.GetPortConfig(portId).specialtyId;
        Speciality.InvestLevelInfo levelInfo = ConfigLoader.Instance.SpecialityConfig.GetSpecialityConfig(specialtyId).GetSpecialtyInfoByLevel(info.InvestLevel + 1);
        info.InvestSpecialtyEndTime = HEUtils.GetTimeStamp(false) + levelInfo.CD * 1000L;
        SetDataModified();
        DispatchEvent(EPortModelEvent.INVEST_PORT);
    }

    /// <summary>
    /// Completes the investment running at the main ship's port now.
    /// </summary>
    public void FinishCurrentInvestDirectly()
    {
        PortInfo info = GetPortInfo(MainShipModel.Instance.MainShipInfo.CurrentPort);
        if (info.Investing())
        {
            InvestComplete(info);
        }
    }

    private void InvestComplete(PortInfo info)
    {
        info.InvestLevel++;
        info.InvestSpecialtyEndTime = 0;
        SetDataModified();
        AreaModel.Instance.PortInvestComplete(info.PortId, info.InvestLevel);
        DispatchEvent(EPortModelEvent.PORT_INVEST_COMPLETE);
    }

    /// <summary>
    /// The profit addition (percent) of all invested ports together.
    /// </summary>
    public int GetProfitAdditionValue()
    {
        int addition = 0;
        foreach (PortInfo info in m_PortList)
        {
            addition += info.ProfitAddition;
        }
        return addition;
    }

    /// <summary>
    /// Ports of the area with an invest star; with investing, a star being invested counts too.
    /// </summary>
    public int CurrentInvestedPortNum(int areaId, bool investing)
    {
        int count = 0;
        foreach (SinglePortConfig port in ConfigLoader.Instance.PortConfig.GetPortListByArea(areaId))
        {
            PortInfo info = GetPortInfo(port.id);
            if (info.InvestLevel > 0 || (investing && info.Investing()))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// A reached port for a launched fleet ship; before any port is reached, the main ship's port.
    /// </summary>
    public int RandomOneReachedPort()
    {
        List<PortInfo> reached = m_PortList.FindAll(info => info.Reached);
        if (reached.Count == 0)
        {
            return MainShipModel.Instance.MainShipInfo.CurrentPort;
        }
        return reached[Random.Range(0, reached.Count)].PortId;
    }

    public int CurrentReachedPortNum()
    {
        return m_PortList.FindAll(info => info.Reached).Count;
    }

    public int CurrentGotTreasurePortNum()
    {
        return m_PortList.FindAll(info => info.GotTreasure).Count;
    }

    public int TotalPortNum()
    {
        return ConfigLoader.Instance.PortConfig.ItemList.Count;
    }
}
