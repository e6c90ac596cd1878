/*
 * A dash incident that, when triggered, shortens the current route's remaining distance. It also
 * keeps its own lottery weight, and the speed-up weight, in step with the level configuration.
 */
using UnityEngine;

public class DashIncidentController : SailingIncidentController
{
    public DashIncidentController() : base(EEvent.DASH_EVENT) { }

    protected override void AfterTrigger()
    {
        var model = MainShipModel.Instance;
        var modelInfo = model.MainShipInfo;
        var levelInfo = ConfigLoader.Instance.UserLevelConfig.GetLevelConfig(modelInfo.Level);
        // The remaining distance shrinks by Speed × tap × speed-up bonus × dash bonus. For
        // example, 10 × 2 × 1.5 × 3 removes 90.
        float spdPlus = levelInfo.tap * SkillManager.Instance.GetSpeedUpPlus();

        modelInfo.CurrentRoute.RemainDistance -= modelInfo.Speed * spdPlus * SkillManager.Instance.GetDashPlus();
        // Marks the model as changed so that the new remaining distance is kept.
        model.SetDataModified();
        UserInfoModel.Instance.IncTapTimes();

        // 更新UI
        UIManager.Instance.MainUI.Sail.NormalSailing.SpeedUp(true);
    }

    protected override void BeforeEnable()
    {
        UpdateWeightInLottery();
        // The weight is set as soon as the incident is enabled and recomputed on each level
        // change. The listener is removed in BeforeDisable to match.
        AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_LEVEL_CHANGED, OnUserLevelChanged);
    }

    protected override void BeforeDisable()
    {
        AbstractModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_LEVEL_CHANGED, OnUserLevelChanged);
    }

    public override void Restore() { }

    protected override void BeforeEnd() { }

    private void OnUserLevelChanged()
    {
        UpdateWeightInLottery();
    }

    private void UpdateWeightInLottery()
    {
        var modelInfo = MainShipModel.Instance.MainShipInfo;
        var levelInfo = ConfigLoader.Instance.UserLevelConfig.GetLevelConfig(modelInfo.Level);
        // Rounds the level's critical value up to a whole weight. A value of 12.3 gives 13, and
        // the speed-up weight then becomes 87.
        config.weight = Mathf.CeilToInt(levelInfo.critical);

        var speedupInfo = GetSailingIncidentInfoByEEvent(EEvent.SPEEDUP_EVENT);
        speedupInfo.weight = 100 - config.weight; //要保证速度暴发的权重最少为100-dash的权重。
    }
}
