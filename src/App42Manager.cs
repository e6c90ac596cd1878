/*
 * Connects the game to App42 cloud services through one singleton that builds each service client
 * on first use from the API key and secret key. It links the Facebook account, writes the player's
 * score to a scoreboard and profile data to a storage collection, and reads leaderboards,
 * optionally filtered by the locale in those profile documents. When the app pauses it schedules
 * local Android notifications built from ship and route state, and it clears them on resume.
 * Remote pushes to friends are sent by a coroutine that groups the target profiles by device
 * language and device type. RegisterForPushRemoteNotifications stores a callback that PushListener
 * later uses to save the device token; PushListener then re-saves the App42UserProfile document.
 */
using Facebook.Unity;
using UnityEngine;

using com.shephertz.app42.paas.sdk.csharp;
using as_lib = com.shephertz.app42.paas.sdk.csharp;

using System;
using System.Collections;
using System.Collections.Generic;

using App42;
using Area730.Notifications;
using com.shephertz.app42.paas.sdk.csharp.pushNotification;

public class App42Manager : HESingleton<App42Manager> {
    /// <summary>
    /// The key pair from which ServiceApi is built; every service client below comes from that one
    /// ServiceAPI, so both must be set before any service is first touched.
    /// </summary>
    [SerializeField]
    private string m_ApiKey;

    [SerializeField]
    private string m_SecretKey;

    [SerializeField]
    private string m_GoogleProjectNo;

    /// <summary>
    /// Game name passed to every scoreboard call, so scores saved and ranked here all belong to
    /// this one game.
    /// </summary>
    [SerializeField]
    private string m_GameName;

    [SerializeField]
    private string m_DatabaseName;

    [SerializeField, Tooltip("版本信息Collection")]
    private string m_VersionCollectionName;

    [SerializeField, Tooltip("存储facebook用户通用信息的collection名称")]
    private string m_FBUserAttachInfoCollectionName;

    public string DatabaseName {
        get {
            return m_DatabaseName;
        }
    }
    public string VersionCollectionName {
        get {
            return m_VersionCollectionName;
        }
    }

    public string FBUserAttachInfoCollectionName {
        get {
            return m_FBUserAttachInfoCollectionName;
        }
    }

    /// <summary>
    /// Built on the first read of ServiceApi and then cached, so the keys are read only once;
    /// changing them afterwards has no effect on the live clients.
    /// </summary>
    private ServiceAPI m_ServiceApi;
    public ServiceAPI ServiceApi {
        get {
            if (m_ServiceApi == null) {
                m_ServiceApi = new ServiceAPI(m_ApiKey, m_SecretKey);
            }
            return m_ServiceApi;
        }
    }

    /// <summary>
    /// Each service client below is built lazily from ServiceApi and reused; GetTopRankers builds
    /// its own separate ScoreBoardService instead, so the query it sets stays off this shared
    /// instance.
    /// </summary>
    private as_lib.user.UserService m_UserService;
    public as_lib.user.UserService UserService {
        get {
            if (m_UserService == null) {
                m_UserService = ServiceApi.BuildUserService();
            }
            return m_UserService;
        }
    }

    private as_lib.social.SocialService m_SocialService;
    public as_lib.social.SocialService SocialService {
        get {
            if (m_SocialService == null) {
                m_SocialService = ServiceApi.BuildSocialService();
            }
            return m_SocialService;
        }
    }

    private as_lib.game.ScoreService m_ScoreService;
    public as_lib.game.ScoreService ScoreService {
        get {
            if (m_ScoreService == null) {
                m_ScoreService = ServiceApi.BuildScoreService();
            }
            return m_ScoreService;
        }
    }

    private as_lib.game.ScoreBoardService m_ScoreBoardService;
    public as_lib.game.ScoreBoardService ScoreBoardService {
        get {
            if (m_ScoreBoardService == null) {
                m_ScoreBoardService = ServiceApi.BuildScoreBoardService();
            }
            return m_ScoreBoardService;
        }
    }

    private as_lib.storage.StorageService m_StorageService;
    public as_lib.storage.StorageService StorageService {
        get {
            if (m_StorageService == null) {
                m_StorageService = ServiceApi.BuildStorageService();
            }
            return m_StorageService;
        }
    }

