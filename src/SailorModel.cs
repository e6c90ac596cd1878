using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The captains and first mates of NpcConfig. A sailor is unlocked by the treasures he needs and,
/// when he asks for it (inviteFriend 1), by a friend's help or diamonds; then he can be employed.
/// </summary>
public class SailorModel : AbstractModel
{
    [SerializeField]
    private List<SailorInfo> m_SailorList = new List<SailorInfo>();

    public SailorModel()
    {
    }

    //默认实现
    public static SailorModel Instance
    {
        get
        {
            return GetInstance<SailorModel>();
        }
    }

    #region Overrides of AbstractModel
    public override void AfterLoad()
    {
        if (m_SailorList == null)
        {
            m_SailorList = new List<SailorInfo>();
        }
        foreach (NPC npc in ConfigLoader.Instance.NpcConfig.ItemList)
        {
            if (GetSailorInfo(npc.id) == null)
            {
                m_SailorList.Add(new SailorInfo { SailorId = npc.id });
                SetDataModified();
            }
        }
        RegisterEventListener<PortModel, EPortModelEvent>(EPortModelEvent.EXPLORED_PORT_TREASURE, CheckSailorCanEmploy);
    }

    public override void OnApplicationPause(bool paused) { }

    public override void Update() { }
    #endregion

    /// <summary>
    /// Every treasure the sailor needs is found, and the friend condition, if he has one, is met by
    /// a friend's help or diamonds.
    /// </summary>
    public static bool SailorUnlockConditionReached(int sailorId)
    {
        NPC npc = ConfigLoader.Instance.NpcConfig.GetNPCConfig(sailorId);
        foreach (int goodsId in npc.AfterParseDependentGoods)
        {
            int portId = ConfigLoader.Instance.RumourConfig.GetPortConfigByGoodsId(goodsId).id;
            if (!PortModel.Instance.HasGotTreasure(portId))
            {
                return false;
            }
        }
        if (npc.inviteFriend == 1)
        {
            SailorInfo info = Instance.GetSailorInfo(sailorId);
            return info.CostDimaondUnlock || !string.IsNullOrEmpty(info.HelpUnlockFriendId);
        }
        return true;
    }

    public SailorInfo GetSailorInfo(int sailorId)
    {
        return m_SailorList.Find(info => info.SailorId == sailorId);
    }

    /// <summary>
    /// The ship's captain or first mate; null when the ship has none in that role.
    /// </summary>
    public SailorInfo GetShipSailorInfo(int shipId, ESailorRole role)
    {
        NPC npc = ConfigLoader.Instance.NpcConfig.GetShipCaptainOrFirstmate(shipId, role);
        if (npc == null)
        {
            return null;
        }
        return GetSailorInfo(npc.id);
    }

    public bool SailorEmployed(int npcId)
    {
        return GetSailorInfo(npcId).EmployedTime > 0;
    }

    /// <summary>
    /// Employs the sailor now (ms); ShipModel.EmploySailor has already put him aboard.
    /// </summary>
    public void Employ(int npcId)
    {
        GetSailorInfo(npcId).EmployedTime = HEUtils.GetTimeStamp(false);
        SetDataModified();
        DispatchEvent(ESailorModelEvent.EMPLOY_NPC);
    }

    /// <summary>
    /// Diamonds (paid by the caller) stand for the friend's help; the sailor's condition list is
    /// refreshed as for a friend's acceptance.
    /// </summary>
    public void CostDiamondUnlockSailor(int npcId)
    {
        GetSailorInfo(npcId).CostDimaondUnlock = true;
        SetDataModified();
        DispatchEvent(ESailorModelEvent.FRIEND_ACCEPT_UNLOCK_REQUEST);
        CheckSailorCanEmploy();
    }

    /// <summary>
    /// A friend accepted the request to help unlock the sailor (the answer to
    /// PushMessageType.REQUEST_FRIEND_UNLOCK_NPC); the first friend's help counts.
    /// </summary>
    public void FriendAcceptUnlockRequest(int npcId, string friendId, string friendName, string friendHeadUrl)
    {
        SailorInfo info = GetSailorInfo(npcId);
        if (info.CostDimaondUnlock || !string.IsNullOrEmpty(info.HelpUnlockFriendId))
        {
            return;
        }
        info.HelpUnlockFriendId = friendId;
        info.HelpUnlockFriendName = friendName;
        info.HelpUnlockFriendHeadUrl = friendHeadUrl;
        SetDataModified();
        DispatchEvent(ESailorModelEvent.FRIEND_ACCEPT_UNLOCK_REQUEST);
        CheckSailorCanEmploy();
    }

    /// <summary>
    /// Announces that a sailor not yet employed now meets his unlock condition.
    /// </summary>
    private void CheckSailorCanEmploy()
    {
        foreach (NPC npc in ConfigLoader.Instance.NpcConfig.ItemList)
        {
            if (!SailorEmployed(npc.id) && SailorUnlockConditionReached(npc.id))
            {
                DispatchEvent(ESailorModelEvent.NPC_CAN_EMPLOY);
                return;
            }
        }
    }

    public int EmployedSailorNum()
    {
        return m_SailorList.FindAll(info => info.EmployedTime > 0).Count;
    }

    public int TotalSailorNum()
    {
        return ConfigLoader.Instance.NpcConfig.ItemList.Count;
    }
}
