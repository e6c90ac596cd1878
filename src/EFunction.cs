/// <summary>
/// Game features, numbered from zero, from the sail screen to double income.
/// </summary>
public enum EFunction
{
    SailUI = 0,
    TapLottery = 1,
    LoopLottery = 2,
    TopBanner = 3,
    BottomBanner = 4,
    Mermaid = 5,
    ReturnInExplore = 6,
    TitleTab = 7,
    Task = 8,
    DoubleIncome = 9
}