    /// <summary>
    /// The callback that RegisterForPushRemoteNotifications was given, for storing the device token.
    /// </summary>
    public App42CallBack PushRegisterCallback { get; private set; }

    private as_lib.pushNotification.PushNotificationService m_PushNotificationService;
    /// <summary>
    /// The dataEncoding meta header is set only when the instance is first built, so every push
    /// call made through this cached client carries it.
    /// </summary>
    public as_lib.pushNotification.PushNotificationService NotificationService {
        get {
            if (m_PushNotificationService == null) {
                m_PushNotificationService = ServiceApi.BuildPushNotificationService();
                Dictionary<string, string> metadata = new Dictionary<string, string>();
                metadata.Add("dataEncoding", "true");
                m_PushNotificationService.SetOtherMetaHeaders(metadata);
            }
            return m_PushNotificationService;
        }
    }

    /// <summary>
    /// Turns off App42 debug logging and turns on client offline storage before other scripts use
    /// the services.
    /// </summary>
    void Awake() {
        //初始化设置
        App42Log.SetDebug(false); //关闭App42调试log
        App42API.SetOfflineStorage(true); //客户端启用离线存储
    }

	/// <summary>
	/// Going to the background schedules the five local notice kinds, but only after the game has
	/// started and only if the player has notifications on; coming back clears them all.
	/// </summary>
	void OnApplicationPause(bool paused) {
        if (paused) {
            //游戏是否已经开始，还未开始则不发送通知
            if (!GameManager.Instance.GameStarted) {
                return;
            }
            //检查通知是否已经开启，没有开启则不发送通知
            if (!GameDataManager.Instance.NotifyOn()) {
                return;
            }
            //切换到后台隐藏，推送本地通知
            RegisterLocalNotifications(new ScheduleMessageType[] {
                ScheduleMessageType.RecallAfter48Hours,
                ScheduleMessageType.ShipBuildComplete,
                ScheduleMessageType.MainShipEnterNewPort,
                ScheduleMessageType.MainShipSailComplete,
                ScheduleMessageType.ShipCanRecive
            });
        } else {
            //回到游戏，清空所有通知
            CleanNotification();
        }
    }

    /// <summary>
    /// 获取app42版本信息
    /// </summary>
    /// <param name="callback"></param>
    public void GetConfigVerisonInfo(App42CallBack callback) {
        QueryHelper.GetConfigVerisonInfo(callback);
    }

    /// <summary>
    /// 将FB账号与App42绑定
    /// </summary>
    /// <param name="callback"></param>
    public void LinkFBAccount(App42CallBack callback = null) {
        // Precondition: a Facebook login must already have produced a current access token, whose
        // user id and token string are sent with the app id and secret to link the account.
        string fb_uid = AccessToken.CurrentAccessToken.UserId;
        string fb_accesstoken = AccessToken.CurrentAccessToken.TokenString;
        SocialService.LinkUserFacebookAccount(fb_uid, fb_accesstoken, FB.AppId, FBManager.Instance.AppSecret, callback);
    }

    /// <summary>
    /// 通过FB发送消息
    /// </summary>
    /// <param name="status"></param>
    /// <param name="callback"></param>
    public void ShareFBStatus(string status, App42CallBack callback = null) {
        // A null callback is swapped for the default one, so the result is always handled.
        if (callback == null) {
            callback = new ShareFBStatusCallback();
        }
        string fb_uid = AccessToken.CurrentAccessToken.UserId;
        SocialService.UpdateFacebookStatus(fb_uid, status, callback);
    }

    /// <summary>
    /// 获取FB个人信息
    /// </summary>
    /// <param name="callback"></param>
    public void GetFBProfile(App42CallBack callback = null) {
        if (callback == null) {
            callback = new GetFBProfileCallback();
        }
        string fb_accesstoken = AccessToken.CurrentAccessToken.TokenString;
        SocialService.GetFacebookProfile(fb_accesstoken, callback);
    }

    /// <summary>
    /// 获取玩家在App42数据库中的唯一id
    /// </summary>
    /// <param name="callback"></param>
    public void GetUserScoreId(App42CallBack callback = null) {
        // The score lookup uses the Facebook id from FacebookProfile as the App42 user name.
        string fb_uid = FacebookProfile.GetId();
        ScoreBoardService.GetScoresByUser(m_GameName, fb_uid, callback);
    }

