/*
 * Runs a guided in-game tutorial in which only one step is current at a time. Static hooks, called
 * from screens and model events, ask for steps by string key. A step starts only when tutorials
 * are not skipped, no level-up window is pending, no step is current, the key is not in the user's
 * finished list, and its optional reflective "Validate" check passes. The nested TutorialHelper
 * method named by the key then shows the overlay and subscribes to the events that end the step.
 * Finishing records the key in the user model, fires registered callbacks and by default picks the
 * next step from the main ship's status.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Voyage.Tutorial
{
	/// <summary>
	/// Each public entry point is static and reaches the shared state through the guarded Instance
	/// property, so all flags and the current step live on the one singleton object.
	/// </summary>
	public class TutorialManager : HESingleton<TutorialManager>
	{
		/// <summary>
		/// Joined to a tutorial key to name the check method on TutorialValidateHelper; a key whose
		/// value is "Pirate" is checked by "ValidatePirate".
		/// </summary>
		private static readonly string ValidateMethodPrefix = "Validate";
		/// <summary>
		/// Resources path that ShowTutorialView loads the first time it has to build the overlay.
		/// </summary>
		private static readonly string TutorialPrefabName = "Prefab/TutorialWindow";
		/// <summary>
		/// Guide ids looked up in GuideConfig by ToLisboa and FinishRacing.
		/// </summary>
		private static readonly int GuideTaskIdToLisboa = 100001;
		private static readonly int GuideTaskIdRacing = 100002;
		/// <summary>
		/// Ship id that FacebookForSailor looks up to find the ship's captain and its Facebook
		/// button.
		/// </summary>
		private static readonly int FaceBookShipId = 10003;

		/// <summary>
		/// The running step, or null when none is running; every start path refuses to start a step
		/// while this is set.
		/// </summary>
		private TutorialInfo m_CurrentTutorial;
		/// <summary>
		/// Overlay component, created lazily by ShowTutorialView and kept for later steps.
		/// </summary>
		private TutorialView m_TutorialView;
		/// <summary>
		/// Per-key callbacks that FinishCurrentTutorial invokes after recording the key; delegates
		/// added for the same key are combined.
		/// </summary>
		private Dictionary<string, UnityAction> m_TutorialFinishedAction;

		/// <summary>
		/// Both helpers are created lazily on first use and then reused.
		/// </summary>
		private TutorialHelper m_TutorialHelper;
		private TutorialValidateHelper m_TutorialValidateHelper;
		/// <summary>
		/// Validate-method lookups per key, including null entries for keys that have no check, so
		/// GetMethod runs at most once per key.
		/// </summary>
		private Dictionary<string, MethodInfo> m_CachedValidateMethod;

		/// <summary>
		/// Set by a level change and cleared by OnLevelUpWindowClose; while it is set, no new step
		/// is started.
		/// </summary>
		private bool m_WaitForLevelUpClose;
		private bool m_Init;
		/// <summary>
		/// Read from saved user info at init or set by the overlay's skip button; when true, nearly
		/// every method returns at once.
		/// </summary>
		private bool m_Skip;

		/// <summary>
		/// Returns null until the tutorial config is loaded; the static hooks dereference the
		/// result directly, so they depend on the config already being loaded.
		/// </summary>
		protected static TutorialManager Instance {
			get {
				if (ConfigLoader.Instance.TutorialConfig == null) {
					return null;
				}
				return HESingleton<TutorialManager>.Instance;
			}
		}

		/// <summary>
		/// InitManager does its work only on the first call; later calls return at once.
		/// </summary>
		public static void Init() {
			Instance.InitManager();
		}

		/// <summary>
		/// Hooks the UI mask counter, then offers the next step for the ship's current status.
		/// </summary>
		public static void OnMainMenuUILoaded() {
			Instance.Start();
		}

		/// <summary>
		/// Acts only while a collect-coin or race-result step has its overlay on stage; the view's
		/// remaining time is then cleared.
		/// </summary>
		public static void OnShipSailPort() {
			if (Instance.m_Skip) {
				return;
			}
			if (Instance.m_CurrentTutorial == null || Instance.m_TutorialView == null || !Instance.m_TutorialView.IsInStage()) {
				return;
			}
			if (TutorialKey.CollectCoin.Equals(Instance.m_CurrentTutorial.tutorialKey) || TutorialKey.RacingSuccess.Equals(Instance.m_CurrentTutorial.tutorialKey) || TutorialKey.RacingFailed.Equals(Instance.m_CurrentTutorial.tutorialKey)) {
				Instance.m_TutorialView.ClearRemainTime();
			}
		}

		/// <summary>
		/// Starts were refused while the level-up window was open, so the next step is offered
		/// again here.
		/// </summary>
		public static void OnLevelUpWindowClose() {
			Instance.m_WaitForLevelUpClose = false;
			Instance.TryNextTutorial();
		}

		/// <summary>
		/// FinishTutorial ends the step only when the given key is the current one; at any other
		/// time these hooks do nothing.
		/// </summary>
		public static void OnTreasureExplored() {
			Instance.FinishTutorial(TutorialKey.Exploring);
		}

		public static void OnSailorDetailShow() {
			Instance.FinishTutorial(TutorialKey.ShowSailor);
		}

		/// <summary>
		/// The keys are tried in order and the first unfinished key whose check passes starts; the
		/// later ones wait for another call.
		/// </summary>
		public static void OnShipListLoaded() {
			Instance.RunTutorial(new string[] {
				TutorialKey.MakeShip,
				TutorialKey.FinishShip,
				TutorialKey.GroupSail,
				TutorialKey.ShowSailor,
				TutorialKey.HireSailor,
				TutorialKey.AfterHire,
				TutorialKey.FacebookForSailor
			});
		}

		public static void OnPrayPopupShow() {
			Instance.FinishTutorial(TutorialKey.DoubleIncome);
		}

		public static void OnTaskEntranceViewShow() {
			Instance.RunTutorial(new string[] {
				TutorialKey.Task,
				TutorialKey.DoTask
			});
		}

		public static void OnDoubleIncomeShow() {
			Instance.RunTutorial(new string[]{
				TutorialKey.DoubleIncome,
				TutorialKey.DoDoubleIncome
			});
		}

		public static void OnStormFingerLine() {
			Instance.FinishTutorial(TutorialKey.Storm);
		}

		public static void OnDoubleIncomeCloseAfterHire() {
			Instance.FinishTutorial(TutorialKey.CloseDoubleIncome);
		}

		public static void OnAreaPortPrestigeUIClose() {
			Instance.FinishTutorial(TutorialKey.CloseAreaPort);
		}

		/// <summary>
		/// If finishing MakeShip starts another step through TryNextTutorial, the FacebookForSailor
		/// request that follows is refused because a step is then current.
		/// </summary>
		public static void OnShipBuild() {
			Instance.FinishTutorial(TutorialKey.MakeShip);
			Instance.RunTutorial(TutorialKey.FacebookForSailor);
		}

		public static void OnLoginFacebookInInviteUI() {
			Instance.FinishTutorial(TutorialKey.FacebookForDiamond);
		}

		public static void OnInviteFriendSuccess() {
			Instance.RunTutorial(TutorialKey.FacebookAward);
		}

		/// <summary>
		/// Returns the key when the step started and null when any guard refused it;
		/// OnPirateHappened and OnStormHappened compare this result to learn whether their step
		/// began.
		/// </summary>
		private string RunTutorial(string tutorialKey) {
			if (m_Skip) {
				return null;
			}
			if (m_WaitForLevelUpClose) {
				return null;
			}
			if (m_CurrentTutorial != null) {
				return null;
			}
			if (HasTutorialFinished(tutorialKey)) {
				return null;
			}
			if (!Validate(tutorialKey)) {
				return null;
			}
			InvokeTutorial(tutorialKey);
			return tutorialKey;
		}

		/// <summary>
		/// Sets the current step before invoking the helper, because helper methods read
		/// CurrentTutorial (param, dialogTextKey) and ShowTutorialView does nothing while it is
		/// null. No finished or validate checks are made here, which lets RunAnotherTutorial switch
		/// steps directly.
		/// </summary>
		private void InvokeTutorial(string tutorialKey) {
			if (m_Skip) {
				return;
			}
			m_CurrentTutorial = ConfigLoader.Instance.TutorialConfig.GetConfigByKey(tutorialKey);
			if (m_TutorialHelper == null) {
				m_TutorialHelper = new TutorialHelper();
			}
			// GetMethod(string) finds only public members, so only the helper's public step
			// methods can be reached by key; the private callbacks cannot.
			MethodInfo method = m_TutorialHelper.GetType().GetMethod(tutorialKey);
			method.Invoke(m_TutorialHelper, null);
		}

		/// <summary>
		/// Stops at the first key that starts, since from then on m_CurrentTutorial is set and any
		/// further attempt would be refused. Example: for {Task, DoTask}, with Task finished and
		/// DoTask's check passing, the result is DoTask; if nothing starts, the result is null.
		/// </summary>
		private string RunTutorial(string[] tutorialKeys) {
			if (m_Skip) {
				return null;
			}
			if (m_WaitForLevelUpClose) {
				return null;
			}
			if (m_CurrentTutorial != null) {
				return null;
			}
			string startedKey = null;
			for (int i = 0; i < tutorialKeys.Length; i ++) {
				startedKey = RunTutorial(tutorialKeys[i]);
				if (startedKey != null) {
					return tutorialKeys[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Ignores null or empty keys and any key that is not the current step, so stale hooks
		/// cannot end an unrelated step.
		/// </summary>
		private void FinishTutorial(string tutorialKey) {
			if (m_Skip) {
				return;
			}
			if (string.IsNullOrEmpty(tutorialKey) || m_CurrentTutorial == null || !m_CurrentTutorial.tutorialKey.Equals(tutorialKey)) {
				return;
			}
			FinishCurrentTutorial();
		}

		/// <summary>
		/// The pirate and storm listeners are added only while those steps are unfinished; each
		/// removes itself once its step actually starts.
		/// </summary>
		private void InitManager() {
			if (m_Init) {
				return;
			}
			m_Init = true;
			m_Skip = UserInfoModel.Instance.UserInfo.SkipTutorial;
			if (m_Skip) {
				// A skipping user gets all functions but three unlocked at once; otherwise
				// SailToLisboa starts, finishes itself at once and chains into TryNextTutorial.
				UnLockAllFunctions();
			} else {
				RunTutorial(TutorialKey.SailToLisboa);
			}
			// Runs in both branches, so the three functions kept out of UnLockAllFunctions are
			// still granted by level.
			UpdateFunctionWithLevel();
			AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_LEVEL_CHANGED, OnUserLevelChanged);
			if (!HasTutorialFinished(TutorialKey.Pirate)) {
				AbstractModel.RegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.PRIATE_HAPPENED, OnPirateHappened);
			}
			if (!HasTutorialFinished(TutorialKey.Storm)) {
				AbstractModel.RegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STORM_HAPPENED, OnStormHappened);
			}
		}

		/// <summary>
		/// Uses the static Instance rather than this, which is the same singleton object.
		/// </summary>
		private void Start() {
			UIManager.Instance.OnUIMaskCountChange.AddListener(OnUIMaskCountChanged);
			Instance.TryNextTutorial();
		}

		/// <summary>
		/// A count of zero gives pirate and storm another chance, matching their checks, which
		/// require no masking UI in stage.
		/// </summary>
		private void OnUIMaskCountChanged(int count) {
			if (m_Skip) {
				return;
			}
			if (count == 0) {
				RunTutorial(new string[]{
					TutorialKey.Pirate,
					TutorialKey.Storm
				});
			}
		}

		/// <summary>
		/// Every EFunction except TitleTab, DoubleIncome and Task, which UpdateFunctionWithLevel
		/// grants at levels 4, 9 and 6.
		/// </summary>
		private void UnLockAllFunctions() {
			List<EFunction> functionList = new List<EFunction>();
			foreach (EFunction function in Enum.GetValues(typeof(EFunction))) {
				if (function != EFunction.TitleTab && function != EFunction.DoubleIncome && function != EFunction.Task) {
					functionList.Add(function);
				}
			}
			UserInfoModel.Instance.UnlockFunction(functionList.ToArray());
		}

		/// <summary>
		/// Picks the candidate list by the main ship's status. Keys with no Validate method count
		/// as valid. Example: at SAIL_COMPLETE with CollectCoin finished and the race won,
		/// RacingSuccess passes and RacingFailed fails, so RacingSuccess starts.
		/// </summary>
		private void TryNextTutorial() {
			if (m_Skip) {
				return;
			}
			if (m_WaitForLevelUpClose) {
				return;
			}
			if (m_CurrentTutorial != null) {
				return;
			}
			string tutorialKey = null;
			EShipStatus status = MainShipModel.Instance.MainShipInfo.Status;
			switch (status) {
			case EShipStatus.IDLE:
				tutorialKey = RunTutorial(new string[]{
					TutorialKey.Invest, 
					TutorialKey.InvestItem, 
					TutorialKey.Explore, 
					TutorialKey.DoExplore,
					TutorialKey.InvestAgain,
					TutorialKey.InvestItemAgain,
					TutorialKey.Sailing,
					TutorialKey.ChooseRacing,
					TutorialKey.ShipGroup,
					TutorialKey.MakeShip,
					TutorialKey.FinishShip,
					TutorialKey.GroupSail,
					TutorialKey.ShowSailor,
					TutorialKey.HireSailor,
					TutorialKey.AfterHire
				});
				break;
			case EShipStatus.SAILING:
			case EShipStatus.SAIL_PIRATE_ATTACK:
				tutorialKey = RunTutorial(new string[]{
					TutorialKey.TapScreen, 
					TutorialKey.ToLisboa,
					TutorialKey.Racing,
					TutorialKey.FinishRacing,
					TutorialKey.Pirate,
					TutorialKey.Storm
				});
				break;
			case EShipStatus.SAIL_COMPLETE:
				tutorialKey = RunTutorial(new string[]{
					TutorialKey.CollectCoin,
					TutorialKey.RacingSuccess,
					TutorialKey.RacingFailed
				});
				break;
			case EShipStatus.EXPLORING:
				tutorialKey = RunTutorial(new string[]{
					TutorialKey.DoExplore,
					TutorialKey.Exploring,
					TutorialKey.ExploreTreasure
				});
				break;
			default:
				break;
			}
			// Runs when the list for the status started nothing, or when the status matched no
			// case, and offers the menu steps instead.
			if (tutorialKey == null) {
				RunTutorial(new string[]{
					TutorialKey.Skill,
					TutorialKey.TreasureList,
					TutorialKey.Port,
					TutorialKey.Task,
					TutorialKey.DoTask,
					TutorialKey.DoubleIncome,
					TutorialKey.DoDoubleIncome
				});
			}
		}

		/// <summary>
		/// Blocks new steps until the level-up window closes, then reapplies the level unlocks.
		/// </summary>
		private void OnUserLevelChanged() {
			m_WaitForLevelUpClose = true;
			UpdateFunctionWithLevel();
		}

		/// <summary>
		/// The thresholds add up: level 7 unlocks TitleTab and Task, and level 9 or above also
		/// unlocks DoubleIncome. Unlocks are repeated on each level change.
		/// </summary>
		private void UpdateFunctionWithLevel() {
			int level = UserInfoModel.Instance.UserInfo.Level;
			if (level >= 4) {
				UserInfoModel.Instance.UnlockFunction(EFunction.TitleTab);
			}
			if (level >= 6) {
				UserInfoModel.Instance.UnlockFunction(EFunction.Task);
			}
			if (level >= 9) {
				UserInfoModel.Instance.UnlockFunction(EFunction.DoubleIncome);
			}
		}

		/// <summary>
		/// Removes the listener only when the Pirate step really started; a refused start keeps it
		/// for the next pirate event.
		/// </summary>
		private void OnPirateHappened() {
			if (m_Skip) {
				return;
			}
			if (TutorialKey.Pirate.Equals(RunTutorial(TutorialKey.Pirate))) {
				AbstractModel.UnRegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.PRIATE_HAPPENED, OnPirateHappened);
			}
		}

		private void OnStormHappened() {
			if (m_Skip) {
				return;
			}
			if (TutorialKey.Storm.Equals(RunTutorial(TutorialKey.Storm))) {
				AbstractModel.UnRegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STORM_HAPPENED, OnStormHappened);
			}
		}

		/// <summary>
		/// Missing checks pass. Each check is invoked with no arguments and its result is cast to
		/// bool, so every "Validate" method must take no parameters and return bool.
		/// </summary>
		private bool Validate(string tutorialKey) {
			if (m_Skip) {
				return false;
			}
			if (m_TutorialValidateHelper == null) {
				m_TutorialValidateHelper = new TutorialValidateHelper();
			}
			if (m_CachedValidateMethod == null) {
				m_CachedValidateMethod = new Dictionary<string, MethodInfo>();
			}
			MethodInfo method;
			if (m_CachedValidateMethod.TryGetValue(tutorialKey, out method)) {
				// Cached hit: a null entry means this key has no check.
				return method == null || (bool)method.Invoke(m_TutorialValidateHelper, null);
			} else {
				method = m_TutorialValidateHelper.GetType().GetMethod(ValidateMethodPrefix + tutorialKey);
				m_CachedValidateMethod.Add(tutorialKey, method);
				return method == null || (bool)method.Invoke(m_TutorialValidateHelper, null);
			}
		}

		/// <summary>
		/// Replaces the current step without recording the old key or firing its callbacks, and
		/// bypasses the finished and validate checks; used to jump forward or back inside a chain
		/// of steps.
		/// </summary>
		private void RunAnotherTutorial(string tutorialKey) {
			if (m_Skip) {
				return;
			}
			if (m_TutorialView != null) {
				m_TutorialView.OutStage();
			}
			InvokeTutorial(tutorialKey);
		}

		/// <summary>
		/// Drops the step without recording it, so the key stays unfinished and can be offered
		/// again by a later hook. TryNextTutorial is not called.
		/// </summary>
		private void SkipCurrentTutorial() {
			if (m_CurrentTutorial == null) {
				return;
			}
			m_CurrentTutorial = null;
			if (m_TutorialView != null) {
				m_TutorialView.OutStage();
			}
		}

		/// <summary>
		/// The current step is cleared before the callbacks and TryNextTutorial run. This lets a
		/// callback such as OnDoubleIncomeFinished start the follow-up step, and TryNextTutorial
		/// then finds that step current and does nothing. Passing false lets the caller choose the
		/// next step itself.
		/// </summary>
		private void FinishCurrentTutorial(bool tryNext = true) {
			if (m_Skip) {
				return;
			}
			if (m_CurrentTutorial == null) {
				return;
			}
			string tutorialKey = m_CurrentTutorial.tutorialKey;
			m_CurrentTutorial = null;
			if (m_TutorialView != null) {
				m_TutorialView.OutStage();
			}
			// 调用本地模型的FinishTutorial接口
			FinishTutorialInModelOnly(tutorialKey);
			if (m_TutorialFinishedAction != null && m_TutorialFinishedAction.ContainsKey(tutorialKey) && m_TutorialFinishedAction[tutorialKey] != null) {
				m_TutorialFinishedAction[tutorialKey]();
			}
			if (tryNext) {
				TryNextTutorial();
			}
		}

		/// <summary>
		/// Marks the whole flow skipped, passes the current key (or null) to the user model, then
		/// records the name of every public TutorialKey field as finished.
		/// </summary>
		private void OnTutorialViewSkip() {
			m_Skip = true;
			UnLockAllFunctions();
			UserInfoModel.Instance.SkipTutorial(m_CurrentTutorial == null ? null : m_CurrentTutorial.tutorialKey);
			System.Reflection.FieldInfo[] fieldInfos = typeof(TutorialKey).GetFields();
			foreach (System.Reflection.FieldInfo fieldInfo in fieldInfos) {
				FinishTutorialInModelOnly(fieldInfo.Name);
			}
		}

		/// <summary>
		/// Records completion with the configured step only; the current step, the overlay and the
		/// callbacks are left untouched. Steps use it to mark keys in advance so candidate lists
		/// pass over them.
		/// </summary>
		private void FinishTutorialInModelOnly(string tutorialKey) {
			if (ConfigLoader.Instance.TutorialConfig == null) {
				return;
			}
			UserInfoModel.Instance.FinishTutorial(tutorialKey, ConfigLoader.Instance.TutorialConfig.GetConfigByKey(tutorialKey).step);
		}

		/// <summary>
		/// The user model's saved list is the only record of which keys are done.
		/// </summary>
		private List<string> FinishedList {
			get {
				return UserInfoModel.Instance.UserInfo.FinishedTutorials;
			}
		}

		private bool HasTutorialFinished(string tutorialKey) {
			return FinishedList.Contains(tutorialKey);
		}

		/// <summary>
		/// Does nothing when no step is current. The first call builds the overlay under
		/// PopUICanvas, hides it and wires close and skip. If the prefab cannot be loaded, it
		/// returns quietly and the step stays current with no overlay.
		/// </summary>
		private void ShowTutorialView(string[] dialogStrs, RectTransform targetRectTransform, float delay) {
			if (m_Skip) {
				return;
			}
			if (m_CurrentTutorial != null) {
				if (m_TutorialView == null) {
					GameObject prefab = Resources.Load<GameObject>(TutorialPrefabName);
					if (prefab == null) {
						return;
					}
					GameObject clone = GameObject.Instantiate(prefab);
					clone.transform.SetParent(HESingleton<CanvasManager>.Instance.PopUICanvas.transform, false);
					m_TutorialView = clone.GetComponent<TutorialView>();
					m_TutorialView.OutStage();
					m_TutorialView.RegisterClose(OnTutorialViewClose);
					m_TutorialView.RegisterSkip(OnTutorialViewSkip);
				}
				m_TutorialView.EnterStage(m_CurrentTutorial, dialogStrs, targetRectTransform, delay);
			}
		}

		/// <summary>
		/// Closing the overlay finishes the step and then offers the next one.
		/// </summary>
		private void OnTutorialViewClose() {
			if (m_Skip) {
				return;
			}
			if (m_CurrentTutorial == null) {
				return;
			}
			FinishCurrentTutorial();
		}

		/// <summary>
		/// A second action for the same key is combined with the first, so both run on finish.
		/// </summary>
		private void RegisterTutorialFinished(string tutorialKey, UnityAction action) {
			if (m_TutorialFinishedAction == null) {
				m_TutorialFinishedAction = new Dictionary<string, UnityAction>();
			}
			if (m_TutorialFinishedAction.ContainsKey(tutorialKey)) {
				m_TutorialFinishedAction[tutorialKey] += action;
			} else {
				m_TutorialFinishedAction.Add(tutorialKey, action);
			}
		}

		/// <summary>
		/// The key remains in the dictionary even when its delegate falls to null, which is why
		/// FinishCurrentTutorial checks the value for null.
		/// </summary>
		private void UnRegisterTutorialFinished(string tutorialKey, UnityAction action) {
			if (m_TutorialFinishedAction != null && m_TutorialFinishedAction.ContainsKey(tutorialKey)) {
				m_TutorialFinishedAction[tutorialKey] -= action;
			}
		}

		/// <summary>
		/// Holds the public "Validate"+key checks found by reflection. TitleTab availability is
		/// cached and refreshed on each FUNCTIONLIST_CHANGED event.
		/// </summary>
		private class TutorialValidateHelper
		{
			bool m_TitleTabAvailable;

			public TutorialValidateHelper() {
				UpdateFunctionAvailable();
				AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.FUNCTIONLIST_CHANGED, UpdateFunctionAvailable);
			}

			private void UpdateFunctionAvailable() {
				m_TitleTabAvailable = UserInfoModel.Instance.IsFunctionAvailable(EFunction.TitleTab);
			}

			/// <summary>
			/// TapScreen and ToLisboa pass only while the current route's StartPort is 0.
			/// </summary>
			public bool ValidateTapScreen() {
				RouteInfo routeInfo = MainShipModel.Instance.MainShipInfo.CurrentRoute;
				if (routeInfo.StartPort != 0) {
					return false;
				}
				return true;
			}

			public bool ValidateToLisboa() {
				RouteInfo routeInfo = MainShipModel.Instance.MainShipInfo.CurrentRoute;
				if (routeInfo.StartPort != 0) {
					return false;
				}
				return true;
			}

			public bool ValidateRacing() {
				return MainShipModel.Instance.MainShipInfo.CurrentRoute.RouteType == ERouteType.RACE;
			}

			public bool ValidateFinishRacing() {
				return MainShipModel.Instance.MainShipInfo.CurrentRoute.RouteType == ERouteType.RACE;
			}

			/// <summary>
			/// RacingSuccess and RacingFailed are exact opposites, so for a finished route only one
			/// of them can pass.
			/// </summary>
			public bool ValidateRacingSuccess() {
				return MainShipModel.Instance.MainShipInfo.CurrentRoute.RaceSuccess();
			}

			public bool ValidateRacingFailed() {
				return !MainShipModel.Instance.MainShipInfo.CurrentRoute.RaceSuccess();
			}

			/// <summary>
			/// Task, DoTask and the DoubleIncome checks pass only while their hover widget is
			/// active.
			/// </summary>
			public bool ValidateTask() {
				return UIManager.Instance.HoverUI.TaskEntranceView.gameObject.activeSelf;
			}

			public bool ValidateDoTask() {
				return UIManager.Instance.HoverUI.TaskEntranceView.gameObject.activeSelf;
			}

			public bool ValidateDoubleIncome() {
				return UIManager.Instance.HoverUI.DoubleIncomeUI.gameObject.activeSelf;
			}

			public bool ValidateDoDoubleIncome() {
				return UIManager.Instance.HoverUI.DoubleIncomeUI.gameObject.activeSelf;
			}

			/// <summary>
			/// Skill, TreasureList and Port depend only on the cached TitleTab flag.
			/// </summary>
			public bool ValidateSkill() {
				return m_TitleTabAvailable;
			}

			public bool ValidateTreasureList() {
				return m_TitleTabAvailable;
			}

			public bool ValidatePort() {
				return m_TitleTabAvailable;
			}

			/// <summary>
			/// FacebookAward needs a logged-in user and FacebookForSailor a logged-out one, and
			/// neither passes once the login award has been accepted.
			/// </summary>
			public bool ValidateFacebookAward() {
				return !UserInfoModel.Instance.UserInfo.AcceptedLoginFBAward && HESingleton<NetStatusManager>.Instance.FBIsLoggedIn();
			}

			public bool ValidateFacebookForSailor() {
				return !UserInfoModel.Instance.UserInfo.AcceptedLoginFBAward && !HESingleton<NetStatusManager>.Instance.FBIsLoggedIn() && UIManager.Instance.MainMenuUI.IsLoaded() && UIManager.Instance.ShipListUI.ShipList.IsLoaded();
			}

			/// <summary>
			/// Pirate and Storm need their incident in progress and no masking UI in stage.
			/// </summary>
			public bool ValidatePirate() {
				return SailingIncidentManager.Instance != null && SailingIncidentManager.Instance.IsInIncidentProgress(EEvent.PIRATE_ATTACK_EVENT) && BaseUI.GetMaskCountInStage() == 0;
			}

			public bool ValidateStorm() {
				return SailingIncidentManager.Instance != null && SailingIncidentManager.Instance.IsInIncidentProgress(EEvent.STORM_EVENT) && BaseUI.GetMaskCountInStage() == 0;
			}
		}

		/// <summary>
		/// Has one public method per tutorial key, invoked by name from InvokeTutorial. The private
		/// methods forward to the manager or handle events that end a step. Each step usually
		/// removes its own listeners when it ends.
		/// </summary>
		private class TutorialHelper
		{
			/// <summary>
			/// Delay handed from a step's finishing callback to the next step's ShowTutorialView;
			/// the consuming step resets it to 0.
			/// </summary>
			float nextDelay;

			public TutorialHelper() {
			}

			/// <summary>
			/// Valid inside step methods because InvokeTutorial sets the current step before
			/// invoking them.
			/// </summary>
			private TutorialInfo CurrentTutorial {
				get {
					return Instance.m_CurrentTutorial;
				}
			}

			private void RunTutorial(string tutorialKey) {
				Instance.RunTutorial(tutorialKey);
			}

			private void RunTutorial(string[] tutorialKeys) {
				Instance.RunTutorial(tutorialKeys);
			}

			private void RunAnotherTutorial(string tutorialKey) {
				Instance.RunAnotherTutorial(tutorialKey);
			}

			private void SkipCurrentTutorial() {
				Instance.SkipCurrentTutorial();
			}

			private void RegisterTutorialFinished(string tutorialKey, UnityAction action) {
				Instance.RegisterTutorialFinished(tutorialKey, action);
			}

			private void UnRegisterTutorialFinished(string tutorialKey, UnityAction action) {
				Instance.UnRegisterTutorialFinished(tutorialKey, action);
			}

			/// <summary>
			/// These overloads fill the missing dialog, target or delay with null or 0.
			/// </summary>
			private void ShowTutorialView() {
				Instance.ShowTutorialView(null, null, 0f);
			}

			private void ShowTutorialView(float delay) {
				Instance.ShowTutorialView(null, null, delay);
			}

			private void ShowTutorialView(string dialogStr) {
				Instance.ShowTutorialView(new string[]{dialogStr}, null, 0f);
			}

			private void ShowTutorialView(RectTransform targetRectTransform) {
				Instance.ShowTutorialView(null, targetRectTransform, 0f);
			}

			private void ShowTutorialView(RectTransform targetRectTransform, float delay) {
				Instance.ShowTutorialView(null, targetRectTransform, delay);
			}

			private void ShowTutorialView(string[] dialogStrs, RectTransform targetRectTransform) {
				Instance.ShowTutorialView(dialogStrs, targetRectTransform, 0f);
			}

			private void ShowTutorialView(string[] dialogStrs, RectTransform targetRectTransform, float delay) {
				Instance.ShowTutorialView(dialogStrs, targetRectTransform, delay);
			}

			private void FinishCurrentTutorial(bool tryNext = true) {
				Instance.FinishCurrentTutorial(tryNext);
			}

			private void FinishTutorialInModelOnly(string tutorialKey) {
				Instance.FinishTutorialInModelOnly(tutorialKey);
			}

			/// <summary>
			/// Plays the hand animation only when the overlay already exists.
			/// </summary>
			private void PlayArrowFlipper() {
				if (Instance.m_TutorialView != null) {
					Instance.m_TutorialView.PlayHandRLAnimation();
				}
			}

			/// <summary>
			/// param must be "port,profit". For "3,1.5", CurrentPort becomes 3 and BasicProfit 1.5,
			/// parsed with the invariant culture; a malformed value makes Parse throw. The ship is
			/// set sailing on a 60-distance route and the step finishes, so TryNextTutorial then
			/// sees SAILING.
			/// </summary>
			public void SailToLisboa() {
				long currentTime = HEUtils.GetTimeStamp(false);
				string[] paramParts = CurrentTutorial.param.Split(',');
				int curPort = int.Parse(paramParts[0]);
				float basicProfit = float.Parse(paramParts[1], System.Globalization.CultureInfo.InvariantCulture);
				MainShipInfo mainShip = MainShipModel.Instance.MainShipInfo;
				mainShip.CurrentPort = curPort;
				mainShip.Status = EShipStatus.SAILING;
				RouteInfo routeInfo = new RouteInfo(mainShip.ShipId, EShipType.MAIN_SHIP, 0, curPort, ERouteType.NORMAL);
				routeInfo.SailStartTime = currentTime;
				routeInfo.LastBalanceTime = currentTime;
				routeInfo.TotalDistance = 60f;
				routeInfo.RemainDistance = 60f;
				routeInfo.BasicProfit = basicProfit;
				mainShip.CurrentRoute = routeInfo;
				MainShipModel.Instance.SetDataModified();
				FinishCurrentTutorial();
			}

			/// <summary>
			/// The dialog puts the route's end-port name into "firstPort". The step ends on overlay
			/// close or when the ship reaches SAIL_COMPLETE.
			/// </summary>
			public void TapScreen() {
				int finishedPort = MainShipModel.Instance.MainShipInfo.CurrentRoute.EndPort;
				SinglePortConfig portConfig = ConfigLoader.Instance.PortConfig.GetPortConfig(finishedPort);
				string dialogStr = HESingleton<Localizatron>.Instance.Translate(CurrentTutorial.dialogTextKey, "firstPort", portConfig.Name);
				ShowTutorialView(dialogStr);
				RegisterTutorialFinished(TutorialKey.TapScreen, OnTapScreenFinished);
				AbstractModel.RegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STATUS_CHANGED, OnMainShipStatusChangedInTapScreen);
			}

			private void OnMainShipStatusChangedInTapScreen() {
				if (MainShipModel.Instance.MainShipInfo.Status == EShipStatus.SAIL_COMPLETE) {
					FinishCurrentTutorial();
				}
			}

			/// <summary>
			/// Removes both listeners. If the ship is still sailing, it triggers the speed-up
			/// incident; if the sail is complete, it leaves a delay of -1 for the next step.
			/// </summary>
			private void OnTapScreenFinished() {
				UnRegisterTutorialFinished(TutorialKey.TapScreen, OnTapScreenFinished);
				AbstractModel.UnRegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STATUS_CHANGED, OnMainShipStatusChangedInTapScreen);
				if (MainShipModel.Instance.MainShipInfo.Status == EShipStatus.SAILING) {
					SailingIncidentManager.Instance.TriggerIncidentEvent(EEvent.SPEEDUP_EVENT);
				} else if (MainShipModel.Instance.MainShipInfo.Status == EShipStatus.SAIL_COMPLETE) {
					nextDelay = -1f;
				}
			}

			/// <summary>
			/// Shows a guide instead of the overlay, so the step stays current until the ship
			/// reaches SAIL_COMPLETE.
			/// </summary>
			public void ToLisboa() {
				UserInfoModel.Instance.UnlockFunction(EFunction.TapLottery);
				HESingleton<GuideManager>.Instance.ShowGuide(ConfigLoader.Instance.GuideConfig.GetGuide(GuideTaskIdToLisboa));
				AbstractModel.RegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STATUS_CHANGED, OnMainShipStatusChangedInToLisboa);
			}

			private void OnMainShipStatusChangedInToLisboa() {
				if (MainShipModel.Instance.MainShipInfo.Status == EShipStatus.SAIL_COMPLETE) {
					HESingleton<GuideManager>.Instance.HideGuideWithComplete();
					AbstractModel.UnRegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STATUS_CHANGED, OnMainShipStatusChangedInToLisboa);
					nextDelay = -1f;
					FinishCurrentTutorial();
				}
			}

			/// <summary>
			/// Marks TapScreen and ToLisboa finished so the sailing list will not offer them again.
			/// Uses the pending delay, and ends when the ship returns to IDLE.
			/// </summary>
			public void CollectCoin() {
				UserInfoModel.Instance.UnlockFunction(new EFunction[]{EFunction.TapLottery, EFunction.TopBanner});
				FinishTutorialInModelOnly(TutorialKey.TapScreen);
				FinishTutorialInModelOnly(TutorialKey.ToLisboa);
				int finishedPort = MainShipModel.Instance.MainShipInfo.CurrentRoute.EndPort;
				SinglePortConfig portConfig = ConfigLoader.Instance.PortConfig.GetPortConfig(finishedPort);
				string dialogStr = HESingleton<Localizatron>.Instance.Translate(CurrentTutorial.dialogTextKey, "firstPort", portConfig.Name);
				ShowTutorialView(new string[]{dialogStr}, UIManager.Instance.MainUI.Sail.NormalSailing.GetCollectBtnRectTransform(), nextDelay);
				nextDelay = 0f;
				AbstractModel.RegisterEventListener <MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STATUS_CHANGED , OnMainShipStatusChangedInCollectCoin);
			}

			private void OnMainShipStatusChangedInCollectCoin() {
				if (MainShipModel.Instance.MainShipInfo.Status == EShipStatus.IDLE) {
					AbstractModel.UnRegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STATUS_CHANGED , OnMainShipStatusChangedInCollectCoin);
					FinishCurrentTutorial();
				}
			}

			/// <summary>
			/// Ends when the speciality UI opens.
			/// </summary>
			public void Invest() {
				ShowTutorialView(UIManager.Instance.MainUI.Idle.GetPortBtnRectTransform());
				UIManager.Instance.OnUIShow.AddListener(OnUIShowInInvest);
			}

			private void OnUIShowInInvest(EUIType uiType) {
				if (uiType == EUIType.SPECIALITY_UI) {
					UIManager.Instance.OnUIShow.RemoveListener(OnUIShowInInvest);
					FinishCurrentTutorial();
				}
			}

			/// <summary>
			/// Opens the speciality UI when needed so the invest button can be targeted. Ends on
			/// the next port investment, which also hides the UI.
			/// </summary>
			public void InvestItem() {
				if (!UIManager.Instance.SpecialityUI.IsOpen()) {
					UIManager.Instance.ShowUI(EUIType.SPECIALITY_UI);
				}
				ShowTutorialView(UIManager.Instance.SpecialityUI.GetInvestBtnRectTransform());
				AbstractModel.RegisterEventListener<PortModel, EPortModelEvent>(EPortModelEvent.INVEST_PORT, OnInvestPortInInvestItem);
			}

			private void OnInvestPortInInvestItem() {
				AbstractModel.UnRegisterEventListener <PortModel, EPortModelEvent>(EPortModelEvent.INVEST_PORT , OnInvestPortInInvestItem);
				UIManager.Instance.HideUI(EUIType.SPECIALITY_UI);
				FinishCurrentTutorial();
			}

			public void Explore() {
				ShowTutorialView(UIManager.Instance.MainUI.Idle.GetExploreBtnRectTransform());
				UIManager.Instance.OnUIShow.AddListener(OnUIShowInExplore);
			}

			private void OnUIShowInExplore(EUIType uiType) {
				if (uiType == EUIType.EXPLORE_UI) {
					UIManager.Instance.OnUIShow.RemoveListener(OnUIShowInExplore);
					FinishCurrentTutorial();
				}
			}

			/// <summary>
			/// When the ship is idle, opens the explore UI and delays the overlay by 2 seconds;
			/// otherwise shows it at once. No ending listener is added, so the step ends through
			/// the overlay's close callback.
			/// </summary>
			public void DoExplore() {
				if (MainShipModel.Instance.MainShipInfo.Status == EShipStatus.IDLE) {
					if (!UIManager.Instance.ExploreUI.IsOpen()) {
						UIManager.Instance.ShowUI(EUIType.EXPLORE_UI, "EnterExploring");
					}
					ShowTutorialView(2f);
				} else {
					ShowTutorialView();
				}
			}

			/// <summary>
			/// Shows nothing; OnTreasureExplored ends the step, and the finish callback removes
			/// itself.
			/// </summary>
			public void Exploring() {
				RegisterTutorialFinished(TutorialKey.Exploring, OnExploringFinished);
			}

			private void OnExploringFinished() {
				UnRegisterTutorialFinished(TutorialKey.Exploring, OnExploringFinished);
				FinishCurrentTutorial();
			}

			/// <summary>
			/// Without a pending treasure bubble, switches straight to Exploring without recording
			/// ExploreTreasure.
			/// </summary>
			public void ExploreTreasure() {
				if (UIManager.Instance.MainUI.Explore.HasTreatureNotGot()) {
					ShowTutorialView(UIManager.Instance.MainUI.Explore.GetBubbleRectTransform());
					AbstractModel.RegisterEventListener<PortModel, EPortModelEvent>(EPortModelEvent.EXPLORED_PORT_TREASURE, OnExploreTreasure);
				} else {
					RunAnotherTutorial(TutorialKey.Exploring);
				}
			}

			/// <summary>
			/// Finishes without TryNextTutorial so that Treasure is the step that starts next.
			/// </summary>
			private void OnExploreTreasure() {
				AbstractModel.UnRegisterEventListener<PortModel, EPortModelEvent>(EPortModelEvent.EXPLORED_PORT_TREASURE, OnExploreTreasure);
				FinishCurrentTutorial(false);
				RunTutorial(TutorialKey.Treasure);
			}

			/// <summary>
			/// The goods name comes from the chain current port, its rumour, and the rumour's
			/// goods; the overlay targets the OK button of the explore confirm UI.
			/// </summary>
			public void Treasure() {
				MainShipInfo shipInfo = MainShipModel.Instance.MainShipInfo;
				int rumourId = ConfigLoader.Instance.PortConfig.GetPortConfig(shipInfo.CurrentPort).rumourId;
				Rumour rumour = ConfigLoader.Instance.RumourConfig.GetRumourConfig(rumourId);
				Goods goods = ConfigLoader.Instance.GoodsConfig.GetGoodsConfig(rumour.goodsId);
				string dialogStr = HESingleton<Localizatron>.Instance.Translate(CurrentTutorial.dialogTextKey, "treasure", goods.Name);
				ShowTutorialView(new string[]{dialogStr}, UIManager.Instance.ExploreConfirmUI.ButtonOK);
				UIManager.Instance.OnUIShow.AddListener(OnUIShowInTreasure);
			}

			/// <summary>
			/// When the explore UI shows, ends this step and starts InvestAgain with a 2-second
			/// delay.
			/// </summary>
			private void OnUIShowInTreasure(EUIType uiType) {
				if (uiType == EUIType.EXPLORE_UI) {
					UIManager.Instance.OnUIShow.RemoveListener(OnUIShowInTreasure);
					FinishCurrentTutorial(false);
					nextDelay = 2f;
					RunTutorial(TutorialKey.InvestAgain);
				}
			}

			/// <summary>
			/// Uses the delay set by OnUIShowInTreasure and then resets it.
			/// </summary>
			public void InvestAgain() {
				UserInfoModel.Instance.UnlockFunction(EFunction.ReturnInExplore);
				FinishTutorialInModelOnly(TutorialKey.Treasure);
				ShowTutorialView(UIManager.Instance.MainUI.Idle.GetPortBtnRectTransform(), nextDelay);
				nextDelay = 0f;
				UIManager.Instance.OnUIShow.AddListener(OnUIShowInInvestAgain);
			}

			private void OnUIShowInInvestAgain(EUIType uiType) {
				if (uiType == EUIType.SPECIALITY_UI) {
					UIManager.Instance.OnUIShow.RemoveListener(OnUIShowInInvestAgain);
					FinishCurrentTutorial();
				}
			}

			/// <summary>
			/// Completes the current port investment through PortModel before pointing at the
			/// invest button again.
			/// </summary>
			public void InvestItemAgain() {
				PortModel.Instance.FinishCurrentInvestDirectly();
				if (!UIManager.Instance.SpecialityUI.IsOpen()) {
					UIManager.Instance.ShowUI(EUIType.SPECIALITY_UI);
				}
				ShowTutorialView(UIManager.Instance.SpecialityUI.GetInvestBtnRectTransform());
				AbstractModel.RegisterEventListener<PortModel, EPortModelEvent>(EPortModelEvent.INVEST_PORT, OnInvestPortInInvestItemAgain);
			}

			private void OnInvestPortInInvestItemAgain() {
				AbstractModel.UnRegisterEventListener<PortModel, EPortModelEvent>(EPortModelEvent.INVEST_PORT, OnInvestPortInInvestItemAgain);
				UIManager.Instance.HideUI(EUIType.SPECIALITY_UI);
				FinishCurrentTutorial();
			}

			public void Sailing() {
				ShowTutorialView(UIManager.Instance.MainUI.Idle.BtnSail);
				UIManager.Instance.OnUIShow.AddListener(OnUIShowInSailing);
			}

			private void OnUIShowInSailing(EUIType uiType) {
				if (uiType == EUIType.LINE_CHOOSE_UI) {
					UIManager.Instance.OnUIShow.RemoveListener(OnUIShowInSailing);
					FinishCurrentTutorial();
				}
			}

			/// <summary>
			/// Ends when the ship starts sailing, leaving a 3-second delay for Racing.
			/// </summary>
			public void ChooseRacing() {
				if (!UIManager.Instance.LineChooseUI.IsOpen()) {
					UIManager.Instance.ShowUI(EUIType.LINE_CHOOSE_UI);
				}
				ShowTutorialView(UIManager.Instance.LineChooseUI.RaceSailBtn);
				AbstractModel.RegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STATUS_CHANGED, OnMainShipStatusChangedInChooseRacing);
			}

			private void OnMainShipStatusChangedInChooseRacing() {
				if (MainShipModel.Instance.MainShipInfo.Status == EShipStatus.SAILING) {
					AbstractModel.UnRegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STATUS_CHANGED, OnMainShipStatusChangedInChooseRacing);
					nextDelay = 3f;
					FinishCurrentTutorial();
				}
			}

			/// <summary>
			/// Ends on overlay close or at SAIL_COMPLETE. The finish callback removes both hooks
			/// and sets a delay of -1 when the sail has completed.
			/// </summary>
			public void Racing() {
				ShowTutorialView(nextDelay);
				nextDelay = 0f;
				RegisterTutorialFinished(TutorialKey.Racing, OnRacingFinished);
				AbstractModel.RegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STATUS_CHANGED, OnMainShipStatusChangedInRacing);
			}

			private void OnMainShipStatusChangedInRacing() {
				if (MainShipModel.Instance.MainShipInfo.Status == EShipStatus.SAIL_COMPLETE) {
					FinishCurrentTutorial();
				}
			}

			private void OnRacingFinished() {
				AbstractModel.UnRegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STATUS_CHANGED, OnMainShipStatusChangedInRacing);
				UnRegisterTutorialFinished(TutorialKey.Racing, OnRacingFinished);
				if (MainShipModel.Instance.MainShipInfo.Status == EShipStatus.SAIL_COMPLETE){
					nextDelay = -1f;
				}
			}

			public void FinishRacing() {
				HESingleton<GuideManager>.Instance.ShowGuide(ConfigLoader.Instance.GuideConfig.GetGuide(GuideTaskIdRacing));
				AbstractModel.RegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STATUS_CHANGED, OnMainShipStatusChangedInFinishRacing);
			}

			/// <summary>
			/// At SAIL_COMPLETE, completes the guide, hides the stat, shop, leaderboard and setting
			/// UIs, and leaves a delay of -1.
			/// </summary>
			private void OnMainShipStatusChangedInFinishRacing() {
				if (MainShipModel.Instance.MainShipInfo.Status == EShipStatus.SAIL_COMPLETE) {
					HESingleton<GuideManager>.Instance.HideGuideWithComplete();
					AbstractModel.UnRegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STATUS_CHANGED, OnMainShipStatusChangedInFinishRacing);
					UIManager.Instance.HideUI(EUIType.STAT_UI);
					UIManager.Instance.HideUI(EUIType.SHOP_UI);
					UIManager.Instance.HideUI(EUIType.LEADERBOARD_UI);
					UIManager.Instance.HideUI(EUIType.SETTING_UI);
					nextDelay = -1f;
					FinishCurrentTutorial();
				}
			}

			/// <summary>
			/// Marks the racing steps and the opposite outcome finished, so only this result step
			/// is shown. Ends on the next cash change without offering another step.
			/// </summary>
			public void RacingSuccess() {
				FinishTutorialInModelOnly(TutorialKey.Racing);
				FinishTutorialInModelOnly(TutorialKey.FinishRacing);
				FinishTutorialInModelOnly(TutorialKey.RacingFailed);
				ShowTutorialView(UIManager.Instance.ExpressSuccessUI.GetOKBtnRectTransform(), nextDelay);
				nextDelay = 0f;
				AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_CASH_CHANGED, OnCashChangedInRacingResult);
			}

			public void RacingFailed() {
				FinishTutorialInModelOnly(TutorialKey.Racing);
				FinishTutorialInModelOnly(TutorialKey.FinishRacing);
				FinishTutorialInModelOnly(TutorialKey.RacingSuccess);
				ShowTutorialView(UIManager.Instance.MainUI.Sail.NormalSailing.GetCollectBtnRectTransform(), nextDelay);
				nextDelay = 0f;
				AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_CASH_CHANGED, OnCashChangedInRacingResult);
			}

			private void OnCashChangedInRacingResult() {
				AbstractModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_CASH_CHANGED, OnCashChangedInRacingResult);
				FinishCurrentTutorial(false);
			}

			/// <summary>
			/// Unlocks four functions. When the ship list shows, the step finishes without offering
			/// the next one, so the ship list steps wait for their own hook.
			/// </summary>
			public void ShipGroup() {
				UserInfoModel.Instance.UnlockFunction(new EFunction[]{EFunction.SailUI, EFunction.BottomBanner, EFunction.Mermaid, EFunction.LoopLottery});
				ShowTutorialView(UIManager.Instance.MainMenuUI.GetShipBtnGroup());
				UIManager.Instance.OnUIShow.AddListener(OnUIShowInShipGroup);
			}

			private void OnUIShowInShipGroup(EUIType uiType) {
				if (uiType == EUIType.SHIP_LIST_UI) {
					UIManager.Instance.OnUIShow.RemoveListener(OnUIShowInShipGroup);
					FinishCurrentTutorial(false);
				}
			}

			/// <summary>
			/// Switches to tab 1. If the menu or ship list is not loaded, the step is dropped
			/// unrecorded so a later hook can retry. No ending listener is added; OnShipBuild
			/// finishes it.
			/// </summary>
			public void MakeShip() {
				UIManager.Instance.MainMenuUI.SwitchToIndex(1);
				if (!UIManager.Instance.MainMenuUI.IsLoaded() || !UIManager.Instance.ShipListUI.ShipList.IsLoaded()) {
					SkipCurrentTutorial();
					return;
				}
				UIManager.Instance.ShipListUI.ShipList.BackToTop();
				UIManager.Instance.ShipListUI.ShipList.DisableScroll();
				ShowTutorialView(UIManager.Instance.ShipListUI.ShipList.GetFirstBtnRectTransform());
			}

			/// <summary>
			/// Finishes at once when no ship is being built. Otherwise ends on build completion or
			/// on a diamond change, and the diamond path also marks GroupSail finished.
			/// </summary>
			public void FinishShip() {
				if (!ShipModel.Instance.HasShipInBuilding()) {
					FinishCurrentTutorial();
					return;
				}
				UIManager.Instance.MainMenuUI.SwitchToIndex(1);
				if (!UIManager.Instance.MainMenuUI.IsLoaded() || !UIManager.Instance.ShipListUI.ShipList.IsLoaded()) {
					SkipCurrentTutorial();
					return;
				}
				UIManager.Instance.ShipListUI.ShipList.BackToTop();
				ShowTutorialView(UIManager.Instance.ShipListUI.ShipList.GetFirstBtnRectTransform());
				AbstractModel.RegisterEventListener<ShipModel, EShipModelEvent>(EShipModelEvent.SHIP_BUILD_COMPLETE, OnShipBuildInFinishShip);
				AbstractModel.RegisterEventListener <UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_DIAMOND_CHANGED , OnDiamondChangedInFinishShip);
			}

			private void OnShipBuildInFinishShip() {
				AbstractModel.UnRegisterEventListener<ShipModel, EShipModelEvent>(EShipModelEvent.SHIP_BUILD_COMPLETE, OnShipBuildInFinishShip);
				AbstractModel.UnRegisterEventListener <UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_DIAMOND_CHANGED , OnDiamondChangedInFinishShip);
				FinishCurrentTutorial();
			}

			private void OnDiamondChangedInFinishShip() {
				AbstractModel.UnRegisterEventListener <UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_DIAMOND_CHANGED , OnDiamondChangedInFinishShip);
				AbstractModel.UnRegisterEventListener<ShipModel, EShipModelEvent>(EShipModelEvent.SHIP_BUILD_COMPLETE, OnShipBuildInFinishShip);
				FinishTutorialInModelOnly(TutorialKey.GroupSail);
				FinishCurrentTutorial();
			}

			public void GroupSail() {
				UIManager.Instance.MainMenuUI.SwitchToIndex(1);
				if (!UIManager.Instance.MainMenuUI.IsLoaded() || !UIManager.Instance.ShipListUI.ShipList.IsLoaded()) {
					SkipCurrentTutorial();
					return;
				}
				UIManager.Instance.ShipListUI.ShipList.BackToTop();
				ShowTutorialView(UIManager.Instance.ShipListUI.ShipList.GetFirstBtnRectTransform());
				AbstractModel.RegisterEventListener<ShipModel, EShipModelEvent>(EShipModelEvent.SHIP_START_SAIL, OnShipSailInGroupSail);
			}

			private void OnShipSailInGroupSail() {
				AbstractModel.UnRegisterEventListener<ShipModel, EShipModelEvent>(EShipModelEvent.SHIP_START_SAIL, OnShipSailInGroupSail);
				FinishCurrentTutorial();
			}

			/// <summary>
			/// Ends through the OnSailorDetailShow hook.
			/// </summary>
			public void ShowSailor() {
				UIManager.Instance.MainMenuUI.SwitchToIndex(1);
				if (!UIManager.Instance.MainMenuUI.IsLoaded() || !UIManager.Instance.ShipListUI.ShipList.IsLoaded()) {
					SkipCurrentTutorial();
					return;
				}
				UIManager.Instance.ShipListUI.ShipList.BackToTop();
				ShowTutorialView(UIManager.Instance.ShipListUI.ShipList.GetFirstCaptainRectTransform());
			}

			public void HireSailor() {
				UIManager.Instance.MainMenuUI.SwitchToIndex(1);
				if (!UIManager.Instance.MainMenuUI.IsLoaded() || !UIManager.Instance.ShipListUI.ShipList.IsLoaded()) {
					SkipCurrentTutorial();
					return;
				}
				UIManager.Instance.ShipListUI.ShipList.BackToTop();
				UIManager.Instance.ShipListUI.ShipList.ShowFirstShipDetail();
				ShowTutorialView(UIManager.Instance.ShipListUI.ShipList.GetFirstHireRectTransform());
				AbstractModel.RegisterEventListener<SailorModel, ESailorModelEvent>(ESailorModelEvent.EMPLOY_NPC, OnEmployNpcInHireSailor);
			}

			/// <summary>
			/// Scrolling, disabled since MakeShip, is re-enabled once a sailor is hired.
			/// </summary>
			private void OnEmployNpcInHireSailor() {
				AbstractModel.UnRegisterEventListener<SailorModel, ESailorModelEvent>(ESailorModelEvent.EMPLOY_NPC, OnEmployNpcInHireSailor);
				FinishCurrentTutorial();
				UIManager.Instance.ShipListUI.ShipList.EnableScroll();
			}

			/// <summary>
			/// Unlike the other ship steps, only the main menu's load state is checked here. Ends
			/// without TryNextTutorial when the main UI shows.
			/// </summary>
			public void AfterHire() {
				UIManager.Instance.MainMenuUI.SwitchToIndex(1);
				if (!UIManager.Instance.MainMenuUI.IsLoaded()) {
					SkipCurrentTutorial();
					return;
				}
				ShowTutorialView(UIManager.Instance.MainMenuUI.BtnMain);
				UIManager.Instance.OnUIShow.AddListener(OnUIShowInAfterHire);
			}

			private void OnUIShowInAfterHire(EUIType uiType) {
				if (uiType == EUIType.MAIN_UI) {
					UIManager.Instance.OnUIShow.RemoveListener(OnUIShowInAfterHire);
					FinishCurrentTutorial(false);
				}
			}

			/// <summary>
			/// With daily diamond rewards above 0, the step is dropped unrecorded. Otherwise it is
			/// recorded finished before the overlay appears, so it is offered at most once.
			/// </summary>
			public void Pirate() {
				if (HESingleton<SkillManager>.Instance.GetDailyDiamondRewards() > 0) {
					SkipCurrentTutorial();
					return;
				}
				FinishTutorialInModelOnly(TutorialKey.Pirate);
				PirateIncidentController controller = SailingIncidentManager.Instance.GetController(EEvent.PIRATE_ATTACK_EVENT) as PirateIncidentController;
				ShowTutorialView(controller.GetPirateShipRectTransform());
			}

			/// <summary>
			/// The dialog keys are comma-separated and translated one by one; only
			/// "tutorialkey_task2" gets the "num" value. On the task window's show, the step ends
			/// and DoTask starts.
			/// </summary>
			public void Task() {
				if (BaseUI.GetMaskCountInStage() > 0) {
					SkipCurrentTutorial();
					return;
				}
				// 这里的num是写死的
				string[] dialogKeys = CurrentTutorial.dialogTextKey.Split(',');
				string[] dialogStrs = new string[dialogKeys.Length];
				for (int i = 0; i < dialogKeys.Length; i ++) {
					if ("tutorialkey_task2".Equals(dialogKeys[i])) {
						dialogStrs[i] = HESingleton<Localizatron>.Instance.Translate(dialogKeys[i], "num", TaskModel.TASK_NUM_EVERY_DAY.ToString());
					} else {
						dialogStrs[i] = HESingleton<Localizatron>.Instance.Translate(dialogKeys[i]);
					}
				}
				ShowTutorialView(dialogStrs, UIManager.Instance.HoverUI.TaskEntranceView.GetTaskBtnRectTransform());
				UIManager.Instance.OnUIShow.AddListener(OnUIShowInTask);
			}

			private void OnUIShowInTask(EUIType uiType) {
				if (uiType == EUIType.TASK_POP_WINDOW) {
					UIManager.Instance.OnUIShow.RemoveListener(OnUIShowInTask);
					FinishCurrentTutorial(false);
					RunTutorial(TutorialKey.DoTask);
				}
			}

			/// <summary>
			/// If the task window is not active, switches back to Task.
			/// </summary>
			public void DoTask() {
				if (!UIManager.Instance.TaskPopWindow.gameObject.activeSelf) {
					RunAnotherTutorial(TutorialKey.Task);
					return;
				}
				ShowTutorialView(UIManager.Instance.TaskPopWindow.BtnSail);
				AbstractModel.RegisterEventListener<TaskModel, ETaskModelEvent>(ETaskModelEvent.TASK_START, OnTaskStartInDoTask);
			}

			private void OnTaskStartInDoTask() {
				AbstractModel.UnRegisterEventListener<TaskModel, ETaskModelEvent>(ETaskModelEvent.TASK_START, OnTaskStartInDoTask);
				FinishCurrentTutorial();
			}

			/// <summary>
			/// When a won race or a task route is waiting to be collected, the overlay waits until
			/// the ship becomes IDLE. Its finish callback starts DoDoubleIncome, which can start
			/// because the current step was cleared beforehand.
			/// </summary>
			public void DoubleIncome() {
				if (BaseUI.GetMaskCountInStage() > 0) {
					SkipCurrentTutorial();
					return;
				}
				MainShipInfo mainShipInfo = MainShipModel.Instance.MainShipInfo;
				if (mainShipInfo.Status == EShipStatus.SAIL_COMPLETE) {
					if ((mainShipInfo.CurrentRoute.RouteType == ERouteType.RACE && mainShipInfo.CurrentRoute.RaceSuccess()) || mainShipInfo.CurrentRoute.TaskRoute) {
						AbstractModel.RegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STATUS_CHANGED, OnMainShipStatusChangedInDoubleIncome);
						return;
					}
				}
				ShowTutorialView(UIManager.Instance.HoverUI.DoubleIncomeUI.BtnVideo);
				RegisterTutorialFinished(TutorialKey.DoubleIncome, OnDoubleIncomeFinished);
			}

			private void OnMainShipStatusChangedInDoubleIncome() {
				if (MainShipModel.Instance.MainShipInfo.Status == EShipStatus.IDLE) {
					AbstractModel.UnRegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STATUS_CHANGED, OnMainShipStatusChangedInDoubleIncome);
					ShowTutorialView(UIManager.Instance.HoverUI.DoubleIncomeUI.BtnVideo);
					RegisterTutorialFinished(TutorialKey.DoubleIncome, OnDoubleIncomeFinished);
				}
			}

			private void OnDoubleIncomeFinished() {
				UnRegisterTutorialFinished(TutorialKey.DoubleIncome, OnDoubleIncomeFinished);
				RunTutorial(TutorialKey.DoDoubleIncome);
			}

			/// <summary>
			/// Records DoubleIncome. If the pray popup is closed, switches back to DoubleIncome;
			/// otherwise sets up a video-free hire before pointing at the hire button.
			/// </summary>
			public void DoDoubleIncome() {
				FinishTutorialInModelOnly(TutorialKey.DoubleIncome);
				PrayPopupWindow prayPopupWindow = UIManager.Instance.HoverUI.DoubleIncomeUI.PrayPopupWindow;
				if (!prayPopupWindow.IsOpen()) {
					RunAnotherTutorial(TutorialKey.DoubleIncome);
					return;
				}
				prayPopupWindow.HireWithoutVideo();
				ShowTutorialView(prayPopupWindow.BtnHire);
				AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.DOUBLE_PROFIT_DEADLINE_CHANGED, OnDoubleProfitInDoDoubleIncome);
			}

			/// <summary>
			/// Ends this step without offering the next one and switches to CloseDoubleIncome.
			/// </summary>
			private void OnDoubleProfitInDoDoubleIncome() {
				AbstractModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.DOUBLE_PROFIT_DEADLINE_CHANGED, OnDoubleProfitInDoDoubleIncome);
				FinishCurrentTutorial(false);
				RunAnotherTutorial(TutorialKey.CloseDoubleIncome);
			}

			/// <summary>
			/// Stays current with no overlay until the OnDoubleIncomeCloseAfterHire hook finishes
			/// it.
			/// </summary>
			public void CloseDoubleIncome() {
				// NOP
			}

			/// <summary>
			/// Follows the same skip-or-record rule as Pirate. Ends on STORM_END, on overlay close
			/// or through OnStormFingerLine, and the finish callback drops the STORM_END listener.
			/// </summary>
			public void Storm() {
				if (HESingleton<SkillManager>.Instance.GetDailyDiamondRewards() > 0) {
					SkipCurrentTutorial();
					return;
				}
				FinishTutorialInModelOnly(TutorialKey.Storm);
				StormIncidentController controller = SailingIncidentManager.Instance.GetController(EEvent.STORM_EVENT) as StormIncidentController;
				ShowTutorialView(controller.GetStormRectTransform());
				PlayArrowFlipper();
				AbstractModel.RegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STORM_END, OnStormEnd);
				RegisterTutorialFinished(TutorialKey.Storm, OnStormFinished);
			}

			private void OnStormEnd() {
				FinishCurrentTutorial();
			}

			private void OnStormFinished() {
				UnRegisterTutorialFinished(TutorialKey.Storm, OnStormFinished);
				AbstractModel.UnRegisterEventListener<MainShipModel, EMainShipModelEvent>(EMainShipModelEvent.STORM_END, OnStormEnd);
			}

			/// <summary>
			/// Dropped while masking UI is in stage. Unlocks TitleTab and opens the prestige
			/// content on tab 3; finishing moves the chain on to TreasureList.
			/// </summary>
			public void Skill() {
				if (BaseUI.GetMaskCountInStage() > 0) {
					SkipCurrentTutorial();
					return;
				}
				UserInfoModel.Instance.UnlockFunction(EFunction.TitleTab);
				UIManager.Instance.MainMenuUI.SwitchToIndex(3);
				UIManager.Instance.MainSailorUI.SwitchContentType(ContentType.PRESTIGE);
				ShowTutorialView();
				RegisterTutorialFinished(TutorialKey.Skill, OnSkillFinished);
			}

			private void OnSkillFinished() {
				UnRegisterTutorialFinished(TutorialKey.Skill, OnSkillFinished);
				UIManager.Instance.MainSailorUI.SwitchContentType(ContentType.TREASURE);
				RunAnotherTutorial(TutorialKey.TreasureList);
			}

			/// <summary>
			/// If the treasure content is not showing, restarts the chain from Skill; if no list
			/// exists, the step is dropped.
			/// </summary>
			public void TreasureList() {
				if (!UIManager.Instance.MainSailorUI.IsOpen() || UIManager.Instance.MainSailorUI.GetCurrentType() != ContentType.TREASURE) {
					RunAnotherTutorial(TutorialKey.Skill);
					return;
				}
				TreasureList treasureList = UIManager.Instance.MainSailorUI.GetTreasureList();
				if (treasureList == null) {
					SkipCurrentTutorial();
					return;
				}
				treasureList.DisableScroll();
				treasureList.BackToTop();
				ShowTutorialView(treasureList.GetFirstTitleArea());
				RegisterTutorialFinished(TutorialKey.TreasureList, OnTreasureListFinished);
			}

			/// <summary>
			/// Switches to tab 2, restores scrolling and moves on to Port.
			/// </summary>
			private void OnTreasureListFinished() {
				UnRegisterTutorialFinished(TutorialKey.TreasureList, OnTreasureListFinished);
				UIManager.Instance.MainMenuUI.SwitchToIndex(2);
				TreasureList treasureList = UIManager.Instance.MainSailorUI.GetTreasureList();
				if (treasureList != null) {
					treasureList.EnableScroll();
				}
				RunAnotherTutorial(TutorialKey.Port);
			}

			/// <summary>
			/// Goes back to Skill when the port UI is inactive. When the area prestige window
			/// shows, switches to CloseAreaPort.
			/// </summary>
			public void Port() {
				if (!UIManager.Instance.MainPortUI.gameObject.activeInHierarchy) {
					RunAnotherTutorial(TutorialKey.Skill);
					return;
				}
				ShowTutorialView(UIManager.Instance.MainPortUI.BtnAreaPrestige);
				UIManager.Instance.OnUIShow.AddListener(OnUIShowInPort);
			}

			private void OnUIShowInPort(EUIType uiType) {
				if (uiType == EUIType.AREA_PORT_PRESTIGE_WINDOW) {
					UIManager.Instance.OnUIShow.RemoveListener(OnUIShowInPort);
					FinishCurrentTutorial(false);
					RunAnotherTutorial(TutorialKey.CloseAreaPort);
				}
			}

			/// <summary>
			/// Finishes at once if the window is already closed; otherwise
			/// OnAreaPortPrestigeUIClose ends it.
			/// </summary>
			public void CloseAreaPort() {
				if (!UIManager.Instance.AreaPortPrestigeUI.IsOpen()) {
					FinishCurrentTutorial();
					return;
				}
			}

			/// <summary>
			/// Dropped when the ship is not owned. If the captain is missing, already employed,
			/// needs no invites or already has a helping friend, both Facebook steps are recorded
			/// and the step is dropped. When the request UI shows, the step ends and
			/// FacebookForDiamond starts.
			/// </summary>
			public void FacebookForSailor() {
				ShipInfo shipInfo = ShipModel.Instance.GetShipInfo(FaceBookShipId);
				if (shipInfo == null) {
					SkipCurrentTutorial();
					return;
				}
				NPC captain = ConfigLoader.Instance.NpcConfig.GetShipCaptainOrFirstmate(shipInfo.ShipId, ESailorRole.CAPTAIN);
				if (captain == null || SailorModel.Instance.SailorEmployed(captain.id) || captain.inviteFriend <= 0 || !string.IsNullOrEmpty(SailorModel.Instance.GetSailorInfo(captain.id).HelpUnlockFriendId)) {
					FinishTutorialInModelOnly(TutorialKey.FacebookForSailor);
					FinishTutorialInModelOnly(TutorialKey.FacebookForDiamond);
					SkipCurrentTutorial();
					return;
				}
				UIManager.Instance.ShipListUI.ShipList.BackToTop();
				UIManager.Instance.ShipListUI.ShipList.DisableScroll();
				UIManager.Instance.ShipListUI.ShipList.ShowShipDetail(shipInfo.ShipId);
				ShowTutorialView(UIManager.Instance.ShipListUI.ShipList.GetFacebookRectTransform(FaceBookShipId));
				UIManager.Instance.OnUIShow.AddListener(OnUIShowInFacebookForSailor);
			}

			private void OnUIShowInFacebookForSailor(EUIType uiType) {
				if (uiType == EUIType.REQUEST_FRIEND_UNLOCK_NPC_UI) {
					UIManager.Instance.OnUIShow.RemoveListener(OnUIShowInFacebookForSailor);
					FinishCurrentTutorial(false);
					RunTutorial(TutorialKey.FacebookForDiamond);
				}
			}

			/// <summary>
			/// Recorded finished right away, but it stays current until the Facebook login hook or
			/// an overlay close.
			/// </summary>
			public void FacebookForDiamond() {
				ShowTutorialView(UIManager.Instance.RequestFriendUnlockNPCUI.GetLoginBtnRectTransform());
				FinishTutorialInModelOnly(TutorialKey.FacebookForDiamond);
			}

			/// <summary>
			/// Opens settings when needed and ends on the next diamond change.
			/// </summary>
			public void FacebookAward() {
				if (!UIManager.Instance.SettingUI.gameObject.activeSelf) {
					UIManager.Instance.ShowUI(EUIType.SETTING_UI);
				}
				ShowTutorialView(UIManager.Instance.SettingUI.BtnAccetpAward);
				AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_DIAMOND_CHANGED, OnDiamondChangedInFacebookAward);
			}

			private void OnDiamondChangedInFacebookAward() {
				AbstractModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_DIAMOND_CHANGED, OnDiamondChangedInFacebookAward);
				FinishCurrentTutorial();
			}
		}
	}
}
