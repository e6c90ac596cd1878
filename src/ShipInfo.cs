using System;
using System.Collections.Generic;

/// <summary>
/// A ship of the player: the main ship (MainShipInfo) or a fleet ship. Saved fields hold its state;
/// speed, prices and profits are worked out from the configs on every read.
/// </summary>
[Serializable]
public class ShipInfo
{
    // Profit times of the route types beside NORMAL and NEW; a won race earns four times.
    private const float SHORT_TRADE_PROFIT_TIMES = 1.5f;
    private const float LONG_TRADE_PROFIT_TIMES = 2f;
    private const float RACE_SUCCESS_PROFIT_TIMES = 4f;

    public int ShipId;
    public EShipType ShipType;
    public int Level;
    public EShipStatus Status;
    public int CurrentPort;
    public RouteInfo CurrentRoute;
    public List<RouteInfo> RouteList = new List<RouteInfo>();

    /// <summary>
    /// Fleet ship: a captain collects its profit by himself.
    /// </summary>
    public bool AutoMode;

    /// <summary>
    /// Fleet ship: the end of its build, in seconds.
    /// </summary>
    public long BuildEndTime;

    /// <summary>
    /// Fleet ship: the next profit balance, in seconds; 0 while a profit waits to be collected.
    /// </summary>
    public long NextProfitBalanceTime;

    public long WaitCollectProfit;

    public ShipInfo()
    {
    }

    public ShipInfo(int shipId, EShipType shipType, int level)
    {
        ShipId = shipId;
        ShipType = shipType;
        Level = level;
    }

    public int GetShipId()
    {
        return ShipId;
    }

    private SingleShipConfig Config
    {
        get { return ConfigLoader.Instance.ShipConfig.GetShipConfig(ShipId); }
    }

    public float Speed
    {
        get { return Config.speed; }
    }

    /// <summary>
    /// The main ship's load at its level: the cash a unit of distance earns.
    /// </summary>
    public float Load
    {
        get { return ConfigLoader.Instance.UserLevelConfig.GetLevelConfig(Level).load; }
    }

    /// <summary>
    /// The speed against the index-th main ship of the config: the first main ship sails at 1.
    /// </summary>
    public float GetSpeedUps(int index)
    {
        foreach (SingleShipConfig config in ConfigLoader.Instance.ShipConfig.ItemList)
        {
            if (config.IsMainShip && index-- == 0)
            {
                return Speed / config.speed;
            }
        }
        return 1f;
    }

    /// <summary>
    /// Cash to upgrade a fleet ship from its level to the next.
    /// </summary>
    public long UpgradePrice
    {
        get { return LevelValue(Config.upgradePrice, Level); }
    }

    /// <summary>
    /// Diamonds that finish the build at once, as many as the rest of the build time costs.
    /// </summary>
    public long CompleteBuildPrice
    {
        get { return VoyageTools.CalaulateDiamondsCost(Math.Max(0L, BuildEndTime * 1000 - HEUtils.GetTimeStamp(false))); }
    }

    /// <summary>
    /// A fleet ship's profit of one interval: the config's profit at its level, doubled by an
    /// employed first mate.
    /// </summary>
    public long OneTimeProfit
    {
        get
        {
            double profit = LevelValue(Config.profit, Level) * ProfitTimes();
            SailorInfo firstMate = SailorModel.Instance.GetShipSailorInfo(ShipId, ESailorRole.FIRST_MATE);
            if (firstMate != null && firstMate.EmployedTime > 0)
            {
                profit *= 2;
            }
            return Convert.ToInt64(Math.Floor(profit));
        }
    }

    /// <summary>
    /// Cash a second: the main ship's load times its speed, a fleet ship's profit over its interval.
    /// </summary>
    public double EarnSpeed
    {
        get
        {
            if (ShipType == EShipType.MAIN_SHIP)
            {
                return Load * Speed * ProfitTimes();
            }
            return (double)OneTimeProfit / Config.profitIntervalTime;
        }
    }

    public long CalculateSailTime(RouteInfo route)
    {
        return Convert.ToInt64(RouteDistance(route) / Speed * 1000);
    }

    /// <summary>
    /// The main ship earns the route's basic profit (its distance times the load, fixed when it sets
    /// sail) times the route type's times; a fleet ship earns its profit of one interval.
    /// </summary>
    public long CalculateSailProfit(RouteInfo route)
    {
        if (ShipType != EShipType.MAIN_SHIP)
        {
            return OneTimeProfit;
        }
        double profit = route.BasicProfit > 0 ? route.BasicProfit : RouteDistance(route) * Load;
        switch (route.RouteType)
        {
            case ERouteType.SHORT_DISTANCE_TRADE:
                profit *= SHORT_TRADE_PROFIT_TIMES;
                break;
            case ERouteType.LONG_DISTANCE_TRADE:
                profit *= LONG_TRADE_PROFIT_TIMES;
                break;
            case ERouteType.RACE:
                profit *= route.RaceSuccess() ? RACE_SUCCESS_PROFIT_TIMES : 1f;
                break;
        }
        return Convert.ToInt64(Math.Floor(profit * ProfitTimes()));
    }

    private float RouteDistance(RouteInfo route)
    {
        if (route.TotalDistance > 0)
        {
            return route.TotalDistance;
        }
        return ConfigLoader.Instance.PortDistanceConfig.GetPortDistance(route.ShipType, route.StartPort, route.EndPort);
    }

    /// <summary>
    /// The ports' invest addition (percent) and the double income apply to every income.
    /// </summary>
    private static double ProfitTimes()
    {
        double times = 1 + PortModel.Instance.GetProfitAdditionValue() / 100.0;
        return UserInfoModel.Instance.DoubleIncomeEffective() ? times * 2 : times;
    }

    /// <summary>
    /// "level:value" pairs such as "1:100,2:250,5:800": the value of the highest level listed at or
    /// below level, so 3 and 4 read 250 and every level from 5 reads 800.
    /// </summary>
    private static long LevelValue(string values, int level)
    {
        long value = 0;
        int found = 0;
        foreach (string pair in values.Split(','))
        {
            string[] parts = pair.Split(':');
            int pairLevel = int.Parse(parts[0]);
            if (pairLevel <= level && pairLevel >= found)
            {
                found = pairLevel;
                value = long.Parse(parts[1]);
            }
        }
        return value;
    }
}