    /// <summary>
    /// 同步玩家资料
    /// </summary>
    /// <param name="callback"></param>
    public void SyncPlayerCash(App42CallBack callback = null) {
        // Returns without doing anything until the net status has reached SCOREID_CHECKED, and
        // also when HistoryCash is zero, so an empty score is never written.
        if (NetStatusManager.Instance.NetStatus != ENetStatus.SCOREID_CHECKED) {
            return;
        }
        double point = UserInfoModel.Instance.UserInfo.HistoryCash;
        if (point == 0) {
            return;
        }
        if (callback == null) {
            callback = new SaveScoreCallback();
        }
        //持久化玩家资料
        SyncPlayerUserProfile();
        string fb_uid = FacebookProfile.GetId();
        string scoreId = GameDataManager.Instance.GetApp42ScoreId();
        // With no stored score id a new score is created; otherwise the existing record is edited
        // in place, e.g. a stored id and HistoryCash 5000 set that record's value to 5000.
        if (string.IsNullOrEmpty(scoreId)) {
            //保存新的积分数据
            ScoreBoardService.SaveUserScore(m_GameName, fb_uid, point, callback);
        } else {
            //同步排行数据
            ScoreBoardService.EditScoreValueById(scoreId, point, callback);
        }
    }

    /// <summary>
    /// 将游戏数据同步到App42的profile中
    /// </summary>
    public void SyncPlayerUserProfile() {
        //先将Profile中的，自己的id设置为App42的id，避免获取自己的profile
        App42API.SetLoggedInUser(FacebookProfile.GetId());
        // Collects Facebook identity, device language, push device type and token, player level
        // and the main ship's port, status, target port and ship id into one document.
        App42UserProfile userProfile = new App42UserProfile();
        userProfile.name = FacebookProfile.GetName();
        userProfile.id = FacebookProfile.GetId();
        userProfile.locale = FacebookProfile.GetLocale();
        userProfile.picture = FacebookProfile.GetPicture();
        userProfile.deviceLang = Language.GetLocalizationLang();
        userProfile.deviceType = App42Push.getDeviceType();
        userProfile.deviceId = App42Push.getDeviceToken();
        UserInfo userInfo = UserInfoModel.Instance.UserInfo;
        userProfile.userLevel = userInfo.Level;
        MainShipInfo mainShip = MainShipModel.Instance.MainShipInfo;
        userProfile.currentPort = mainShip.CurrentPort;
        userProfile.shipStatus = mainShip.Status;
        userProfile.targetPort = mainShip.CurrentRoute.EndPort;
        userProfile.shipId = mainShip.GetShipId();
        // JsonUtility serializes the public fields of App42UserProfile, so the document's field
        // names are those field names.
        string userInfoJSON = JsonUtility.ToJson(userProfile);
        // Upserts the document whose "id" equals the Facebook id, so each player keeps a single
        // document; the null callback means the result is not observed.
        StorageService.SaveOrUpdateDocumentByKeyValue(DatabaseName, m_FBUserAttachInfoCollectionName, "id", FacebookProfile.GetId(), userInfoJSON, null);
    }

    /// <summary>
    /// 获取排名前N的用户
    /// </summary>
    /// <param name="max"></param>
    /// <param name="offset"></param>
    /// <param name="countryLeaderboard"></param>
    public void GetTopRankers(int max = 100, int offset = 0, bool countryLeaderboard = false, App42CallBack callback = null) {
        if (callback == null) {
            callback = new GetTopRankersCallback();
        }
        // The database name is set on App42API before the query is built.
        App42API.SetDbName(DatabaseName);
        as_lib.storage.Query q = null;
        //通过locale语言筛选
        if (countryLeaderboard) {
            string fbAppLocale = FacebookProfile.GetLocale();
            List<string> locale_list = new List<string>();
            // The country code is the part after the first underscore, lower-cased: "zh_TW" gives
            // "tw", which selects all three Chinese locales, while "en_US" gives the list
            // ["en_US"]; the locale must contain an underscore.
            string countryCode = fbAppLocale.Split('_')[1].ToLower();
            if (countryCode.Equals("cn") || countryCode.Equals("tw") || countryCode.Equals("hk")) {
                locale_list.Add("zh_CN");
                locale_list.Add("zh_TW");
                locale_list.Add("zh_HK");
            } else {
                locale_list.Add(fbAppLocale);
            }
            // Matches profile documents whose locale field is any value in the list.
            q = as_lib.storage.QueryBuilder.Build("locale", locale_list, as_lib.storage.Operator.INLIST);
        }
        // A fresh ScoreBoardService is built here so the collection query applies only to this
        // call; when countryLeaderboard is false q stays null.
        as_lib.game.ScoreBoardService scoreBoardService = ServiceApi.BuildScoreBoardService();
        scoreBoardService.SetQuery(m_FBUserAttachInfoCollectionName, q);

        scoreBoardService.GetTopNRankers(m_GameName, max, callback);
    }

