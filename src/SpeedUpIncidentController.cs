/// <summary>
/// A tap's speed-up: the ship sails the level's tap seconds (times the speed-up skill) at once.
/// </summary>
public class SpeedUpIncidentController : SailingIncidentController
{
    public SpeedUpIncidentController() : base(EEvent.SPEEDUP_EVENT) { }

    protected override void AfterTrigger()
    {
        var model = MainShipModel.Instance;
        var modelInfo = model.MainShipInfo;
        var levelInfo = ConfigLoader.Instance.UserLevelConfig.GetLevelConfig(modelInfo.Level);

        modelInfo.CurrentRoute.RemainDistance -= modelInfo.Speed * levelInfo.tap * SkillManager.Instance.GetSpeedUpPlus();
        model.SetDataModified();
        UserInfoModel.Instance.IncTapTimes();

        NormalSailing.SpeedUp(false);
    }

    public override void Restore() { }

    protected override void BeforeEnd() { }
}
