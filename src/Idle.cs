/*
 * Drives the in-port panel: on show it fills in the current port's icon, name and area, enables
 * the investment button only for ports with a speciality, refreshes the friend ship row and sets
 * the status badges. Initialize runs on the first show to fetch the main ship and attach button
 * handlers. The show and hide hooks bring the main ship into or out of view when their first
 * argument is "LeaveExploring" or "EnterExploring". Update re-evaluates the investment badge every
 * frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Idle : BaseUI {
	
	[SerializeField]
	private Button m_BtnPort;
	
	[SerializeField]
	private Button m_BtnSail;
	
	[SerializeField]
	private Button m_BtnExplore;
	
	[SerializeField]
	private Text m_TextArea;
	
	[SerializeField]
	private Text m_TextPort;

	[SerializeField]
	private Image m_ImagePortIcon;
	
	[SerializeField]
	private FriendShips m_FriendShips;
	
	[SerializeField]
	private GameObject m_BtnPortStatusTip;
	
	[SerializeField]
	private GameObject m_BtnSailStatusTip;
	
	[SerializeField]
	private GameObject m_BtnExploreStatusTip;
	
	private Ship m_MainShip;
	private bool m_Initialized;
	
	public RectTransform BtnSail{
		get{
			return m_BtnSail.GetComponent<RectTransform>();
		}
	}
	
	/// <summary>
	/// Guarded by m_Initialized so that repeated shows do not add a second listener to each button.
	/// </summary>
	private void Initialize(){
		if (m_Initialized) {
			return;
		}
		m_MainShip = UIManager.Instance.MainUI.MainShip;
		m_Transform = gameObject.GetComponent<RectTransform>();

		BindBtnClickEvent(this.m_BtnPort);
		BindBtnClickEvent(this.m_BtnSail);
		BindBtnClickEvent(this.m_BtnExplore);

		m_Initialized = true;
	}

	protected override void BeforeShowUI(params object[] args){
		Initialize();
		MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;
		SinglePortConfig portConfig = ConfigLoader.Instance.PortConfig.GetPortConfig(shipInfo.CurrentPort);
		
		// The port's area value is used directly as an index into AreaList.
		Area areaConfig = ConfigLoader.Instance.AreaConfig.AreaList[portConfig.area];
		
		this.m_ImagePortIcon.sprite = portConfig.Sprite;
		this.m_ImagePortIcon.SetNativeSize();
		
		this.m_TextPort.text = portConfig.Name;
		this.m_TextArea.text = areaConfig.Name;

		//Speciality Investment
		int specialtyConfigId = portConfig.specialtyId;
		this.m_BtnPort.interactable = specialtyConfigId > 0;
		
		//update friend ships
		this.m_FriendShips.UpdateFriends(shipInfo.CurrentPort);
		
		UpdateStatusTips();
	}
	
	protected override void AfterShowUI(params object[] args){
		if (args == null || args.Length == 0) {
			return;
		}
		// Only the first argument is inspected, through ToString, so any object whose text matches
		// triggers the branch.
		string arg = args[0].ToString ();
		//leave explore 并且展示UI
		if ("LeaveExploring".Equals (arg)) {
			m_MainShip.Show (true);
		}
	}
	
	protected override void BeforeHideUI(params object[] args){
		if (args == null || args.Length == 0) {
			return;
		}
		string arg = args[0].ToString ();
		//EnterExploring 并且隐藏UI
		if ("EnterExploring".Equals (arg)) {
			m_MainShip.Hide (false);
		}
	}

	private void BindBtnClickEvent(Button btn){
		// The handler switches on the button's GameObject name captured here, so renaming a button
		// in the scene sends its clicks to the default branch, which only logs an error.
		string btnName = btn.name;
		btn.onClick.AddListener(
			delegate () {
				switch(btnName){
				//投资特产
				case "BtnPort":
					UIManager.Instance.ShowUI(EUIType.SPECIALITY_UI);
					break;
				case "BtnExplore":
					UIManager.Instance.ShowUI(EUIType.EXPLORE_UI,"EnterExploring");
					break;
				case "BtnSail":
					UIManager.Instance.ShowUI(EUIType.LINE_CHOOSE_UI);
					break;
				default:
					Debug.LogError("unknown button......");
					break;
				}
			});
	}
	
	void Update(){
		// Runs every frame so the badge follows currency and investment changes while the panel is
		// open.
		UpdateInvestTip();
	}

	private void UpdateStatusTips(){
		UpdateInvestTip();
		UpdateSailTip();
		UpdateExploreTip();
	}
	
	private void UpdateSailTip(){
		if (!m_BtnSailStatusTip) return;
	}
	
	private void UpdateExploreTip(){
		if (!m_BtnExploreStatusTip) return;
		
		MainShipInfo mainShipInfo = MainShipModel.Instance.MainShipInfo;
		PortInfo portInfo = PortModel.Instance.GetPortInfo(mainShipInfo.CurrentPort);
		
		// The explore badge is visible while the current port's treasure has not been collected.
		VoyageTools.SetGameObjectActive(m_BtnExploreStatusTip,!portInfo.GotTreasure);
		
	}
	
	private void UpdateInvestTip(){
		if (!m_BtnPortStatusTip) return;
		
		int currentPort = MainShipModel.Instance.MainShipInfo.CurrentPort;
		int specialityId = ConfigLoader.Instance.PortConfig.GetPortConfig(currentPort).specialtyId;
		// Ports without a speciality return here without touching the badge, which keeps whatever
		// state it already had.
		if (specialityId <= 0) return;
		
		PortInfo portInfo = PortModel.Instance.GetPortInfo(currentPort);
		
		GameObject investTip = this.m_BtnPortStatusTip;
		
		if (portInfo.Investing()) {
			VoyageTools.SetGameObjectActive(investTip,false);
			return;
		}
		
		Speciality specialityConfig = ConfigLoader.Instance.SpecialityConfig.GetSpecialityConfig(specialityId);
		
		int investLevel = portInfo.InvestLevel;
		int investMaxTimes = specialityConfig.InvestMaxTimes;
		
		// At the top level there is no next level to buy, so the badge hides.
		if (investLevel == investMaxTimes) {
			VoyageTools.SetGameObjectActive(investTip,false);
			return;
		}
		
		// Example: at level 2 of 5, if level 3 costs 100 diamonds, a player with 120 diamonds sees
		// the badge and one with 80 does not; any cost type other than diamonds is compared
		// against cash.
		Speciality.InvestLevelInfo investInfo = specialityConfig.GetSpecialtyInfoByLevel (investLevel + 1);
		
		bool show = true;
		if (investInfo.CostType == ECostType.COST_DIAMONDS) {
			long diamonds = UserInfoModel.Instance.UserInfo.Diamonds;
			show = diamonds >= investInfo.Cost;
		} else {
			long cash = UserInfoModel.Instance.UserInfo.Cash;
			show = cash >= investInfo.Cost;
		}
		VoyageTools.SetGameObjectActive(investTip,show);
	}
	
	public RectTransform GetPortBtnRectTransform(){
		// Returns null when the button is not assigned in the inspector, rather than throwing.
		if (this.m_BtnPort == null) {
			return null;
		}
		return this.m_BtnPort.GetComponent<RectTransform>();
	}
	
	public RectTransform GetExploreBtnRectTransform(){
		if (this.m_BtnExplore == null) {
			return null;
		}
		return this.m_BtnExplore.GetComponent<RectTransform>();
	}
}
