/*
 * Builds a scrolling list with one section per area and stacks those sections to their own
 * heights. The first BeforeShowUI creates the sections in area order and moves the list far out of
 * view. On the first AfterShowUI a coroutine waits briefly, then positions each section, sizes the
 * content and moves the list back to zero. Later shows skip the layout pass and only reset the
 * position.
 */
using UnityEngine;
using Voyage;
using System.Collections.Generic;
using System.Linq;

public class TreasureList : BaseUI
{
    [SerializeField]
    private RectTransform m_TreasureListContent;
    [SerializeField]
    private GameObject m_AreaTreasureListPrefab;
    private bool m_TreasureListIntialized = false;
    /// <summary>
    /// Keyed by areaId; Add throws if two areas share an id.
    /// </summary>
    private Dictionary<int, AreaTreasureList> m_AreaTreasureList = new Dictionary<int,AreaTreasureList>();

    private HESrollRect m_ScrollRect;
    private HESrollRect ScrollRect
    {
        get
        {
            if (m_ScrollRect == null)
            {
                // Looked up once on first use and cached afterwards.
                m_ScrollRect = GetComponentInChildren<HESrollRect>();
            }
            return m_ScrollRect;
        }
    }

    private bool m_ContentHeightFixed = false;

    protected override void BeforeShowUI(params object[] args)
    {
        if (!m_TreasureListIntialized)
        {
            InitTreasureList();
        }
        EnableScroll();
        // The list is parked at a large offset so the unsized sections stay out of view until
        // FixContentHeight or AfterShowUI moves it back to zero.
        transform.localPosition = Vector3.one * 9999;
    }

    protected override void AfterShowUI()
    {
        if (!m_ContentHeightFixed)
            StartCoroutine(FixContentHeight());
        else
            transform.localPosition = Vector3.zero;
    }

    private void InitTreasureList()
    {
        m_TreasureListContent.ClearChildren();
        AreaConfig areaConfig = ConfigLoader.Instance.AreaConfig;
        var areaDict = areaConfig.AreaList;
        // Sections are created in ascending orderId, which fixes their child order and therefore
        // their stacking order in FixContentHeight.
        var orderedDict = areaDict.OrderBy(x => x.Value.orderId).ToDictionary(x => x.Key, x => x.Value);
        foreach (var area in orderedDict.Values)
        {
            GameObject item = Instantiate(m_AreaTreasureListPrefab);
            AreaTreasureList areaTreasureList = item.GetComponent<AreaTreasureList>();
            areaTreasureList.Init(area);
            item.transform.SetParent(m_TreasureListContent, false);
            m_AreaTreasureList.Add(area.areaId, areaTreasureList);
        }
        m_TreasureListIntialized = true;
    }

    private System.Collections.IEnumerator FixContentHeight()
    {
        // The short delay gives the sections a chance to lay out before Height() is read.
        yield return new WaitForSeconds(0.02f);
        float height = 0;
        for (int i = 0; i < m_TreasureListContent.childCount; i++)
        {
            RectTransform item = m_TreasureListContent.GetChild(i) as RectTransform;
            // Each section is placed below the running total; heights of 300 and 200 put them at y
            // 0 and -300 and make the content 500 tall.
            item.anchoredPosition = new Vector2(0, -height);
            float itemHeight = item.GetComponent<AreaTreasureList>().Height();
            item.sizeDelta = new Vector2(item.sizeDelta.x, itemHeight);
            height += itemHeight;
        }
        m_TreasureListContent.sizeDelta = new Vector2(m_TreasureListContent.sizeDelta.x, height);
        transform.localPosition = Vector3.zero;
        // Once set, later shows skip this pass, so sections whose heights change afterwards are
        // not restacked.
        m_ContentHeightFixed = true;
    }

    public void BackToTop()
    {
        m_TreasureListContent.anchoredPosition = new Vector2(m_TreasureListContent.anchoredPosition.x, 0);
    }

    public void DisableScroll()
    {
        ScrollRect.enabled = false;
    }

    public void EnableScroll()
    {
        ScrollRect.enabled = true;
    }

    public RectTransform GetFirstTitleArea()
    {
        // Takes the first AreaTreasureList found under the content, which is the lowest-orderId
        // area, and returns null before the list has been built.
        AreaTreasureList firstTitleArea = m_TreasureListContent.GetComponentInChildren<AreaTreasureList>();
        if (firstTitleArea == null)
        {
            return null;
        }
        return firstTitleArea.GetTitleRect();
    }
}
