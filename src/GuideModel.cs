/*
 * Decides which tutorial guide runs next by testing each configured guide's trigger, complete and
 * skip conditions. AfterLoad scans this class's public methods for GuideConditionChecker
 * attributes and maps each condition type to its checker, so it must run before any condition is
 * checked. IsConditionSatisfied calls the mapped checker by reflection, and each checker reads its
 * parameters from condition.paramList and queries the player models. FindNextAvalibleGuide stores
 * the chosen guide as the current one, which the current-guide queries read until
 * ClearCurrentGuide.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Voyage;

public class GuideModel : AbstractModel
{
    /// <summary>
    /// Set only by FindNextAvalibleGuide and cleared by ClearCurrentGuide; while it is null, the
    /// current-guide queries report the guide as complete and skippable.
    /// </summary>
    private Guide                               m_CurrentGuide;                     // 当前处理的新手指引
    /// <summary>
    /// Filled in AfterLoad and null before then, so IsConditionSatisfied must not run earlier.
    /// </summary>
    private Dictionary<GuideConditionType, MethodInfo> m_CheckMethodDic;            // 检查条件对应的方法

    public GuideModel()
	{
    }

    //默认实现
    public static GuideModel Instance
	{
		get
        {
			return GetInstance<GuideModel>();
		}
	}

    #region Overrides of AbstractModel
    public override void AfterLoad()
    {
        // 初始化检查条件
        m_CheckMethodDic = new Dictionary<GuideConditionType, MethodInfo>();
        Type thisType = typeof(GuideModel);
        // GetMethods returns only public methods, so a checker must be public to be found.
        MethodInfo[] methods = thisType.GetMethods();
        foreach (MethodInfo method in methods)
        {
            object[] attributes = method.GetCustomAttributes(typeof(GuideConditionCheckerAttribute), true);
            if (attributes.Length > 0)
            {
                GuideConditionCheckerAttribute attr = (GuideConditionCheckerAttribute)attributes[0];
                // Assigning through the indexer means that if two methods carry the same condition
                // type, the one found later replaces the earlier one without error.
                m_CheckMethodDic[attr.conditionType] = method;
            }
        }
    }
    public override void OnApplicationPause(bool paused) { }

    public override void Update() { }
    #endregion

    /// <summary>
    /// Walks the config list in order and returns the first guide that is triggered, not complete
    /// and not skippable, so list order sets priority; all three checks run for every guide
    /// visited.
    /// </summary>
    public Guide FindNextAvalibleGuide()
    {
        List<Guide> guideList = ConfigLoader.Instance.GuideConfig.ItemList;
        for (int i = 0; i < guideList.Count; i++)
        {
            Guide g = guideList[i];
            bool trigger = CanGuideTrigger(g);
            bool complete = IsGuideComplete(g);
            bool skip = CanGuideSkip(g);

            if (trigger && !complete && !skip)
            {
                m_CurrentGuide = g;
                return g;
            }
        }
        return null;
    }

    //清空当前正在进行的Guide
    public void ClearCurrentGuide()
    {
        m_CurrentGuide = null;
    }

    public Guide GetCurrentAvalibleGuide()
    {
        return m_CurrentGuide;
    }

    //当前Guide是否已经完成
    public bool IsCurrentGuideComplete()
    {
        // With no current guide this reports true, so callers treat the guide as finished.
        return m_CurrentGuide == null ? true : IsGuideComplete(m_CurrentGuide);
    }

    //当前Guide是否可以跳过
    public bool IsCurrentGuideCanSkip()
    {
        return m_CurrentGuide == null ? true : CanGuideSkip(m_CurrentGuide);
    }

    public bool IsGuideComplete(Guide guide)
    {
        // Every condition must hold; the first failing one returns false.
        if (guide.completeConditions.Count > 0)
        {
            foreach (GuideCondition condition in guide.completeConditions)
            {
                if (!IsConditionSatisfied(condition))
                    return false;
            }
        }
        else
        {
            return false;    // 完成条件为空则 guide为玩家不需要playing的同时不会自动完成，不去检查skip条件，直接返回
        }

        return true;
    }

    public bool CanGuideSkip(Guide guide)
    {
        if (guide.skipConditions.Count > 0)
        {
            foreach (GuideCondition condition in guide.skipConditions)
            {
                if (!IsConditionSatisfied(condition))
                    return false;
            }
        }
        else
        {
            return false;     // 不能被跳过
        }
        return true;
    }

    /// <summary>
    /// Because an empty trigger list returns false, a guide with no trigger conditions is never
    /// picked by FindNextAvalibleGuide.
    /// </summary>
    public bool CanGuideTrigger(Guide guide)
    {
        if (guide.triggerConditions.Count > 0)
        {
            foreach (GuideCondition condition in guide.triggerConditions)
            {
                if (!IsConditionSatisfied(condition))
                    return false;
            }
        }
        else
        {
            return false;  // 没有触发条件
        }
        return true;
    }

    public bool IsConditionSatisfied(GuideCondition condition)
    {
        // A type with no mapped checker logs a warning and falls through to false.
        if (m_CheckMethodDic.ContainsKey(condition.conditionType))
        {
            MethodInfo method = m_CheckMethodDic[condition.conditionType];
            if (method != null)
            {
                // The condition is passed as the only argument and the bool result is unboxed; an
                // exception thrown inside a checker comes out wrapped in a
                // TargetInvocationException.
                return (bool)method.Invoke(this, new object[] { condition });
            }
        }
        else
        {
            Debug.LogWarning("GuideConditionType." + condition.conditionType + "未指定检查方法！");
        }

        return false;
    }

    [GuideConditionChecker(GuideConditionType.UserLevel)]
    public bool CheckUserLevel(GuideCondition condition)
    {
        // paramList[0] is the minimum user level; e.g. a value of 5 passes once the user reaches
        // level 5.
        int level = condition.paramList[0];
        int userCurLevel = UserInfoModel.Instance.UserInfo.Level;
        return userCurLevel >= level;
    }

    [GuideConditionChecker(GuideConditionType.ShipLevel)]
    public bool CheckShipLevel(GuideCondition condition)
    {
        // paramList holds the ship id and then the minimum ship level; a ship with no ShipInfo
        // fails.
        int shipId = condition.paramList[0];
        int shipLevel = condition.paramList[1];
        ShipInfo info = ShipModel.Instance.GetShipInfo(shipId);
        if (info != null)
            return info.Level >= shipLevel;

        return false;
    }

    [GuideConditionChecker(GuideConditionType.BuildShip)]
    public bool CheckBuildShip(GuideCondition condition)
    {
        int shipId = condition.paramList[0];
        return ShipModel.Instance.ShipExist(shipId);
    }

    [GuideConditionChecker(GuideConditionType.HaveShip)]
    public bool CheckHaveShip(GuideCondition condition)
    {
        int shipId = condition.paramList[0];
        ShipInfo shipInfo = ShipModel.Instance.GetShipInfo(shipId);
        // Unlike BuildShip, which only needs the ship to exist, this also needs the build to have
        // ended: the current timestamp must be at or past BuildEndTime.
        long curTime = HEUtils.GetTimeStamp(true);
        if (shipInfo != null)
            return curTime >= shipInfo.BuildEndTime;

        return false;
    }

    [GuideConditionChecker(GuideConditionType.ArrivedPort)]
    public bool CheckArrivedPort(GuideCondition condition)
    {
        int portId = condition.paramList[0];
        PortInfo info = PortModel.Instance.GetPortInfo(portId);
        if (info != null)
            return info.Reached;

        return false;
    }

    [GuideConditionChecker(GuideConditionType.HaveStarPort)]
    public bool CheckHaveStarPort(GuideCondition condition)
    {
        int areaId = condition.paramList[0];
        // Differs from CheckInvestStarPort only by passing false as the second argument to
        // CurrentInvestedPortNum.
        return PortModel.Instance.CurrentInvestedPortNum(areaId, false) > 0;
    }

    [GuideConditionChecker(GuideConditionType.InvestPort)]
    public bool CheckInvestPort(GuideCondition condition)
    {
        int portId = condition.paramList[0];
        PortInfo info = PortModel.Instance.GetPortInfo(portId);
        if (info != null)
            return info.InvestLevel > 0;
        return false;
    }

    [GuideConditionChecker(GuideConditionType.InvestStarPort)]
    public bool CheckInvestStarPort(GuideCondition condition)
    {
        int areaId = condition.paramList[0];
        return PortModel.Instance.CurrentInvestedPortNum(areaId, true) > 0;
    }

    [GuideConditionChecker(GuideConditionType.InvestLvGreaterThan)]
    public bool CheckInvestLvGreaterThan(GuideCondition condition)
    {
        int portId = condition.paramList[0];
        int investLv = condition.paramList[1];
        PortInfo info = PortModel.Instance.GetPortInfo(portId);
        if (info != null)
            return info.InvestLevel > investLv || (info.InvestLevel == investLv && info.Investing());
        return false;
    }

    [GuideConditionChecker(GuideConditionType.FindTreature)]
    public bool CheckFindTreature(GuideCondition condition)
    {
        int portId = condition.paramList[0];
        return PortModel.Instance.HasGotTreasure(portId);
    }

    [GuideConditionChecker(GuideConditionType.HiredNPC)]
    public bool CheckHiredNPC(GuideCondition condition)
    {
        int npcId = condition.paramList[0];
        return SailorModel.Instance.SailorEmployed(npcId);
    }

    [GuideConditionChecker(GuideConditionType.CompleteSail)]
    public bool CheckCompleteSail(GuideCondition condition)
    {
        int shipType = condition.paramList[0];
        int completeTimes = condition.paramList[1];
        // paramList holds a ship type and then a count; type 1 compares the race sail count, type
        // 2 the trade sail count, and any other type fails.
        if (shipType == 1)
        {       // 竞速
            return UserInfoModel.Instance.UserInfo.MainShipRaceSailCount >= completeTimes;
        }
        else if (shipType == 2)
        {   // 贸易
            return UserInfoModel.Instance.UserInfo.MainShipTradeSailCount >= completeTimes;
        }
        return false;
    }

    [GuideConditionChecker(GuideConditionType.GainAreaPrestigeAward)]
    public bool CheckGainAreaPrestigeAward(GuideCondition condition)
    {
        int areaId = condition.paramList[0];
        return UserInfoModel.Instance.AreaExploreAwardAccepted(areaId);
    }

    [GuideConditionChecker(GuideConditionType.HaveSkill)]
    public bool CheckHaveSkill(GuideCondition condition)
    {
        int skillId = condition.paramList[0];
        return UserInfoModel.Instance.HadSkill(skillId);
    }

    [GuideConditionChecker(GuideConditionType.CompleteTask)]
    public bool CheckCompleteTask(GuideCondition condition)
    {
        int finishedTaskCount = condition.paramList[0];
        TaskInfo info = TaskModel.Instance.GetCurrentTaskInfo();
        // paramList[0] is a count of finished tasks, not a task id; e.g. 3 passes once the current
        // task info lists three or more finished tasks.
        return info.finishedTaskList.Count >= finishedTaskCount;
    }

    [GuideConditionChecker(GuideConditionType.GuideComplete)]
    public bool CheckGuideComplete(GuideCondition condition)
    {
        int guideId = condition.paramList[0];
        Guide guide = ConfigLoader.Instance.GuideConfig.GetGuide(guideId);
        // Checks only the referenced guide's complete conditions; its trigger and skip conditions
        // are ignored.
        return GuideModel.Instance.IsGuideComplete(guide);
    }
}
