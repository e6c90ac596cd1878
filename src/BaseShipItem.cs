/*
 * Shows one ship's row in a list (icon, name, level and earn rate) and expands it on click to
 * reveal a detail panel that is created on first use. ShowShipBaseInfo must run first, because it
 * stores the config and ShipInfo that every later refresh reads. Model events registered in Awake
 * re-run the level and earn-rate refresh until OnDestroy removes them. A click toggles the row
 * between a 200-high closed state and a 525-high open state with DOTween size tweens, using
 * m_AnimationType to track the phase, and then closes every sibling row.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using Voyage.Tutorial;

public class BaseShipItem : MonoBehaviour, IPointerClickHandler
{
	[SerializeField]
	private Image m_ImageShipIcon;
	[SerializeField]
	private Text m_TextEarnRate;
	[SerializeField]
	private Text m_TextShipName;
	[SerializeField]
	private RectTransform m_OpenFlag;
	[SerializeField]
	private RectTransform m_ShipDetailInfoPrefab;
	/// <summary>
	/// Filled only through DetailInfoView, so GetShipDetailInfo returns null until this row has
	/// been opened or closed at least once.
	/// </summary>
	private ShipDetailInfoView m_ShipDetailInfo;
	[SerializeField]
	private Text m_TextLevel;
	private RectTransform m_Transform;
	protected SingleShipConfig SelfConfig;
	protected ShipInfo SelfInfo;

    [SerializeField]
    private Sprite m_FocusBackground;

    [SerializeField]
    private Sprite m_UnFocusBackground;

    /// <summary>
    /// Phase of the open/close tween. UNKNOWN means the row was never toggled, and OnPointerClick
    /// treats it like a closed row.
    /// </summary>
    private AnimationType m_AnimationType = AnimationType.UNKNOWN;

	protected ShipDetailInfoView DetailInfoView {
		get {
			if (null == m_ShipDetailInfo) {
				// The prefab is instantiated as an inactive child the first time it is needed,
				// keeping its local layout (worldPositionStays false). Open later activates it.
				RectTransform detailInfoObject = Instantiate (m_ShipDetailInfoPrefab);
				detailInfoObject.SetParent (transform, false);
				detailInfoObject.gameObject.SetActive (false);
				m_ShipDetailInfo = detailInfoObject.GetComponent<ShipDetailInfoView> ();
			}
			return m_ShipDetailInfo;
		}
	}

	public Text TextLevel{
		get{ return m_TextLevel; }
	}
		
	/// <summary>
	/// Hides Component.transform to cache the RectTransform; it assumes this object lives under
	/// a Canvas.
	/// </summary>
	new public RectTransform transform {
		get {
			if (m_Transform == null) {
				m_Transform = gameObject.GetComponent<RectTransform> ();
			}
			return m_Transform;
		}
	}

	public SingleShipConfig GetConfig(){
		return SelfConfig;
	}

	private void Awake(){
		AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent> (EUserInfoModelEvent.DOUBLE_PROFIT_DEADLINE_CHANGED, UpdateShipLevelAndEarnRate);
		AbstractModel.RegisterEventListener<PortModel, EPortModelEvent> (EPortModelEvent.PORT_INVEST_COMPLETE, UpdateShipLevelAndEarnRate);
	}

	public void ShowShipBaseInfo(SingleShipConfig config,ShipInfo shipInfo = null){
		SelfConfig = config;
		if (shipInfo != null) {
			SelfInfo = shipInfo;
		} else {
			// Without a ShipInfo, a level-1 normal-ship placeholder is built from the config id,
			// so the level and profit texts still have values to show.
			SelfInfo = new ShipInfo (config.id, EShipType.NORMAL_SHIP, 1);
		}

		m_ImageShipIcon.sprite = config.ThumbnailSprite;
		// Resizes the icon to the sprite's own pixel size, so thumbnails of different sizes are
		// not stretched.
		m_ImageShipIcon.SetNativeSize ();
		m_TextShipName.text = config.Name;
		UpdateShipLevelAndEarnRate ();
	}

	/// <summary>
	/// Also runs as a model-event callback. It reads SelfInfo, so it depends on ShowShipBaseInfo
	/// having run.
	/// </summary>
	protected void UpdateShipLevelAndEarnRate(){
		m_TextEarnRate.text = HESingleton<Localizatron>.Instance.Translate("keyEarnSpeed",
			"profit",
			VoyageTools.GetFormatNum (SelfInfo.OneTimeProfit));
		m_TextLevel.text = string.Format ("Lv{0}", SelfInfo.Level);
	}

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks during a running tween are ignored, so the state cannot flip halfway through an
        // animation.
        if (m_AnimationType == AnimationType.OPEN_ING || m_AnimationType == AnimationType.CLOSE_ING)
        {
            return;
        }
        if (m_AnimationType == AnimationType.UNKNOWN ||
            m_AnimationType == AnimationType.CLOSE_COMPLETE)
        {
            OpenDetailInfo();
        }
        else {
            CloseDetailInfo();
        }
			
        // Every other child of the parent is expected to carry a BaseShipItem with a config set.
        // Rows whose id differs are closed, so at most this row stays open.
        int count = m_Transform.parent.childCount;
        for (int i = 0; i < count; i++)
        {
            BaseShipItem item = m_Transform.parent.GetChild(i).GetComponent<BaseShipItem>();
            if (item.GetConfig().id != SelfConfig.id)
            {
                item.CloseDetailInfo();
            }
        }
    }

    /// <summary>
    /// Unlike a click, this never toggles. An already open row stays open (OpenDetailInfo simply
    /// restarts the grow tween), and siblings are still closed.
    /// </summary>
    public void DirectlyOpenDetailInfo()
    {
        OpenDetailInfo();
        int count = m_Transform.parent.childCount;
        for (int i = 0; i < count; i++)
        {
            BaseShipItem item = m_Transform.parent.GetChild(i).GetComponent<BaseShipItem>();
            if (item.GetConfig().id != SelfConfig.id)
            {
                item.CloseDetailInfo();
            }
        }
    }

    public void OpenDetailInfo()
    {
        if (m_AnimationType == AnimationType.OPEN_ING)
        {
            return;
        }
        gameObject.GetComponent<Image>().sprite = m_FocusBackground;
        m_OpenFlag.localScale = Vector3.one;
        // Stops a running close tween so two tweens do not fight over sizeDelta. A killed close
        // never reaches its OnComplete, so the detail view stays active.
        transform.DOKill();
        m_AnimationType = AnimationType.OPEN_ING;
        // The view is activated before the tween starts, so its content is revealed as the row
        // grows. Only the height changes; the current width is kept.
        DetailInfoView.Open(SelfInfo.ShipId);
        Vector2 originSize = transform.sizeDelta;
        transform.DOSizeDelta(new Vector2(originSize.x, 525), 0.35f).SetEase(Ease.InOutCubic).OnComplete(() =>
        {
            m_AnimationType = AnimationType.OPEN_COMPLETE;
        });
		TutorialManager.OnSailorDetailShow ();
    }

    public void CloseDetailInfo()
    {
        // Rows whose detail view is inactive are skipped, so the sibling sweep leaves closed rows
        // alone. The first access here also creates the view.
        if (!DetailInfoView.gameObject.activeSelf)
        {
            return;
        }
        if (m_AnimationType == AnimationType.CLOSE_ING)
        {
            return;
        }
        gameObject.GetComponent<Image>().sprite = m_UnFocusBackground;
        // A y scale of -1 flips the flag vertically, as the opposite of the upright Vector3.one
        // used by OpenDetailInfo.
        m_OpenFlag.localScale = new Vector3(1, -1, 1);
        transform.DOKill();
        m_AnimationType = AnimationType.CLOSE_ING;
        Vector2 originSize = transform.sizeDelta;
        transform.DOSizeDelta(new Vector2(originSize.x, 200), 0.35f).SetEase(Ease.InOutCubic).OnComplete(() =>
        {
            m_AnimationType = AnimationType.CLOSE_COMPLETE;
            // The view is deactivated only after the shrink finishes, so its content stays visible
            // while collapsing.
            DetailInfoView.Close();
        });
    }

    private void OnDestroy()
    {
        // Any exception from unregistering is logged rather than rethrown, so destruction of the
        // row continues.
        try
        {
            UnRegisterEventListener();
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

	/// <summary>
	/// Virtual so subclasses can remove their own listeners too; overrides call base to keep these
	/// two removals.
	/// </summary>
	protected virtual void UnRegisterEventListener(){
		AbstractModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.DOUBLE_PROFIT_DEADLINE_CHANGED,UpdateShipLevelAndEarnRate);
		AbstractModel.UnRegisterEventListener<PortModel, EPortModelEvent>(EPortModelEvent.PORT_INVEST_COMPLETE, UpdateShipLevelAndEarnRate);
	}

	public ShipDetailInfoView GetShipDetailInfo(){
		return m_ShipDetailInfo;
	}

	public RectTransform GetShipRectTransform(){
		// Returns null when no icon Image is assigned.
		if (m_ImageShipIcon == null) {
			return null;
		}
		return m_ImageShipIcon.GetComponent<RectTransform> ();
	}

	protected enum AnimationType: int
	{
		UNKNOWN = 0,
		OPEN_ING = 1,
		OPEN_COMPLETE = 2,
		CLOSE_ING = 3,
		CLOSE_COMPLETE = 4
	}
}
