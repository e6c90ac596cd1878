using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Draws the incidents at sea while the sailing screen is shown. A lottery whose tapCheck is set
/// draws on each tap of the sea, one with a loopCheck every loopCheck seconds of sailing; the
/// lotteries are tried by priority, and the first that draws an incident ends the turn. A lottery
/// draws among the incidents of its name that pass their limits, by weight, and remainWeight is the
/// weight of no incident. A lottery is named after the function that unlocks it.
/// </summary>
public class SailingIncidentManager : MonoBehaviour
{
    public static SailingIncidentManager Instance;

    private SailingIncidentConfig m_IncidentConfig;
    private SailingIncidentLotteryConfig m_LotteryConfig;
    private SailingIncidentParamConfig m_ParamConfig;
    private Dictionary<EEvent, SailingIncidentController> m_Controllers;
    private bool m_SailUIShown;
    private float m_LoopTime;

    public SailingIncidentConfig IncidentConfig
    {
        get { return m_IncidentConfig; }
    }

    public SailingIncidentParamConfig ParamConfig
    {
        get { return m_ParamConfig; }
    }

    /// <summary>
    /// The configs are loaded and the controllers made on first use, once ConfigLoader has started.
    /// </summary>
    private Dictionary<EEvent, SailingIncidentController> Controllers
    {
        get
        {
            if (m_Controllers == null)
            {
                m_IncidentConfig = ConfigLoader.Instance.LoadConfig<SailingIncidentConfig>();
                m_LotteryConfig = ConfigLoader.Instance.LoadConfig<SailingIncidentLotteryConfig>();
                m_ParamConfig = ConfigLoader.Instance.LoadConfig<SailingIncidentParamConfig>();
                m_Controllers = new Dictionary<EEvent, SailingIncidentController>();
                SailingIncidentController[] controllers = {
                    new GoldBoxIncidentController(),
                    new DiamondBoxIncidentController(),
                    new DiamondIslandIncidentController(),
                    new DashIncidentController(),
                    new SpeedUpIncidentController(),
                    new StormIncidentController(),
                    new PirateIncidentController()
                };
                foreach (SailingIncidentController controller in controllers)
                {
                    m_Controllers.Add(controller.eventName, controller);
                }
            }
            return m_Controllers;
        }
    }

    private NormalSailing NormalSailing
    {
        get { return UIManager.Instance.MainUI.Sail.NormalSailing; }
    }

    void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (!m_SailUIShown || MainShipModel.Instance.MainShipInfo.Status != EShipStatus.SAILING || MainShipModel.Instance.IsSailBlock())
        {
            return;
        }
        float last = m_LoopTime;
        m_LoopTime += Time.deltaTime;
        foreach (SailingIncidentLotteryInfo lottery in m_LotteryConfig.ItemList)
        {
            // A loop lottery draws each time the sailing time passes a multiple of its loopCheck.
            if (lottery.loopCheck > 0 && (int)(m_LoopTime / lottery.loopCheck) > (int)(last / lottery.loopCheck) && Draw(lottery))
            {
                return;
            }
        }
    }

    /// <summary>
    /// The sailing screen opens in its normal view unless a storm or a pirate attack goes on; Restore
    /// brings back one that the route keeps.
    /// </summary>
    public void SailUIShow()
    {
        m_SailUIShown = true;
        NormalSailing.OnSeaTap.AddListener(OnSeaTap);
        if (!IsInIncidentProgress(EEvent.STORM_EVENT) && !IsInIncidentProgress(EEvent.PIRATE_ATTACK_EVENT))
        {
            NormalSailing.SwitchNormalView();
        }
        foreach (SailingIncidentController controller in Controllers.Values)
        {
            controller.Enable();
        }
    }

    public void SailUIHide()
    {
        m_SailUIShown = false;
        NormalSailing.OnSeaTap.RemoveListener(OnSeaTap);
        foreach (SailingIncidentController controller in Controllers.Values)
        {
            controller.Disable();
        }
    }

    private void OnSeaTap(Vector2 screenPoint)
    {
        foreach (SailingIncidentLotteryInfo lottery in m_LotteryConfig.ItemList)
        {
            if (lottery.tapCheck && Draw(lottery))
            {
                return;
            }
        }
    }

    /// <summary>
    /// Nothing is drawn while the lottery's function is locked or the voyage stands.
    /// </summary>
    private bool Draw(SailingIncidentLotteryInfo lottery)
    {
        EFunction function = (EFunction)Enum.Parse(typeof(EFunction), lottery.lotteryName);
        if (MainShipModel.Instance.IsSailBlock() || !UserInfoModel.Instance.IsFunctionAvailable(function))
        {
            return false;
        }
        List<SailingIncidentInfo> candidates = m_IncidentConfig.ItemList.FindAll(info => info.lotteryName == lottery.lotteryName && Controllers[info.eventName].DoValidate());
        // With weights 25 and 15 and a remainWeight of 30, 0-24 draws the first, 25-39 the second
        // and 40-69 nothing.
        int rand = UnityEngine.Random.Range(0, lottery.remainWeight + candidates.Sum(info => info.weight));
        foreach (SailingIncidentInfo info in candidates)
        {
            rand -= info.weight;
            if (rand < 0)
            {
                TriggerIncidentEvent(info.eventName);
                return true;
            }
        }
        return false;
    }

    public void TriggerIncidentEvent(EEvent eventName)
    {
        Controllers[eventName].Trigger();
    }

    public void EndIncidentEvent(EEvent eventName)
    {
        Controllers[eventName].End();
    }

    public bool IsInIncidentProgress(EEvent eventName)
    {
        return Controllers[eventName].InProgress;
    }

    public SailingIncidentController GetController(EEvent eventName)
    {
        return Controllers[eventName];
    }
}
