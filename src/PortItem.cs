/*
 * One row of the port list for a reached port. Initialize must run first: it loads the port config
 * and names the object "port_" plus the id so MainPortUI can find it. It also picks the normal or
 * selected frame and fills in the invest status, explore flag, sail time, profit and sail button
 * from the port, ship and config models. Clicking an unselected row passes the port to the drawer,
 * highlights the row and reports it to MainPortUI, which clears the previous row through
 * CancelSelected. The sail button starts the main ship's voyage to this port and returns to the
 * main UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PortItem : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Image m_ImgExploreFlag; //  探索旗帜图片

    [SerializeField]
    private Text m_TextName;        //  地点名字

    [SerializeField]
    private Text m_TextProfit;      //  航程收益
    

    [SerializeField]
    private Text m_TextSailCostTime;    //  航程用时

    [SerializeField]
    private Text m_TextShipStatusTip;   //  当状态不是IDLE时，提示玩家

    [SerializeField]
    private Button m_BtnSail;           //  出发

    /// <summary>
    /// Index 0 is shown when the port's treasure has been taken, index 1 otherwise.
    /// </summary>
    [SerializeField]
    private Sprite[] m_ExploreFlagSprite;

    [SerializeField]
    private Sprite[] m_ItemBackgroundFrameSprite = new Sprite[2];     //  Item背景 0 --> 正常， 1 --> 选中

    [SerializeField]
    private RectTransform m_InvestLevelStarContent;

    [SerializeField]
    private Text m_TextInvestStatus;    //  投资状态


    /// <summary>
    /// Image on the row's own object, cached by Initialize; the click handler and CancelSelected
    /// swap its sprite.
    /// </summary>
    private Image m_ItemBackgroundFrame;

    private int m_PortId;
    private SinglePortConfig m_PortConfig;
    /// <summary>
    /// Highlight state, used so clicks on the already selected row do nothing.
    /// </summary>
    private bool m_Selected;

    public void Initialize(int portId, bool selected = false)
    {
        m_PortId = portId;
        m_PortConfig = ConfigLoader.Instance.PortConfig.GetPortConfig(portId);
        m_TextName.text = m_PortConfig.Name;
        gameObject.name = "port_" + portId;
        m_ItemBackgroundFrame = gameObject.GetComponent<Image>();
        m_Selected = selected;
        m_ItemBackgroundFrame.sprite = m_Selected ? m_ItemBackgroundFrameSprite[1] : m_ItemBackgroundFrameSprite[0];

        ShowPortInvestInfo();

        ShowExploreInfo();

        ShowSailCostTime();

        ShowSailBtn();
    }


    public void OnPointerClick(PointerEventData eventData)
    {
        // An already selected row ignores the click, so the drawer and panel are not notified
        // again.
        if (m_Selected) return;
        HESingleton<PortIconDrawer>.Instance.LocationPort(m_PortId);
        m_ItemBackgroundFrame.sprite = m_ItemBackgroundFrameSprite[1];
        // MainPortUI clears the old row before storing this id, which keeps a single row
        // highlighted.
        UIManager.Instance.MainPortUI.ChangeSelectedPortItem(m_PortId);
        m_Selected = true;
    }

    public void CancelSelected()
    {
        m_ItemBackgroundFrame.sprite = m_ItemBackgroundFrameSprite[0];
        m_Selected = false;
    }


    //  港口投资情况
    private void ShowPortInvestInfo()
    {
        PortInfo portInfo = PortModel.Instance.GetPortInfo(m_PortId);
        int curInvestLevel = portInfo.InvestLevel;
        int specialityId = ConfigLoader.Instance.PortConfig.GetPortConfig(m_PortId).specialtyId;
        int specialityMaxLevel = ConfigLoader.Instance.SpecialityConfig.GetSpecialityConfig(specialityId).InvestMaxTimes;
        UIManager.Instance.CreateInvestLevelStarList(m_PortId, m_InvestLevelStarContent);

        // An investment in progress takes priority over every level-based text.
        if (portInfo.Investing())
        {
            m_TextInvestStatus.text = HESingleton<Localizatron>.Instance.Translate("port_invest_ing");
        }
        else
        {
            // The maximum is checked before zero, so a level of 2 with InvestMaxTimes 5 falls
            // through to the partial text, which receives "2" and "5" as its level and maxLevel
            // parameters.
            if (specialityMaxLevel == curInvestLevel)
            {
                m_TextInvestStatus.text = HESingleton<Localizatron>.Instance.Translate("port_invest_all");
            }
            else if (curInvestLevel == 0)
            {
                m_TextInvestStatus.text = HESingleton<Localizatron>.Instance.Translate("port_invest_none");
            }
            else
            {
                m_TextInvestStatus.text = HESingleton<Localizatron>.Instance.Translate("port_invest_part", new string[] { "level", "maxLevel" }, new string[] { curInvestLevel.ToString(), specialityMaxLevel.ToString() });
            }
        }

    }


    //  显示探险信息
    private void ShowExploreInfo()
    {
        bool gotTreasure = PortModel.Instance.HasGotTreasure(m_PortId);
        if (gotTreasure)
        {
            m_ImgExploreFlag.transform.Find("TextStatus").GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("keyExplored");
            m_ImgExploreFlag.sprite = m_ExploreFlagSprite[0];
        }
        else
        {
            m_ImgExploreFlag.transform.Find("TextStatus").GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("keyUnexplored");
            m_ImgExploreFlag.sprite = m_ExploreFlagSprite[1];
        }
    }


    //  显示航行信息
    private void ShowSailCostTime()
    {
        MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;
        // Time and profit are hidden for the port the ship is docked at and whenever the ship is
        // not idle.
        if (shipInfo.CurrentPort == m_PortId || shipInfo.Status != EShipStatus.IDLE)
        {
            m_TextProfit.gameObject.SetActive(false);
            m_TextSailCostTime.gameObject.SetActive(false);
            return;
        }
        // Route from the ship's current port to this one, used only for the time and profit
        // estimates.
        RouteInfo route = new RouteInfo(shipInfo.GetShipId(), EShipType.MAIN_SHIP, shipInfo.CurrentPort, m_PortId, ERouteType.NORMAL);
        long totalTime = shipInfo.CalculateSailTime(route);
        m_TextSailCostTime.gameObject.SetActive(true);
        m_TextSailCostTime.text = HEUtils.GetShortTimeString(totalTime);

        m_TextProfit.gameObject.SetActive(true);
        double profit = shipInfo.CalculateSailProfit(route);
        string profitStr = VoyageTools.GetFormatNum(profit, false);
        m_TextProfit.text = profitStr;
    }


    //  显示出发按钮
    private void ShowSailBtn()
    {
        MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;
        switch (shipInfo.Status)
        {
            // These three voyage states share the same sailing tip.
            case EShipStatus.SAILING:
            case EShipStatus.SAIL_COMPLETE:
            case EShipStatus.SAIL_PIRATE_ATTACK:
                m_BtnSail.gameObject.SetActive(false);
                m_TextShipStatusTip.gameObject.SetActive(true);
                m_TextShipStatusTip.text = HESingleton<Localizatron>.Instance.Translate("keySailing");
                break;
            case EShipStatus.EXPLORING:
                m_BtnSail.gameObject.SetActive(false);
                m_TextShipStatusTip.gameObject.SetActive(true);
                m_TextShipStatusTip.text = HESingleton<Localizatron>.Instance.Translate("keyExploring");
                break;
            default:
                // Idle or any other status: the sail button is offered for every port except the
                // one the ship is in.
                int currentPort = shipInfo.CurrentPort;
                if (currentPort == m_PortId)
                {
                    m_BtnSail.gameObject.SetActive(false);
                    m_TextShipStatusTip.gameObject.SetActive(true);
                    m_TextShipStatusTip.text = HESingleton<Localizatron>.Instance.Translate("keyCurrentParkPort");
                }
                else
                {
                    m_BtnSail.gameObject.SetActive(true);
                    m_TextShipStatusTip.gameObject.SetActive(false);
                    m_BtnSail.onClick.AddListener(() =>
                    {
                        // The route is built when clicked, using the ship's current port at that
                        // moment, and gets the configured distance for the main-ship type before
                        // StartSail.
                        RouteInfo route = new RouteInfo(shipInfo.GetShipId(), EShipType.MAIN_SHIP, shipInfo.CurrentPort, m_PortId, ERouteType.NORMAL);
                        route.TotalDistance = ConfigLoader.Instance.PortDistanceConfig.GetPortDistance(route.ShipType, shipInfo.CurrentPort, m_PortId);
                        MainShipModel.Instance.StartSail(route);
                        // After the voyage starts, the port panel hides, the menu switches to
                        // index 0, and the main UI is shown with the sailing status.
                        UIManager.Instance.MainPortUI.HideUI();
                        MainMenuUI.Instance.ChangeCurrentMenu(0);
                        UIManager.Instance.ShowUI(EUIType.MAIN_UI);
                        UIManager.Instance.MainUI.MainShipStatusChange(EShipStatus.SAILING, true);
                    });
                }
                break;
        }
    }
}