    /// <summary>
    /// 获取Facebook上好友的排名
    /// </summary>
    /// <param name="max"></param>
    /// <param name="callback"></param>
    public void GetFacebookFriendTopRank(int max = 100, App42CallBack callback = null) {
        if (callback == null) {
            callback = new GetTopRankersCallback();
        }

        // Friend ranking is resolved by App42 from the current Facebook access token, so a
        // logged-in Facebook session is needed.
        ScoreBoardService.GetTopNRankersFromFacebook(m_GameName, AccessToken.CurrentAccessToken.TokenString, max, callback);
    }

    #region 本地通知与远程推送
    /// <summary>
    /// 注册本地推送
    /// </summary>
    public void RegisterLocalNotifications(ScheduleMessageType[] messages) {
        // Each requested message kind is handled on its own; a kind may schedule none, one or, for
        // ship kinds, one notice per matching ship.
        foreach (ScheduleMessageType message in messages) {
            //消息内容
            string body = String.Empty;
            //延时时间
            TimeSpan delay = new TimeSpan(0, 0, 0);
            //是否重复
            bool repeatDaily = false;
            //是否自动取消
            bool autoCancel = true;

            // Compared with BuildEndTime and NextProfitBalanceTime and their differences used as
            // seconds, so those times share this unit.
            long now = HEUtils.GetTimeStamp(true);

            MainShipInfo mainShip = MainShipModel.Instance.MainShipInfo;
            List<ShipInfo> shipList = ShipModel.Instance.ShipList;

            switch (message) {
                case ScheduleMessageType.RecallAfter48Hours:
                //48小时呼唤，马上开始倒计时
                body = Localizatron.Instance.Translate("local_notify_recall");
                // The recall notice fires 48 hours after pausing and then repeats daily, and it is
                // not auto-cancelled.
                delay = TimeSpan.FromHours(48);
                repeatDaily = true;
                autoCancel = false;
                RegisterNotify(message, body, delay, repeatDaily, autoCancel);
                break;
                case ScheduleMessageType.ShipBuildComplete:
                foreach (ShipInfo ship in shipList) {
                    //正在建造中
                    if (ship.Status == EShipStatus.BUILDING && ship.BuildEndTime > now) {
                        //必须要大于当前的客户端时间才发送
                        SingleShipConfig shipConfig = ConfigLoader.Instance.ShipConfig.GetShipConfig(ship.GetShipId());
                        body = Localizatron.Instance.Translate("local_notify_build_complete", "shipName", shipConfig.Name);
                        delay = TimeSpan.FromSeconds(ship.BuildEndTime - now);
                        repeatDaily = false;
                        autoCancel = true;
                        RegisterNotify(message, body, delay, repeatDaily, autoCancel, ship.GetShipId());
                    }
                }
                break;
                case ScheduleMessageType.ShipCanRecive:
                foreach (ShipInfo ship in shipList) {
                    SingleShipConfig shipConfig = ConfigLoader.Instance.ShipConfig.GetShipConfig(ship.GetShipId());
                    //必须要大于当前的客户端时间才发送
                    if (ship.Status == EShipStatus.SAILING && !ship.AutoMode && ship.NextProfitBalanceTime > now) {
                        delay = TimeSpan.FromSeconds(ship.NextProfitBalanceTime - now);
                        //结算时间大于4小时，可领取金币次数为5次
                        if (delay.TotalHours >= 4) {
                            string money = VoyageTools.GetFormatNum(ship.CalculateSailProfit(ship.CurrentRoute), false);
                            body = Localizatron.Instance.Translate("local_notify_can_recive", new string[] { "shipName", "money" }, new string[] { shipConfig.Name, money });
                            repeatDaily = false;
                            autoCancel = true;
                            RegisterNotify(message, body, delay, repeatDaily, autoCancel, ship.GetShipId());
                        }
                    }
                }
                break;
                case ScheduleMessageType.MainShipSailComplete:
                // The two main-ship kinds split on route type: a NEW route uses the new-port text
                // below, any other route uses the sail-complete text, so at most one of them
                // fires.
                if (mainShip.Status == EShipStatus.SAILING && mainShip.CurrentRoute.RouteType != ERouteType.NEW) {
                    SinglePortConfig targetPortConfig = ConfigLoader.Instance.PortConfig.GetPortConfig(mainShip.CurrentRoute.EndPort);
                    body = Localizatron.Instance.Translate("local_notify_sail_complete", "portName", targetPortConfig.Name);
                    // SailRemainTime is read as milliseconds here.
                    delay = TimeSpan.FromMilliseconds(mainShip.CurrentRoute.SailRemainTime);
                    repeatDaily = false;
                    autoCancel = true;
                    RegisterNotify(message, body, delay, repeatDaily, autoCancel);
                }
                break;
                case ScheduleMessageType.MainShipEnterNewPort:
                if (mainShip.Status == EShipStatus.SAILING && mainShip.CurrentRoute.RouteType == ERouteType.NEW) {
                    SinglePortConfig targetPortConfig = ConfigLoader.Instance.PortConfig.GetPortConfig(mainShip.CurrentRoute.EndPort);
                    body = Localizatron.Instance.Translate("local_notify_new_port", "portName", targetPortConfig.Name);
                    delay = TimeSpan.FromMilliseconds(mainShip.CurrentRoute.SailRemainTime);
                    repeatDaily = false;
                    autoCancel = true;
                    RegisterNotify(message, body, delay, repeatDaily, autoCancel);
                }
                break;
                default:
                Debug.LogError("Undefined ScheduleMessageType !!");
                break;
            }
        }
    }

