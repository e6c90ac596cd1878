/*
 * Opens with an area id and fills one row for each invest level in the area's award table, letting
 * the player take any award that AreaModel lists as ready. Refresh rebuilds all rows from the
 * config and the area's info. AcceptAward records the level, pays the prestige, plays the
 * animation and refreshes. Closing the window calls the tutorial's close hook.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Voyage.Tutorial;

/// <summary>
/// The prestige awards of a sea area's port investment, shown with the area id as the first
/// argument: one row a level, which pays its prestige once every port of the area has reached that
/// invest level, and only once.
/// </summary>
public class AreaPortPrestigeUI : BaseUI
{
    [SerializeField] private Text m_TextAreaName;
    [SerializeField] private Text m_TextPrestige;
    [SerializeField] private RectTransform m_LevelContent;
    [SerializeField] private GameObject m_LevelItemPrefab;
    [SerializeField] private Button m_BtnClose;

    private int m_AreaId;

    private void Start()
    {
        m_BtnClose.onClick.AddListener(() =>
        {
            HideUI();
        });
    }

    public bool IsOpen()
    {
        return gameObject.activeSelf;
    }

    protected override void BeforeShowUI(params object[] args)
    {
        // args[0] must be a boxed int: any other type throws on the cast, and an id missing from
        // AreaList throws in Refresh.
        m_AreaId = (int)args[0];
        Refresh();
    }

    protected override void AfterHideUI(params object[] args)
    {
        TutorialManager.OnAreaPortPrestigeUIClose();
    }

    private void Refresh()
    {
        Area area = ConfigLoader.Instance.AreaConfig.AreaList[m_AreaId];
        AreaInfo areaInfo = AreaModel.Instance.GetAreaInfo(m_AreaId);
        m_TextAreaName.text = area.Name;
        m_TextPrestige.text = string.Format("{0}/{1}", AreaModel.Instance.GetAreaAcceptedPrestigeNum(m_AreaId), area.GetTotalPrestigeAwardNumForInvest());

        VoyageTools.ClearChildrenImmediate(m_LevelContent);
        foreach (KeyValuePair<int, int> levelAward in area.InvestLevelPrestigeAward)
        {
            int level = levelAward.Key;
            bool accepted = areaInfo.investPrestigeAwardAcceptLevels.Contains(level);
            // An accepted level is never offered again, even if it is still listed as acceptable;
            // for example, level 2 in both lists gets the accepted text and a disabled button.
            bool canAccept = !accepted && areaInfo.investCanAcceptPrestigeLevels.Contains(level);
            string key = accepted ? "area_port_prestige_accepted" : canAccept ? "area_port_prestige_can_accept" : "area_port_prestige_locked";

            GameObject item = Instantiate(m_LevelItemPrefab);
            item.name = "level_" + level;
            item.transform.SetParent(m_LevelContent, false);
            item.GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate(key, new[] { "level", "num" }, new[] { level.ToString(), levelAward.Value.ToString() });
            Button btn = item.GetComponent<Button>();
            btn.interactable = canAccept;
            // level is a fresh local on each pass, so each button's closure accepts its own level.
            btn.onClick.AddListener(() => AcceptAward(level));
        }
    }

    private void AcceptAward(int level)
    {
        int prestige = ConfigLoader.Instance.AreaConfig.AreaList[m_AreaId].InvestLevelPrestigeAward[level];
        AreaModel.Instance.AcceptInvestAward(m_AreaId, level);
        UserInfoModel.Instance.AddReputation(prestige, true);

        // The animation starts from the prestige counter's screen point, in the UI camera's space.
        Vector3 startPos = HESingleton<CameraManager>.Instance.WorldToScreenPointInUICamera(m_TextPrestige.transform.position);
        HESingleton<CoinDiamondAniController>.Instance.PlayGetPrestigeAnimation(startPos, prestige);
        UIManager.Instance.MainPortUI.ShowPrestigeData();
        // Rebuilding disables the accepted row's button and updates the accepted/total count.
        Refresh();
    }
}
