/// <summary>
/// Names which of three rankings is meant: among friends, global, or within one country.
/// </summary>
public enum RankType
{
    RANK_FOR_FRIEND,
    RANK_FOR_GLOBAL,
    RANK_FOR_COUNTRY
}