    /// <summary>
    /// Builds one local Android notification with the product name as title and hands it to
    /// PushMessageToSelf; callers without a ship leave shipId at 0.
    /// </summary>
    private void RegisterNotify(ScheduleMessageType messageType, string body, TimeSpan delay, bool repeatDaily, bool autoCancel = true, int shipId = 0) {
        string title = Application.productName;
        // A ship's notice carries its ship id too, so the notices of several ships don't replace each other.
        NotificationBuilder builder = new NotificationBuilder((int)messageType + shipId * 10, title, body);
        // Empty ticker, default sound, vibration and lights flags (-1), alerting every time,
        // firing after the given delay.
        builder.setTicker(String.Empty)
            .setDefaults(-1)
            .setAlertOnlyOnce(false)
            .setDelay(delay)
            .setAutoCancel(autoCancel);
        //设置为每天重复提示
        if (repeatDaily) {
            // Repeating notices recur at a one-day interval after the first delay.
            builder.setRepeating(true).setInterval(new TimeSpan(1, 0, 0, 0));
        }
        Notification notification = builder.build();
        PushMessageToSelf(notification);
    }

    /// <summary>
    /// 绑定Push端
    /// </summary>
    public void RegisterForPushRemoteNotifications(App42CallBack callback = null) {
        // The callback is stored before registering so PushListener.onDeviceToken can pass it on
        // when the token arrives.
        if (callback == null) {
            callback = new StoreDeviceTokenCallback();
        }
        PushRegisterCallback = callback;
        App42Push.setApp42PushListener();

        // Registration uses the Google project number from the inspector.
        App42Push.registerForPush(m_GoogleProjectNo);
    }

