/*
 * Shows one sea area's treasure progress. Init stores the area config, sets the name, builds one
 * item per port in the area and then runs the same refresh that OnEnable runs. The refresh counts
 * ports whose treasure is got and reveals their icons. It then shows either a progress bar or the
 * award button, depending on that count, the TitleTab function and whether the award was already
 * accepted. AcceptAward claims the prestige, logs it and plays a prestige animation from the
 * button. m_TreasureItemList, keyed by port id, is shared by the building and refresh steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 区域探索
/// </summary>
public class AreaTreasureList : MonoBehaviour {
    /// <summary>
    /// Set only by Init; OnEnable returns at once while this is null, so an enable that comes
    /// before Init changes nothing.
    /// </summary>
    private Area m_AreaConfig;
    [SerializeField] private GameObject m_TreasureItemPrefab;
    [SerializeField] private RectTransform m_TreasureContent;
    [SerializeField] private Button m_BtnAcceptAward;
    [SerializeField] private RectTransform m_Progress;
    [SerializeField] private Text m_TextFinished;
    [SerializeField] private Text m_TextAreaName;
    /// <summary>
    /// Index 0 is the area name frame while any treasure is missing; index 1 once every port's
    /// treasure is got.
    /// </summary>
    [SerializeField] private Sprite[] m_AreaNameFrameSprite = new Sprite[2];

    /// <summary>
    /// Port id to its list item; filled by CreateTreasureList and read by OnEnable to count and
    /// reveal treasures.
    /// </summary>
    private Dictionary<int, RectTransform> m_TreasureItemList = new Dictionary<int, RectTransform>();

    void Start() {
        m_BtnAcceptAward.onClick.AddListener(AcceptAward);
    }

    /// <summary>
    /// Marks the award accepted and swaps the button for the finished text at once, before the
    /// reputation grant, log and animation.
    /// </summary>
    private void AcceptAward() {
        UserInfoModel.Instance.AcceptAreaExploreAward(m_AreaConfig.areaId);
        m_BtnAcceptAward.gameObject.SetActive(false);
        m_TextFinished.gameObject.SetActive(true);

        // The area's exploreCompletePrestigeAward is the amount granted, logged and animated
        // below.
        UserInfoModel.Instance.AddReputation(m_AreaConfig.exploreCompletePrestigeAward, true);

        {
            Hashtable hashtable = new Hashtable();
            hashtable.Add("area", m_AreaConfig.areaId);
            hashtable.Add("prestige", m_AreaConfig.exploreCompletePrestigeAward);
            LogModel.Instance.AddLog(ELogType.AREA_EXPLORE_AWARD_PRESTIGE, ELogCategory.ON_LINE, hashtable, 0);
        }

        // The button's world position is turned into a UI camera screen point, so the prestige
        // animation starts at the button.
        var pos = HESingleton<CameraManager>.Instance.WorldToScreenPointInUICamera(m_BtnAcceptAward.transform.position);
        HESingleton<CoinDiamondAniController>.Instance.PlayGetPrestigeAnimation(pos, m_AreaConfig.exploreCompletePrestigeAward);
    }

    /// <summary>
    /// m_AreaConfig must be set before CreateTreasureList reads its areaId. OnEnable is called
    /// directly because Unity's own call may already have run with a null config and returned
    /// early.
    /// </summary>
    public void Init(Area areaConfig) {
        m_AreaConfig = areaConfig;
        m_TextAreaName.text = m_AreaConfig.Name;
        CreateTreasureList();
        OnEnable();
    }

    /// <summary>
    /// 初始化海域内所有港口的宝藏
    /// </summary>
    private void CreateTreasureList() {
        // Old items are removed before the area's ports are walked.
        VoyageTools.ClearChildren(m_TreasureContent);
        List<SinglePortConfig> portList = ConfigLoader.Instance.PortConfig.GetPortListByArea(m_AreaConfig.areaId);
        foreach (SinglePortConfig singlePortConfig in portList) {
            int portId = singlePortConfig.id;
            PortInfo portInfo = PortModel.Instance.GetPortInfo(portId);
            Rumour rumour = ConfigLoader.Instance.RumourConfig.GetRumourConfig(singlePortConfig.rumourId);
            // Each treasure is found by chaining port config, rumour config and goods config.
            Goods treasure = ConfigLoader.Instance.GoodsConfig.GetGoodsConfig(rumour.goodsId);

            RectTransform item = Instantiate(m_TreasureItemPrefab).GetComponent<RectTransform>();
            item.SetParent(m_TreasureContent, false);

            // treasure is declared inside the loop, so each item's listener opens the info UI for
            // its own treasure.
            item.GetComponent<Button>().onClick.AddListener(() => { UIManager.Instance.ShowUI(EUIType.TREASURE_INFO_UI, treasure.id); });

            // Ports without their treasure keep the prefab's default icon.
            if (portInfo.GotTreasure) {
                item.Find("ImgIcon").GetComponent<Image>().sprite = treasure.Sprite;
                item.Find("ImgIcon").GetComponent<Image>().SetNativeSize();
                item.Find("ImgIcon").GetComponent<RectTransform>().localScale = Vector3.one * 0.7f;
            }

            m_TreasureItemList.Add(portId, item);
        }
    }

    /// <summary>
    /// 获取指定数据的高度和
    /// </summary>
    public float Height() {
        // Content height plus a fixed 150; a content of 600 gives 750.
        return this.m_TreasureContent.GetComponent<RectTransform>().sizeDelta.y + 150;
    }

    private void OnEnable() {
        if (m_AreaConfig == null) {
            return;
        }

        int gotTreasureNum = 0;
        foreach (int portId in m_TreasureItemList.Keys) {
            PortInfo portInfo = PortModel.Instance.GetPortInfo(portId);
            if (portInfo.GotTreasure) {
                gotTreasureNum++;

                SinglePortConfig singlePortConfig = ConfigLoader.Instance.PortConfig.GetPortConfig(portId);
                Rumour rumour = ConfigLoader.Instance.RumourConfig.GetRumourConfig(singlePortConfig.rumourId);
                Goods treasure = ConfigLoader.Instance.GoodsConfig.GetGoodsConfig(rumour.goodsId);

                m_TreasureItemList[portId].Find("ImgIcon").GetComponent<Image>().sprite = treasure.Sprite;
                m_TreasureItemList[portId].Find("ImgIcon").GetComponent<Image>().SetNativeSize();
                m_TreasureItemList[portId].Find("ImgIcon").GetComponent<RectTransform>().localScale = Vector3.one * 0.7f;
            }
        }

        // With 3 of 5 treasures got, the text gets current 3 and total 5, the bar fills to 0.6 and
        // the bar head shows.
        if (gotTreasureNum < m_TreasureItemList.Count && UserInfoModel.Instance.IsFunctionAvailable(EFunction.TitleTab)) {
            VoyageTools.SetGameObjectActive(m_Progress.gameObject, true);
            m_Progress.Find("TextProgress").GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("area_explore_progress", new[] {"current", "total"}, new[] {gotTreasureNum.ToString(), m_TreasureItemList.Count.ToString()});
            m_Progress.Find("ImgBar").GetComponent<Image>().fillAmount = (float) gotTreasureNum / m_TreasureItemList.Count;
            // The bar head is hidden at zero progress, when the bar is empty.
            VoyageTools.SetGameObjectActive(m_Progress.Find("ImgBarHead").gameObject, gotTreasureNum > 0);
            m_Progress.Find("ImgPrestige").Find("TextAward").GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("area_explore_complete_award", "num", m_AreaConfig.exploreCompletePrestigeAward.ToString());
        } else {
            VoyageTools.SetGameObjectActive(m_Progress.gameObject, false);
        }


        var accepted = UserInfoModel.Instance.AreaExploreAwardAccepted(m_AreaConfig.areaId);
        // The button needs TitleTab, every treasure got, and no earlier claim. An area with no
        // ports has 0 of 0, so it also qualifies and the progress bar is hidden.
        VoyageTools.SetGameObjectActive(m_BtnAcceptAward.gameObject, UserInfoModel.Instance.IsFunctionAvailable(EFunction.TitleTab) && gotTreasureNum == m_TreasureItemList.Count && !accepted);
        VoyageTools.SetGameObjectActive(m_TextFinished.gameObject, accepted);

        // The award label is only filled while the button is visible.
        if (m_BtnAcceptAward.gameObject.activeSelf) {
            var prestige = m_AreaConfig.exploreCompletePrestigeAward;
            m_BtnAcceptAward.transform.Find("TextAward").GetComponent<Text>().text = HESingleton<Localizatron>.Instance.Translate("area_explore_complete_award",
                "num",
                prestige.ToString()
            );
        }

        // 5 of 5 picks frame sprite 1 and 4 of 5 picks sprite 0.
        m_TextAreaName.transform.parent.GetComponent<Image>().sprite = gotTreasureNum >= m_TreasureItemList.Count ? m_AreaNameFrameSprite[1] : m_AreaNameFrameSprite[0];
    }

    /// <summary>
    /// Returns the button rect while the button is active, otherwise the progress rect, even when
    /// the progress object is hidden.
    /// </summary>
    public RectTransform GetTitleRect() {
        if (m_BtnAcceptAward.gameObject.activeSelf) {
            return m_BtnAcceptAward.GetComponent<RectTransform>();
        }

        return m_Progress.GetComponent<RectTransform>();
    }
}
