/*
 * Scene-wide UI hub that holds inspector references to every panel and exposes them through
 * getters and a static Instance. ShowUI and HideUI map an EUIType to its panel through Enum2Clazz.
 * ShowUI keeps at most one panel marked ShowAlone current, and updates the hover UI after each
 * show. Update plays button click sounds, opens a quit dialog on Escape, and raises
 * OnUIMaskCountChange when BaseUI's mask count changes. Helpers spawn fading text tips, swap image
 * materials to grey, and build the row of investment-level stars for a port.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
	public class UIShowEvent : UnityEngine.Events.UnityEvent<EUIType>
	{
	}

	public class UIMaskEvent : UnityEngine.Events.UnityEvent<int>
	{
	}

	public Transform UIMask
	{
		get
		{
			return m_UIMask;
		}
	}

	public HoverUI HoverUI
	{
		get
		{
			return m_HoverUI;
		}
	}

	public MainMenuUI MainMenuUI
	{
		get
		{
			return m_MenuUI;
		}
	}

	public SpecialityUI SpecialityUI
	{
		get
		{
			return m_SpecialityUI;
		}
	}

	public ShipListUI ShipListUI
	{
		get
		{
			return m_ShipListUI;
		}
	}

	public MainPortUI MainPortUI
	{
		get
		{
			return m_MainPortUI;
		}
	}

	public CollectionUI MainSailorUI
	{
		get
		{
			return m_MainSailorUI;
		}
	}

	public ExploreUI ExploreUI
	{
		get
		{
			return m_ExploreUI;
		}
	}

	public ExploreConfirmUI ExploreConfirmUI
	{
		get
		{
			return m_ExploreConfirmUI;
		}
	}

	public LineChooseUI LineChooseUI
	{
		get
		{
			return m_LineChooseUI;
		}
	}

	public MainUI MainUI
	{
		get
		{
			return m_MainUI;
		}
	}

	public SettingUI SettingUI
	{
		get
		{
			return m_SettingUI;
		}
	}

	public InviteFriendUnlockNPCUI RequestFriendUnlockNPCUI
	{
		get
		{
			return m_RequestFriendUnlockNPCUI;
		}
	}

	public ExpressSuccessUI ExpressSuccessUI
	{
		get
		{
			return m_ExpressSuccessUI;
		}
	}

	public TaskPopWindow TaskPopWindow
	{
		get
		{
			return m_TaskPopWindow;
		}
	}

	public AreaPortPrestigeUI AreaPortPrestigeUI
	{
		get
		{
			return m_AreaPortPrestigeUI;
		}
	}

	/// <summary>
	/// Created on first access. ShowUI and Update null-check the backing field, so nothing is
	/// allocated or invoked until a listener asks for the event.
	/// </summary>
	public UIShowEvent OnUIShow
	{
		get
		{
			if (m_OnUIShow == null)
			{
				m_OnUIShow = new UIShowEvent();
			}
			return m_OnUIShow;
		}
	}

	public UIMaskEvent OnUIMaskCountChange
	{
		get
		{
			if (m_OnUIMaskCountChange == null)
			{
				m_OnUIMaskCountChange = new UIMaskEvent();
			}
			return m_OnUIMaskCountChange;
		}
	}

	[SerializeField]
	private Transform m_UIMask;

	[SerializeField]
	private HoverUI m_HoverUI;

	[SerializeField]
	private MainMenuUI m_MenuUI;

	[SerializeField]
	private SpecialityUI m_SpecialityUI;

	[SerializeField]
	private LeaderboardUI m_LeaderboardUI;

	[SerializeField]
	private ShipListUI m_ShipListUI;

	[SerializeField]
	private MainPortUI m_MainPortUI;

	[SerializeField]
	private CollectionUI m_MainSailorUI;

	[SerializeField]
	private ExploreUI m_ExploreUI;

	[SerializeField]
	private ExploreConfirmUI m_ExploreConfirmUI;

	[SerializeField]
	private LineChooseUI m_LineChooseUI;

	[SerializeField]
	private MainUI m_MainUI;

	[SerializeField]
	private LevelupUI m_LevelupUI;

	[SerializeField]
	private ShopUI m_ShopUI;

	[SerializeField]
	private SettingUI m_SettingUI;

	[SerializeField]
	private StatUI m_StatUI;

	[SerializeField]
	private InviteListUI m_InviteListUI;

	[SerializeField]
	private InviteFriendUnlockNPCUI m_RequestFriendUnlockNPCUI;

	[SerializeField]
	private ExpressSuccessUI m_ExpressSuccessUI;

	[SerializeField]
	private StartLoadingUI m_StartLoadingUI;

	[SerializeField]
	private PirateRetreatConfirmUI m_PirateConfirmUI;

	[SerializeField]
	private MermaidConfirmUI m_MermaidConfirmUI;

	[SerializeField]
	private MermaidCallbackUI m_MermaidCallbackUI;

	[SerializeField]
	private VideoOkCancelPopWindow m_VideoOkCancelPopWindow;

	[SerializeField]
	private CoinOrDiamondAwardPopWindow m_CoinOrDiamondAwardPopWindow;

	[SerializeField]
	private GoodsInfoUI m_GoodsInfoUI;

	[SerializeField]
	private SimplePopWindow m_TitleAwardPopWindow;

	[SerializeField]
	private TaskPopWindow m_TaskPopWindow;

	[SerializeField]
	private TaskRouteCompleteWindow m_TaskRouteCompleteWindow;

	[SerializeField]
	private AreaPortPrestigeUI m_AreaPortPrestigeUI;

	[SerializeField]
	private AppUpdatePopWindow m_AppUpdatePopWindow;

	[SerializeField]
	[Space(10f)]
	private GameObject m_FlyTipsPrefab;

	[SerializeField]
	[Space(10f)]
	private Material m_GreyMaterial;

	private UIShowEvent m_OnUIShow;

	private UIMaskEvent m_OnUIMaskCountChange;

	public static UIManager Instance;

	/// <summary>
	/// The panel currently shown alone; panels that are not ShowAlone overlay it without replacing
	/// it.
	/// </summary>
	private BaseUI m_CurrentShowUI;

	/// <summary>
	/// Last mask count reported, used to raise the change event only when the count differs.
	/// </summary>
	private int m_MaskCount;

	[SerializeField]
	[Space(10f)]
	private RectTransform m_LightStarPrefab;

	[SerializeField]
	private RectTransform m_DarkStarPrefab;

	private readonly Color TIPS_NORMAL_COLOR = Color.white;

	private readonly Color TIPS_EMPHASIZE_COLOR = VoyageTools.HexToColor("ff9a16");

	private void Awake()
	{
		Debug.Log("UIManager awake......");
		// A second instance only logs an error; Instance keeps pointing at the first one.
		if (Instance != null)
		{
			Debug.LogError("More than one UIManager found in the scene");
			return;
		}
		Instance = this;
		m_MaskCount = 0;
	}

	private void Update()
	{
		// On the frame a press begins, plays the click sound of the currently selected object if
		// it carries a Button.
		if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
		{
			GameObject currentSelectedGameObject = EventSystem.current.currentSelectedGameObject;
			if (currentSelectedGameObject != null)
			{
				Button button = currentSelectedGameObject.GetComponent<Button>();
				if (button != null)
				{
					HESingleton<AudioManager>.Instance.PlaySound(button.GetClickSound());
				}
			}
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			HEPlatform.ShowDialog(delegate(int button)
			{
				// Button 2 is the last one ("common_yes") passed to ShowDialog.
				if (button == 2)
				{
					Application.Quit();
				}
			}, string.Empty, HESingleton<Localizatron>.Instance.Translate("dialog_message_quitconfirm"), string.Empty, HESingleton<Localizatron>.Instance.Translate("common_cancel"), HESingleton<Localizatron>.Instance.Translate("common_yes"));
		}
		// The event fires only when this frame's count differs from the previous frame's count.
		if (BaseUI.GetMaskCountInStage() != m_MaskCount)
		{
			m_MaskCount = BaseUI.GetMaskCountInStage();
			if (m_OnUIMaskCountChange != null)
			{
				m_OnUIMaskCountChange.Invoke(m_MaskCount);
			}
		}
	}

	public void FlyTips(string content, Vector2 screenPoint, bool emphasize = false)
	{
		// Converts the screen point through the UI camera, then reuses the world-position
		// overload.
		Vector3 worldPos = HESingleton<CameraManager>.Instance.ScreenToWorldPointInUICamera(screenPoint);
		FlyTips(content, worldPos, emphasize);
	}

	public void FlyTips(string content, Vector3 worldPos, bool emphasize = false)
	{
		GameObject tipsObj = UnityEngine.Object.Instantiate(m_FlyTipsPrefab);
		RectTransform tipsTransform = tipsObj.GetComponent<RectTransform>();
		tipsTransform.SetParent(base.transform);
		tipsTransform.localScale = Vector3.one;
		tipsTransform.position = worldPos;
		// After the tip is placed at the world position, its local z is reset to 0 so it sits on
		// the canvas plane.
		tipsTransform.anchoredPosition3D = new Vector3(tipsTransform.anchoredPosition3D.x, tipsTransform.anchoredPosition3D.y, 0f);
		Text tipsText = tipsObj.GetComponent<Text>();
		tipsText.text = content;
		float duration;
		// The emphasized tip lasts 1 second at font size 52, while the normal tip lasts 0.5
		// seconds at size 30. Both rise 0.8 world units relative to their start while fading out,
		// and are destroyed when the fade completes.
		if (emphasize)
		{
			duration = 1f;
			tipsText.fontSize = 52;
			tipsText.color = TIPS_EMPHASIZE_COLOR;
			tipsTransform.DOMoveY(0.8f, duration).SetRelative();
			tipsText.DOFade(0f, duration).SetEase(Ease.InExpo)
				.OnComplete(delegate
				{
					UnityEngine.Object.Destroy(tipsObj);
				});
		}
		else
		{
			duration = 0.5f;
			tipsText.fontSize = 30;
			tipsText.color = TIPS_NORMAL_COLOR;
			tipsTransform.DOMoveY(0.8f, duration).SetRelative();
			tipsText.DOFade(0f, duration).SetEase(Ease.InQuad)
				.OnComplete(delegate
				{
					UnityEngine.Object.Destroy(tipsObj);
				});
		}
	}

	public BaseUI ShowUI(EUIType type, params object[] args)
	{
		BaseUI baseUI = Enum2Clazz(type);
		// Showing the panel that is already current returns null and does nothing else.
		if (m_CurrentShowUI != null && m_CurrentShowUI == baseUI)
		{
			return null;
		}
		// A ShowAlone panel hides the previous exclusive panel and takes its place.
		if (baseUI.ShowAlone && m_CurrentShowUI != null)
		{
			m_CurrentShowUI.HideUI();
		}
		if (baseUI.ShowAlone)
		{
			m_CurrentShowUI = baseUI;
		}
		baseUI.ShowUI(args);
		if (m_OnUIShow != null)
		{
			m_OnUIShow.Invoke(type);
		}
		// After any show other than the hover UI itself, the hover UI is hidden while the ship
		// list, sailor or loading panel is active, and shown otherwise. The recursive call passes
		// HOVER_UI, which skips this block, so the recursion goes only one level deep.
		if (type != EUIType.HOVER_UI)
		{
			if (m_ShipListUI.gameObject.activeSelf || m_MainSailorUI.gameObject.activeSelf || m_StartLoadingUI.gameObject.activeSelf)
			{
				HideUI(EUIType.HOVER_UI);
			}
			else
			{
				ShowUI(EUIType.HOVER_UI);
			}
		}
		return baseUI;
	}

	public void HideUI(EUIType type, params object[] args)
	{
		BaseUI baseUI = Enum2Clazz(type);
		if (baseUI != null)
		{
			baseUI.HideUI(args);
		}
		// Clears the current panel only when the hidden one is the exclusive panel.
		if (m_CurrentShowUI == baseUI)
		{
			m_CurrentShowUI = null;
		}
	}

	/// <summary>
	/// Types with no mapping return null. ISLAND_AWARD_UI and DAILY_DIAMOND_POP_WINDOW both map to
	/// the same coin-or-diamond window.
	/// </summary>
	public BaseUI Enum2Clazz(EUIType type)
	{
		switch (type)
		{
		case EUIType.MAIN_UI:
			return m_MainUI;
		case EUIType.SPECIALITY_UI:
			return m_SpecialityUI;
		case EUIType.LEADERBOARD_UI:
			return m_LeaderboardUI;
		case EUIType.SHIP_LIST_UI:
			return m_ShipListUI;
		case EUIType.EXPLORE_UI:
			return m_ExploreUI;
		case EUIType.EXPLORE_CONFIRM_UI:
			return m_ExploreConfirmUI;
		case EUIType.LINE_CHOOSE_UI:
			return m_LineChooseUI;
		case EUIType.MAIN_PORT_LIST_UI:
			return m_MainPortUI;
		case EUIType.MAIN_SAILOR_UI:
			return m_MainSailorUI;
		case EUIType.LEVEL_UP_UI:
			return m_LevelupUI;
		case EUIType.SHOP_UI:
			return m_ShopUI;
		case EUIType.SETTING_UI:
			return m_SettingUI;
		case EUIType.STAT_UI:
			return m_StatUI;
		case EUIType.INVITE_LIST_UI:
			return m_InviteListUI;
		case EUIType.MAIN_MENU_UI:
			return m_MenuUI;
		case EUIType.REQUEST_FRIEND_UNLOCK_NPC_UI:
			return m_RequestFriendUnlockNPCUI;
		case EUIType.START_LOADING_UI:
			return m_StartLoadingUI;
		case EUIType.EXPRESS_SUCCESS_UI:
			return m_ExpressSuccessUI;
		case EUIType.PIRATE_RETREAT_CONFIRM_UI:
			return m_PirateConfirmUI;
		case EUIType.MERMAID_CONFIRM_UI:
			return m_MermaidConfirmUI;
		case EUIType.MERMAID_CALLBACK_UI:
			return m_MermaidCallbackUI;
		case EUIType.ISLAND_ASK_UI:
			return m_VideoOkCancelPopWindow;
		case EUIType.ISLAND_AWARD_UI:
			return m_CoinOrDiamondAwardPopWindow;
		case EUIType.TREASURE_INFO_UI:
			return m_GoodsInfoUI;
		case EUIType.HOVER_UI:
			return m_HoverUI;
		case EUIType.TASK_POP_WINDOW:
			return m_TaskPopWindow;
		case EUIType.TASK_ROUTE_COMPLETE_WINDOW:
			return m_TaskRouteCompleteWindow;
		case EUIType.AREA_PORT_PRESTIGE_WINDOW:
			return m_AreaPortPrestigeUI;
		case EUIType.TITLE_AWARD_POP_WINDOW:
			return m_TitleAwardPopWindow;
		case EUIType.DAILY_DIAMOND_POP_WINDOW:
			return m_CoinOrDiamondAwardPopWindow;
		case EUIType.APP_UPDATE_POP_WINDOW:
			return m_AppUpdatePopWindow;
		default:
			return null;
		}
	}

	public void ConvertImageToGrey(Image imageUI)
	{
		imageUI.material = m_GreyMaterial;
	}

	public void ConvertImageToNormal(Image imageUI)
	{
		// A null material makes the image use its default material again.
		imageUI.material = null;
	}

	/// <summary>
	/// Clears the container, sizes it for the maximum number of investments, then places lit stars
	/// for the current level and dark stars for the rest, 10 units apart. For example, with a
	/// maximum of 5 and a star width of 40, the width is 5*40 + 4*10 = 240; at level 2, lit stars
	/// sit at x = 0 and 50 and dark stars at 100, 150 and 200.
	/// </summary>
	public void CreateInvestLevelStarList(int portId, RectTransform content)
	{
		VoyageTools.ClearChildrenImmediate(content);
		PortInfo portInfo = PortModel.Instance.GetPortInfo(portId);
		int investLevel = portInfo.InvestLevel;
		int specialtyId = ConfigLoader.Instance.PortConfig.GetPortConfig(portId).specialtyId;
		int investMaxTimes = ConfigLoader.Instance.SpecialityConfig.GetSpecialityConfig(specialtyId).InvestMaxTimes;
		float width = m_LightStarPrefab.rect.width;
		float height = m_LightStarPrefab.rect.height;
		content.sizeDelta = new Vector2(investMaxTimes * width + (investMaxTimes - 1) * 10f, height);
		for (int i = 0; i < investLevel; i++)
		{
			RectTransform lightStar = UnityEngine.Object.Instantiate(m_LightStarPrefab);
			lightStar.anchoredPosition = new Vector2((width + 10f) * i, 0f);
			// Passing false keeps the anchoredPosition set above as the star's local placement
			// inside the content.
			lightStar.SetParent(content, false);
		}
		int darkStarNum = investMaxTimes - investLevel;
		for (int j = 0; j < darkStarNum; j++)
		{
			RectTransform darkStar = UnityEngine.Object.Instantiate(m_DarkStarPrefab);
			darkStar.anchoredPosition = new Vector2((width + 10f) * (j + investLevel), 0f);
			darkStar.SetParent(content, false);
			// While the port is investing, the first dark star, which is the next level, has its
			// children activated.
			if (j == 0 && portInfo.Investing())
			{
				VoyageTools.ActiveChildren(darkStar, true);
			}
		}
	}
}