    //通过设备语言获得相应的推送消息
    private string GetTranslatedPushMessage(PushMessageType messageType, LanguageCode lang, params object[] param) {
        string translatedMessage = string.Empty;

        string currentLan = Localizatron.Instance.GetCurrentLanguage();
        string deviceLan = Language.LangCodeToStr(lang);
        Localizatron.Instance.SetLanguage(deviceLan);
        
        if (messageType == PushMessageType.REQUEST_FRIEND_UNLOCK_NPC) {
            // For REQUEST_FRIEND_UNLOCK_NPC, param[0] must be an NPC id whose text int.Parse
            // accepts.
            int pendingNpcId = int.Parse(param[0].ToString());
            NPC pendingNPC = ConfigLoader.Instance.NpcConfig.GetNPCConfig(pendingNpcId);
            translatedMessage =  Localizatron.Instance.Translate("notify_type1_message", new string[] { "friend", "npc" }, new string[] { FacebookProfile.GetName(), pendingNPC.RoleDescription + pendingNPC.Name });
        } else if (messageType == PushMessageType.REQUEST_SCORE_ID) {
            translatedMessage = Localizatron.Instance.Translate("notify_type2_message", "friend", FacebookProfile.GetName());
        } else if (messageType == PushMessageType.ACCEPT_FRIEND_REQUEST) {
            translatedMessage = Localizatron.Instance.Translate("notify_type3_message", "friend", FacebookProfile.GetName());
        }
        //切换回本地文本
        Localizatron.Instance.SetLanguage(currentLan);

        return translatedMessage;
    }

    /// <summary>
    /// Coroutine that sends nothing unless App42 is linked; profiles are grouped by device language
    /// so each language's text is translated once.
    /// </summary>
    private IEnumerator PushMessageToUser(PushMessageType messageType, IList<App42UserProfile> userProfileList, params object[] param) {
        if (NetStatusManager.Instance.App42Linked()) {
            Dictionary<string, IList<App42UserProfile>> langGroupTable = new Dictionary<string, IList<App42UserProfile>>();
            //根据用户的设备语言分组用户列表
            foreach (App42UserProfile profile in userProfileList) {
                if (!langGroupTable.ContainsKey(profile.deviceLang)) {
                    langGroupTable[profile.deviceLang] = new List<App42UserProfile>();
                }
                langGroupTable[profile.deviceLang].Add(profile);
            }

            // Waits until the end of the frame before the first send.
            yield return new WaitForEndOfFrame();

            LanguageCode lang = LanguageCode.en_US;
            string message = string.Empty;
            IList<App42UserProfile> targetUserList = null;

            //根据不同的设备语言进行推送不同的消息
            foreach (KeyValuePair<string, IList<App42UserProfile>> kv in langGroupTable) {
                string langStr = kv.Key;
                lang = Language.LangStrToCode(langStr);
                targetUserList = kv.Value;

                if (targetUserList.Count > 0) {
                    //通过设备语言获得相应的推送消息
                    string messageByLang = GetTranslatedPushMessage(messageType, lang, param);

                    //根据用户的设备类型，进行分组，主要针对与消息格式不同的情况
                    List<App42UserProfile> userListIOS = new List<App42UserProfile>();
                    List<App42UserProfile> userListAndroid = new List<App42UserProfile>();
                    // Profiles whose device type is neither ANDROID nor iOS are left out of both
                    // lists and get no push.
                    foreach (App42UserProfile user in targetUserList) {
                        if (user.deviceType == as_lib.pushNotification.DeviceType.ANDROID) {
                            userListAndroid.Add(user);
                        } else if (user.deviceType == as_lib.pushNotification.DeviceType.iOS) {
                            userListIOS.Add(user);
                        }
                    }

                    //推送相应的消息通知
                    if (userListAndroid.Count > 0) {
                        // Android devices receive the plain translated text.
                        string messageByDevice = messageByLang;
                        foreach (App42UserProfile user in userListAndroid) {
                            NotificationService.SendPushMessageToDevice(user.id, user.deviceId, messageByDevice, null);
                            yield return new WaitForSeconds(0.2f); //间隔200毫秒发送下一个好友推送
                        }
                    }
                    yield return new WaitForSeconds(0.5f);
                    if (userListIOS.Count > 0) {
                        // iOS gets a single-quoted payload with alert, badge increment and default
                        // sound; backslashes are doubled before quotes are escaped so the added
                        // escapes are not doubled again, e.g. it's becomes it\'s.
                        string messageByDevice = string.Format("{{'alert':'{0}','badge':'increment','sound':'default'}}", messageByLang.Replace("\\", "\\\\").Replace("'", "\\'"));
                        foreach (App42UserProfile user in userListIOS) {
                            NotificationService.SendPushMessageToDevice(user.id, user.deviceId, messageByDevice, null);
                            // Sends are spaced 0.2 s apart with 0.5 s after each device group, so
                            // 3 Android and 2 iOS users in one language take 0.6 + 0.5 + 0.4 + 0.5
                            // = 2.0 s.
                            yield return new WaitForSeconds(0.2f); //间隔200毫秒发送下一个好友推送
                        }
                    }
                    yield return new WaitForSeconds(0.5f);
                }
            }
        }
    }

