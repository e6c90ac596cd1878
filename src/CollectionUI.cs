/*
 * Runs a three-tab collection panel (treasure, title/prestige and log) that shares one content
 * frame. Tab clicks and SwitchContentType go through ShowContent, which resolves the requested
 * tab, builds each list from its prefab the first time it is needed, calls that list's ShowUI and
 * updates the tab highlights. A type requested while the panel is inactive is kept in
 * m_DefaultType and used on the next BeforeShowUI. The title tab is gated by a user function check
 * that is refreshed on every show.
 */
using UnityEngine;
using UnityEngine.UI;
using Voyage;

public class CollectionUI : BaseUI
{
    #region Inspector Property
    [SerializeField]
    private RectTransform m_TabTreasure;
    [SerializeField]
    private RectTransform m_TabPrestige;
    [SerializeField]
    private RectTransform m_TabLog;
    [SerializeField]
    private Transform m_ContentFrame;
    [SerializeField]
    private GameObject m_TreasureListPrefab;
    [SerializeField]
    private GameObject m_LogListPrefab;
    [SerializeField]
    private GameObject m_PrestigeListPrefab;
    [SerializeField]
    private GameObject m_LockInPrestige;
    #endregion

    /// <summary>
    /// Refreshed in each BeforeShowUI, and read by ShowContent to redirect PRESTIGE to TREASURE
    /// while the title tab is locked.
    /// </summary>
    private bool m_IsTitleAvailable;
    /// <summary>
    /// Pending tab for the next show; set only while the panel is inactive and cleared by every
    /// ShowContent call.
    /// </summary>
    private ContentType m_DefaultType = ContentType.UNKNOWN;
    /// <summary>
    /// Starts as UNKNOWN, so the first show never hits the same-tab early return in ShowContent.
    /// </summary>
    private ContentType m_CurrentShowContentType = ContentType.UNKNOWN;

    private void Awake()
    {
        // Splits the tab bar's width evenly across the three tabs at a fixed height of 88; for
        // example, a 720-wide parent gives each tab 240 by 88.
        float width = m_TabLog.parent.GetComponent<RectTransform>().rect.width;
        Vector2 size = new Vector2(width / 3, 88);
        m_TabLog.sizeDelta = size;
        m_TabTreasure.sizeDelta = size;
        m_TabPrestige.sizeDelta = size;
    }

    // Use this for initialization
    void Start()
    {
        m_TabTreasure.GetComponent<Button>().onClick.AddListener(() =>
        {
            ShowContent(ContentType.TREASURE);
        });
        m_TabLog.GetComponent<Button>().onClick.AddListener(() =>
        {
            ShowContent(ContentType.LOG);
        });
        m_TabPrestige.GetComponent<Button>().onClick.AddListener(() =>
        {
            ShowContent(ContentType.PRESTIGE);
        });
    }

    protected override void BeforeShowUI(params object[] args)
    {
        // Re-read on every show, so a function unlocked since the last opening takes effect here.
        m_IsTitleAvailable = UserInfoModel.Instance.IsFunctionAvailable(EFunction.TitleTab);
        m_LockInPrestige.SetActive(!m_IsTitleAvailable);
        m_TabPrestige.GetComponent<Button>().interactable = m_IsTitleAvailable;

        // hide background
        HESingleton<BackgroundController>.Instance.HideBackground();
        // A type queued through SwitchContentType while the panel was inactive wins; otherwise the
        // last shown tab is requested again, which is UNKNOWN on the very first show.
        if (m_DefaultType != ContentType.UNKNOWN)
        {
            ShowContent(m_DefaultType);
        }
        else
        {
            ShowContent(m_CurrentShowContentType);
        }
    }

