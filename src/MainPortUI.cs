/*
 * Port list panel that pages through areas and lists the ports of the area being shown.
 * BeforeShowUI and ArrowClick both rebuild three things from config and model data: the area name,
 * the port rows and the prestige counter. Then they pass the selected port to
 * PortIconDrawer.LocationPort. DisplayAreaPortList resets the selection to the first reached port,
 * and PortItem rows later change it through ChangeSelectedPortItem when clicked. The prestige
 * button's visibility follows the TitleTab function flag while the panel is enabled, and its tip
 * marker follows the area's acceptable invest awards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainPortUI : BaseUI
{
    [SerializeField]
    private Text m_AreaName;

    [SerializeField]
    private Button m_ArrowLeft;

    [SerializeField]
    private Button m_ArrowRight;

    [SerializeField]
    private Button m_BtnAreaPrestige;

    [SerializeField]
    private RectTransform m_PortListContent;         //  港口列表

    [SerializeField]
    private GameObject m_PortItemPrefab;

    [SerializeField]
    private GameObject m_MisteryPortItemPrefab;

    [SerializeField]
    private GameObject m_PrestigeCanAcceptTip;


    /// <summary>
    /// Area id being shown; 0 means none chosen yet, and BeforeShowUI replaces only that initial 0
    /// with 1, so later reopenings keep the last area.
    /// </summary>
    private int m_CurrentShowArea;
    /// <summary>
    /// Id of the highlighted port row, or 0 when the shown area has no reached port; rows are named
    /// "port_" plus their id, which is how ChangeSelectedPortItem finds the old row.
    /// </summary>
    private int m_CurrentSelectedPortId;

    public RectTransform BtnAreaPrestige
    {
        get
        {
            return m_BtnAreaPrestige.GetComponent<RectTransform>();
        }
    }

    [SerializeField]
    private Text m_TextPrestigeInfo;


    private void Start()
    {
        m_ArrowLeft.onClick.AddListener(() =>
            {
                ArrowClick(false);
            });
        m_ArrowRight.onClick.AddListener(() =>
            {
                ArrowClick();
            });
        m_BtnAreaPrestige.onClick.AddListener(() =>
        {
            UIManager.Instance.ShowUI(EUIType.AREA_PORT_PRESTIGE_WINDOW, m_CurrentShowArea);
        });

        // Refreshes the claimable-award marker whenever the area model raises the invest-award
        // event.
        AreaModel.RegisterEventListener<AreaModel, EAreaModelEvent>(EAreaModelEvent.AREA_PORT_INVEST_AWARD_CAN_ACCEPT, AreaInvestAwardCanAccept);
    }


    private void AreaInvestAwardCanAccept()
    {
        AreaInfo areaInfo = AreaModel.Instance.GetAreaInfo(m_CurrentShowArea);
        // The marker is visible only while the shown area still has prestige levels waiting to be
        // accepted.
        m_PrestigeCanAcceptTip.SetActive(areaInfo.investCanAcceptPrestigeLevels.Count > 0);
    }


    protected override void BeforeShowUI(params object[] args)
    {
        if (m_CurrentShowArea == 0)
        {
            m_CurrentShowArea = 1;
        }
        ShowPortListInArea();

        ShowPrestigeData();
    }


    protected override void AfterShowUI(params object[] args)
    {
        // Runs after showing so the drawer receives the port that DisplayAreaPortList picked
        // during BeforeShowUI.
        HESingleton<PortIconDrawer>.Instance.LocationPort(m_CurrentSelectedPortId);
    }


    private void ArrowClick(bool next = true)
    {
        if (next)   ++m_CurrentShowArea;
        else    --m_CurrentShowArea;
        AreaConfig areaConfig = ConfigLoader.Instance.AreaConfig;       //  配表数据

        // Wraps around the configured id range: with MinAreaId 1 and MaxAreaId 4, stepping left
        // from 1 gives 0 and becomes 4, and stepping right from 4 gives 5 and becomes 1.
        m_CurrentShowArea = m_CurrentShowArea < areaConfig.MinAreaId ? areaConfig.MaxAreaId : m_CurrentShowArea;
        m_CurrentShowArea = m_CurrentShowArea > areaConfig.MaxAreaId ? areaConfig.MinAreaId : m_CurrentShowArea;

        //  找到一个不是 “锁” 也不是 “未打开” 的港口，那么这个区域可点击
        if (ConfigLoader.Instance.PortConfig.AllPortLockedOrUnreachedInArea(m_CurrentShowArea))
        {
            // Steps again in the same direction to skip an area with no usable port, so moving
            // right from area 2 past an all-locked area 3 lands on area 4.
            ArrowClick(next);
        }
        else
        {
            ShowPortListInArea();
            ShowPrestigeData();
            HESingleton<PortIconDrawer>.Instance.LocationPort(m_CurrentSelectedPortId);
        }
    }


    //  显示某个区域里所有港口
    private void ShowPortListInArea()
    {
        ChangeAreaName();
        DisplayAreaPortList();
    }

    //  设置切换区域显示时，同时获取当前区域威望信息
    public void ShowPrestigeData()
    {
        // AreaList is looked up by area id, so an entry must exist for every id the arrows can
        // reach.
        Area selectAreaInfo = ConfigLoader.Instance.AreaConfig.AreaList[m_CurrentShowArea];
        int allPrestigeAwardNum = selectAreaInfo.GetTotalPrestigeAwardNumForInvest();
        int acceptedPrestigeAwardNum = AreaModel.Instance.GetAreaAcceptedPrestigeNum(m_CurrentShowArea);
        m_TextPrestigeInfo.text = string.Format("{0}/{1}", acceptedPrestigeAwardNum, allPrestigeAwardNum);
        // Also refreshes the award marker, since it depends on the same area.
        AreaInvestAwardCanAccept();
    }


    //  地区名
    private void ChangeAreaName()
    {
        string areaName = ConfigLoader.Instance.AreaConfig.AreaList[m_CurrentShowArea].Name;
        m_AreaName.text = areaName;
    }


    //  显示区域港口
    private void DisplayAreaPortList()
    {
        // Cleared first so the loop below selects the first reached port in config order.
        m_CurrentSelectedPortId = 0;
        VoyageTools.ClearChildrenImmediate(m_PortListContent);
        List<SinglePortConfig> areaPortList = ConfigLoader.Instance.PortConfig.GetPortListByArea(m_CurrentShowArea);
        int misteryPortNum = 0;
        PortModel portModel = PortModel.Instance;
        foreach (SinglePortConfig portConfig in areaPortList)
        {
            // Unreached ports are only counted and are added after all reached ports as mystery
            // rows; for example, 5 ports with 2 unreached give 3 named rows followed by 2 mystery
            // rows.
            if (!portModel.GetPortInfo(portConfig.id).Reached)
            {
                ++misteryPortNum;
                continue;
            }
            if (m_CurrentSelectedPortId == 0)   m_CurrentSelectedPortId = portConfig.id;
            CreatePortItem(portConfig);
        }

        for (int i = 0; i < misteryPortNum; i++)
        {
            CreatePortItem();
        }
    }


    //  生成港口列表Item
    private void CreatePortItem(SinglePortConfig portConfig = null)
    {
        GameObject portItemObj = null;
        if (portConfig != null)
        {
            portItemObj = Instantiate(m_PortItemPrefab);
            // Tells the row whether it is the selected one, which decides whether it starts with
            // the highlighted frame.
            portItemObj.GetComponent<PortItem>().Initialize(portConfig.id, m_CurrentSelectedPortId == portConfig.id);
        }
        else
        {
            portItemObj = Instantiate(m_MisteryPortItemPrefab);
        }
        // Passing false keeps the prefab's local layout values rather than its world position
        // inside the list.
        portItemObj.GetComponent<Transform>().SetParent(m_PortListContent, false);
    }


    public void ChangeSelectedPortItem(int portId)
    {
        // Removes the highlight from the previously selected row, found by its "port_" name; the
        // clicked row has already highlighted itself.
        if (m_CurrentSelectedPortId != 0)
        {
            Transform currentPortTransform = m_PortListContent.Find("port_" + m_CurrentSelectedPortId);
            if (currentPortTransform != null)
            {
                currentPortTransform.GetComponent<PortItem>().CancelSelected();
            }
        }
        m_CurrentSelectedPortId = portId;
    }


    //  更新“查看区域声望”按钮
    private void UpdateAreaPrestigeBtn()
    {
        // The button is shown only while the TitleTab function is available to the user.
        m_BtnAreaPrestige.gameObject.SetActive(UserInfoModel.Instance.IsFunctionAvailable(EFunction.TitleTab));
    }


    private void OnEnable()
    {
        UpdateAreaPrestigeBtn();
        // Listens for function-list changes only while enabled; OnDisable removes the same
        // handler.
        UserInfoModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.FUNCTIONLIST_CHANGED, UpdateAreaPrestigeBtn);
    }


    private void OnDisable()
    {
        UserInfoModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.FUNCTIONLIST_CHANGED, UpdateAreaPrestigeBtn);
    }
}