    /// <summary>
    /// 给指定好友列表推送相应的消息，并保持与服务器适量级别
    /// </summary>
    /// <param name="messageType">消息类型</param>
    /// <param name="uidList">目标用户Uid列表</param>
    /// <param name="param">可增加多个可变参数，数字，字符串均可，根据PushMessageType来选择是否增加可变参数</param>
    public void PushMessageToUser(PushMessageType messageType, IList<string> uidList, params object[] param) {
        // Profiles are fetched first; the coroutine starts only when the callback delivers them,
        // so sending happens after this method returns.
        QueryHelper.GetUserProfiles(uidList, new GetUserProfileCallback((profileList) => {
            //开启协程，进行发送消息
            StartCoroutine(PushMessageToUser(messageType, profileList, param));
        }, null));
    }

    /// <summary>
    /// 给指定辅助调整为指定用户推送消息
    /// </summary>
    /// <param name="messageType"></param>
    /// <param name="uid"></param>
    /// <param name="param"></param>
    public void PushMessageToUser(PushMessageType messageType, string uid, params object[] param) {
        // Wraps one uid in a list and reuses the list overload.
        List<string> uidList = new List<string>();
        uidList.Add(uid);
        PushMessageToUser(messageType, uidList, param);
    }

    /// <summary>
    /// 向自己推送(本地消息通知)
    /// </summary>
    public void PushMessageToSelf(Notification notify) {
        // Local notifications are scheduled only through the Android notification plugin.
        AndroidNotifications.scheduleNotification(notify);
    }

    /// <summary>
    /// 清理所有的本地通知以及角标
    /// </summary>
    public void CleanNotification() {
        //清理角标
        string deviceToken = App42Push.getDeviceToken();
        // The server badge count is cleared only when a device token exists and App42 is linked;
        // local cancelling and clearing run in every case.
        if (deviceToken != String.Empty && NetStatusManager.Instance.App42Linked()) {
            NotificationService.ClearAllBadgeCount(FacebookProfile.GetId(), deviceToken, null);
        }
        //清理所有通知
        AndroidNotifications.cancelAll();
        //清理所有通知栏内容
        AndroidNotifications.clearAll();
    }
    #endregion
}
/// <summary>
/// 用于初始化推送设备，设定接收推送设备值后，存入到App服务器中
/// </summary>
public class PushListener : App42NativePushListener {
    /// <summary>
    /// Tokens arrive here from native code; the token is ignored when the device type is null or
    /// the token is null or empty.
    /// </summary>
    public void onDeviceToken(string deviceToken) {
        Debug.Log("Device token from native: " + deviceToken);
        string deviceType = App42Push.getDeviceType();
        if (deviceType != null && deviceToken != null && deviceToken.Length > 0) {
            string fb_uid = FacebookProfile.GetId();
            App42Manager app42Manager = App42Manager.Instance;
            var pushService = App42Manager.Instance.NotificationService;
            // The token is stored under the player's Facebook id, reporting to the callback saved
            // by RegisterForPushRemoteNotifications.
            pushService.StoreDeviceToken(fb_uid, deviceToken, deviceType, app42Manager.PushRegisterCallback);
            //更新个人资料标记
            app42Manager.SyncPlayerUserProfile();
        }
    }

    /// <summary>
    /// Incoming messages and errors are only logged.
    /// </summary>
    public void onMessage(string message) {
        Debug.Log("Message From native: " + message);
    }

    public void onError(string error) {
        Debug.Log("Message From native: " + error);
    }
}

/// <summary>
/// Shape of the per-player document written by SyncPlayerUserProfile; the push coroutine reads id,
/// deviceLang, deviceType and deviceId from it, and the country leaderboard filters on locale.
/// </summary>
public class App42UserProfile {
    public string name;
    public string id;
    public string locale;
    public string picture;
    public string deviceLang;
    public string deviceType;
    public string deviceId;

    public int userLevel;
    public int currentPort;
    public EShipStatus shipStatus;
    public int targetPort;
    public int shipId;

    public App42UserProfile() {
    }
}