    private void ShowContent(ContentType contentType)
    {
        m_DefaultType = ContentType.UNKNOWN;
        // UNKNOWN falls back to PRESTIGE, and the next check can turn that into TREASURE, so a
        // first show with titles locked lands on the treasure tab.
        if (contentType == ContentType.UNKNOWN)
        {
            contentType = ContentType.PRESTIGE;
        }

        if (!m_IsTitleAvailable && contentType == ContentType.PRESTIGE)
        {
            contentType = ContentType.TREASURE;
        }

        // Reopening the panel on the tab it already shows returns here, so that list's ShowUI is
        // not called again and the highlights are left as they were.
        if (m_CurrentShowContentType == contentType)
        {
            return;
        }

        // Called with false on the content frame on every real switch, before the new list's
        // ShowUI runs.
        m_ContentFrame.ActiveChildren(false);

        switch (contentType)
        {
            case ContentType.PRESTIGE:
                ShowPrestigeUI();
                break;
            case ContentType.TREASURE:
                ShowTreasureUI();
                break;
            case ContentType.LOG:
                ShowLogUI();
                break;
            default:
                break;
        }
        m_CurrentShowContentType = contentType;
        ChangeTabSelectStatus();
    }

    private void ShowTreasureUI()
    {
        // The child's name is what Find matches, so the prefab is instantiated only once and the
        // same instance is reused afterwards.
        Transform child = m_ContentFrame.Find("TreasureList");
        if (child == null)
        {
            child = Instantiate(m_TreasureListPrefab).GetComponent<Transform>();
            child.name = "TreasureList";
            // Created inactive and parented with worldPositionStays false, so it keeps the
            // prefab's local layout values under the frame.
            child.gameObject.SetActive(false);
            child.SetParent(m_ContentFrame, false);
        }

        child.GetComponent<TreasureList>().ShowUI();
    }

    private void ShowLogUI()
    {
        Transform child = m_ContentFrame.Find("LogList");
        if (child == null)
        {
            child = Instantiate(m_LogListPrefab).GetComponent<Transform>();
            child.name = "LogList";
            child.gameObject.SetActive(false);
            child.SetParent(m_ContentFrame, false);
        }

        child.GetComponent<LogListView>().ShowUI();
    }

    private void ShowPrestigeUI()
    {
        Transform child = m_ContentFrame.Find("TitleList");
        if (child == null)
        {
            child = Instantiate(m_PrestigeListPrefab).GetComponent<Transform>();
            child.name = "TitleList";
            child.gameObject.SetActive(false);
            child.SetParent(m_ContentFrame, false);
        }

        child.GetComponent<TitleListView>().ShowUI();
    }

    private void ChangeTabSelectStatus()
    {
        // Each tab has an ImgSelected child, and only the child of the tab matching the current
        // type is shown.
        VoyageTools.SetGameObjectActive(m_TabLog.Find("ImgSelected").gameObject, m_CurrentShowContentType == ContentType.LOG);
        VoyageTools.SetGameObjectActive(m_TabPrestige.Find("ImgSelected").gameObject, m_CurrentShowContentType == ContentType.PRESTIGE);
        VoyageTools.SetGameObjectActive(m_TabTreasure.Find("ImgSelected").gameObject, m_CurrentShowContentType == ContentType.TREASURE);
    }

    public void SwitchContentType(ContentType type)
    {
        // activeSelf checks only this object, so a panel with an inactive parent still switches
        // immediately here.
        if (!gameObject.activeSelf)
        {
            m_DefaultType = type;
        }
        else
        {
            ShowContent(type);
        }
    }

    public ContentType GetCurrentType()
    {
        return m_CurrentShowContentType;
    }

    public bool IsOpen()
    {
        return gameObject.activeInHierarchy;
    }

    public TreasureList GetTreasureList()
    {
        // Returns null until the treasure tab has been shown at least once, because the list is
        // created lazily by ShowTreasureUI.
        Transform child = m_ContentFrame.Find("TreasureList");
        if (child == null)
        {
            return null;
        }
        return child.GetComponent<TreasureList>();
    }
}
