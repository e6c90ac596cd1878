/*
 * Serializable per-area record of invest prestige award levels that are already accepted and that
 * are ready to accept.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AreaInfo
{
    public int areaId;

    public List<int> investPrestigeAwardAcceptLevels = new List<int>();

    public List<int> investCanAcceptPrestigeLevels = new List<int>();
}
