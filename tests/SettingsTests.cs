/*
 * Tests the settings and menu windows. They cover audio switches and whether they survive a
 * restart, the rating link, the Facebook login and its once-only award, and the notifications
 * scheduled on pause. They also cover store payments, the update window driven by a stored server
 * record, award windows, statistics and the captain's log. Rows and LogLines read a list straight
 * from the scene by walking a content transform's children and joining their Text labels, so
 * assertions compare plain strings. Tests seed state through the model singletons (cash, diamonds,
 * logs) before opening the window that shows it. Several call Restart and then check that a stored
 * setting held.
 */
using System;
using System.Linq;
using Area730.Notifications;
using Billing;
using com.shephertz.app42.paas.sdk.csharp;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class SettingsTests : GameTest
    {
        private const string Menu = "UIManager/m_MenuUI/";
        private const string Setting = "UIManager/m_SettingUI/";

        /// <summary>
        /// Each caller starts past the tutorial with the settings window open.
        /// </summary>
        private void OpenSettings()
        {
            SkipTutorial();
            Run("click " + Menu + "m_BtnSetting");
        }

        /// <summary>The rows of a statistics list, "title=data" each.</summary>
        private static string[] Rows(string content)
        {
            // Children without a TextTitle are skipped, so only data rows are returned. For
            // example, a title "Level" with data "5" becomes "Level=5".
            Transform rows = Host.Scene.Find(content).transform;
            return Enumerable.Range(0, rows.childCount).Select(i => rows.GetChild(i)).Where(r => r.Find("TextTitle") != null)
                .Select(r => r.Find("TextTitle").GetComponent<UnityEngine.UI.Text>().text + "=" + r.Find("TextData").GetComponent<UnityEngine.UI.Text>().text).ToArray();
        }

        [Fact]
        public void MusicAndSoundTurnedOffStaySilentAlsoInAnotherSeaAndAfterARestart()
        {
            OpenSettings();
            AudioSource music = Get<AudioSource>("AudioManager/m_MusicSource");
            AudioSource sea = Get<AudioSource>("AudioManager/m_EnvironmentSource");
            AudioSource sound = Get<AudioSource>("AudioManager/m_SoundSource");
            Assert.True(music.isPlaying);
            Assert.True(sea.isPlaying);
            // Both switches are clicked in one Run; their labels switch to the off texts and both
            // looping sources stop.
            Run("click " + Setting + "m_BtnMusic", "click " + Setting + "m_BtnSound");
            Assert.Equal(("Music off", "Sound off"), (TextOf(Setting + "m_BtnMusic/Text"), TextOf(Setting + "m_BtnSound/Text")));
            Assert.False(music.isPlaying);
            Assert.False(sea.isPlaying);
            // The count of one-shot sounds so far; later clicks must add none while sound is off.
            int clicks = sound.OneShots.Count;
            Run("click " + Setting + "m_BtnClose", "click " + Menu + "m_BtnShop");
            // Changing to the second area's music and environment must not start either source
            // again.
            AudioManager.Instance.UpdateMusicAndEnvironment(ConfigLoader.Instance.AreaConfig.AreaList[1]);
            Assert.Equal(clicks, sound.OneShots.Count);
            Assert.False(music.isPlaying || sea.isPlaying);

            // After a restart and 30 frames, both sources are still silent, so the switches were
            // stored.
            Restart();
            Frames(30);
            Assert.False(Get<AudioSource>("AudioManager/m_MusicSource").isPlaying);
            Assert.False(Get<AudioSource>("AudioManager/m_EnvironmentSource").isPlaying);
            // Turning music back on plays only the music source; the environment source stays off.
            Run("click " + Menu + "m_BtnSetting", "click " + Setting + "m_BtnMusic");
            Assert.Equal("Music on", TextOf(Setting + "m_BtnMusic/Text"));
            Assert.True(Get<AudioSource>("AudioManager/m_MusicSource").isPlaying);
            Assert.False(Get<AudioSource>("AudioManager/m_EnvironmentSource").isPlaying);
        }

        [Fact]
        public void RateUsAndTheFacebookLoginWhoseAwardIsPaidOnce()
        {
            OpenSettings();
            // Run's output reports that the like button opens the store's review page.
            Assert.Contains("open url: https://play.google.com/store/apps/details?id=com.beltedor.pixelvoyage#details-reviews", Run("click " + Setting + "m_BtnLike"));
            Assert.Equal("Log in", TextOf(Setting + "m_BtnLoginFB/Text"));
            Assert.False(Shown(Setting + "m_BtnAcceptAward"));

            // After login and ten frames the award button appears. Accepting it adds 100 to the 50
            // diamonds held, giving 150, and hides the button.
            Run("click " + Setting + "m_BtnLoginFB");
            Frames(10);
            Assert.True(NetStatusManager.Instance.FBIsLoggedIn());
            Assert.True(Shown(Setting + "m_BtnAcceptAward"));
            Run("click " + Setting + "m_BtnAcceptAward");
            Assert.Equal(150, User.Diamonds);
            Assert.False(Shown(Setting + "m_BtnAcceptAward"));
            Assert.Equal("Log out", TextOf(Setting + "m_BtnLoginFB/Text"));
            Assert.Equal("You are logged in with Facebook.", TextOf(Setting + "m_TextLoginFBTip"));

            // A second click logs out, which the manager reports as LOGIN_FB_FAILED.
            Run("click " + Setting + "m_BtnLoginFB");
            Assert.False(NetStatusManager.Instance.FBIsLoggedIn());
            Assert.Equal(ENetStatus.LOGIN_FB_FAILED, NetStatusManager.Instance.NetStatus);
            Assert.Equal("Log in", TextOf(Setting + "m_BtnLoginFB/Text"));
            // Logging in again shows no award button and leaves 150 diamonds, so the award is paid
            // only once.
            Run("click " + Setting + "m_BtnLoginFB");
            Frames(10);
            Assert.False(Shown(Setting + "m_BtnAcceptAward"));
            Assert.Equal(150, User.Diamonds);
        }

        [Fact]
        public void PausingSchedulesTheNotificationsUnlessTheyAreTurnedOff()
        {
            SkipTutorial();
            // The schedule is emptied and the cleared counter recorded, so the checks below count
            // from this point.
            AndroidNotifications.Scheduled.Clear();
            int cleared = AndroidNotifications.Cleared;
            // Pausing schedules a repeating recall every 48 hours.
            EngineLoop.Pause(true);
            Notification recall = AndroidNotifications.Scheduled.Single(n => n.Id == (int)ScheduleMessageType.RecallAfter48Hours);
            Assert.Equal((TimeSpan.FromHours(48), true, "Your fleet misses you, captain!"), (recall.Delay, recall.Repeating, recall.Body));
            RouteInfo route = MainShipModel.Instance.MainShipInfo.CurrentRoute;
            // The arrival notification's id depends on the route: a NEW route uses the
            // enter-new-port id and any other the sail-complete id. Its body names the
            // destination, and its delay lies between 1 ms and the remaining sail time.
            int arrival = (int)(route.RouteType == ERouteType.NEW ? ScheduleMessageType.MainShipEnterNewPort : ScheduleMessageType.MainShipSailComplete);
            Notification arrives = AndroidNotifications.Scheduled.Single(n => n.Id == arrival);
            Assert.Contains(ConfigLoader.Instance.PortConfig.GetPortConfig(route.EndPort).Name, arrives.Body);
            Assert.InRange(arrives.Delay.TotalMilliseconds, 1, route.SailRemainTime);

            // Resuming empties the schedule and clears exactly once.
            EngineLoop.Pause(false);
            Assert.Empty(AndroidNotifications.Scheduled);
            Assert.Equal(cleared + 1, AndroidNotifications.Cleared);

            // With notifications turned off, the next pause schedules nothing.
            Run("click " + Menu + "m_BtnSetting", "click " + Setting + "m_BtnNotifition");
            Assert.Equal("Notifications off", TextOf(Setting + "m_BtnNotifition/Text"));
            EngineLoop.Pause(true);
            Assert.Empty(AndroidNotifications.Scheduled);
            EngineLoop.Pause(false);
        }

        [Fact]
        public void TheStorePaysDiamondsOnlyForAPaidPurchase()
        {
            SkipTutorial();
            // Without TestPays, buying the 100-diamond pack pays nothing and the 50 diamonds stay.
            Run("click " + Menu + "m_BtnShop", "click UIManager/m_ShopUI/m_BtnDiamonds100");
            Frames(2);
            Assert.Equal(50, User.Diamonds);
            // The finally block resets this static flag, so no later test inherits it.
            Store.TestPays = true;
            try
            {
                Run("click UIManager/m_ShopUI/m_BtnDiamonds220");
                Frames(2);
            }
            finally
            {
                Store.TestPays = false;
            }
            // 50 + 220 = 270, in both the model and the menu label.
            Assert.Equal(270, User.Diamonds);
            Assert.Equal("270", TextOf(Menu + "m_TextDiamonds"));
        }

        [Fact]
        public void TheUpdateWindowShowsOnlyWhenTheServerAsksForANewerVersion()
        {
            // With no version record stored, no update window shows.
            Frames(5);
            Assert.False(Shown("UIManager/m_AppUpdatePopWindow"));

            // Stores an android version record on the service used with empty keys. After Restart
            // the game reads it at start and, finding a newer version, shows the window; accepting
            // opens the record's URL and closes the window.
            new ServiceAPI("", "").BuildStorageService().SaveOrUpdateDocumentByKeyValue("voyage", "version", "platform", "android", "{\"platform\":\"android\",\"appVersion\":\"1.0.10\",\"appUrl\":\"https://example.org/voyage\"}", null);
            Restart();
            Frames(5);
            Assert.True(Shown("UIManager/m_AppUpdatePopWindow"));
            Assert.Contains("open url: https://example.org/voyage", Run("click UIManager/m_AppUpdatePopWindow/m_BtnAccept"));
            Assert.False(Shown("UIManager/m_AppUpdatePopWindow"));
        }

        [Fact]
        public void AnAwardWindowPaysItsDiamondsOnceHoweverOftenItIsAccepted()
        {
            SkipTutorial();
            // The window is opened from code with an award of 30 diamonds.
            var window = (CoinOrDiamondAwardPopWindow)UIManager.Instance.ShowUI(EUIType.ISLAND_AWARD_UI);
            window.DisplayElement(null, 0, 30, true);
            Frames(2);
            UnityEngine.UI.Button accept = Get<UnityEngine.UI.Button>("UIManager/m_CoinOrDiamondAwardPopWindow/m_BtnAccept");
            // Accept is invoked twice without Run, yet 50 + 30 = 80 is paid only once.
            accept.onClick.Invoke();
            accept.onClick.Invoke();
            Assert.Equal(80, User.Diamonds);
            // Shown again as the daily diamond window, the same accept button pays nothing
            // further.
            UIManager.Instance.ShowUI(EUIType.DAILY_DIAMOND_POP_WINDOW);
            Frames(2);
            Run("click UIManager/m_CoinOrDiamondAwardPopWindow/m_BtnAccept");
            Assert.Equal(80, User.Diamonds);
        }

        [Fact]
        public void TheStatisticsShowThePlayersProgress()
        {
            SkipTutorial();
            // Adding 1500 and then spending 500 makes total earnings read 1.5K, the amount earned,
            // not the 1000 net.
            UserInfoModel.Instance.AddCash(1500);
            UserInfoModel.Instance.SubtractCash(500);
            Run("click " + Menu + "m_BtnStat");
            Frames(2);
            string[] main = Rows("UIManager/m_StatUI/m_MainStatContent");
            Assert.Contains("Total earnings=1.5K", main);
            Assert.Contains("Level=" + User.Level, main);
            string[] sub = Rows("UIManager/m_StatUI/m_SubStatContent");
            // Neither of the two ships is owned yet.
            Assert.Contains("Ships owned=0/2", sub);
            Assert.Contains("Total taps=" + User.TotalTapTimes, sub);
            // After sharing and reopening, the main list has as many rows as before, so reopening
            // does not append duplicates.
            Run("click UIManager/m_StatUI/m_BtnShare");
            Run("click UIManager/m_StatUI/m_BtnClose", "click " + Menu + "m_BtnStat");
            Assert.Equal(main.Length, Rows("UIManager/m_StatUI/m_MainStatContent").Length);
        }

        private const string LogContent = "UIManager/m_MainSailorUI/m_ContentFrame/LogList/m_LogListContent";

        private static string[] LogLines()
        {
            Transform list = Host.Scene.Find(LogContent).transform;
            return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).Find("TextLog").GetComponent<UnityEngine.UI.Text>().text).ToArray();
        }

        private static void AddBuildLog(DateTime time)
        {
            // DateTimeOffset takes the local offset of the DateTime, so the Unix milliseconds fall
            // on the local day the log's headers use.
            LogModel.Instance.AddLog(ELogType.SHIP_BUILD_SUCCESS, ELogCategory.ON_LINE, new System.Collections.Hashtable { { "ship", 10001 } }, new DateTimeOffset(time).ToUnixTimeMilliseconds());
        }

        [Fact]
        public void TheCaptainsLogListsWhatHappenedNewestFirstUnderItsDay()
        {
            SkipTutorial();
            long now = HEUtils.GetTimeStamp();
            // One entry a day (86400000 ms) ago and one now.
            LogModel.Instance.AddLog(ELogType.SHIP_BUILD_SUCCESS, ELogCategory.ON_LINE, new System.Collections.Hashtable { { "ship", 10001 } }, now - 86400000L);
            LogModel.Instance.AddLog(ELogType.COLLECT_SHIP_PROFIT, ELogCategory.ON_LINE, new System.Collections.Hashtable { { "ship", 10001 }, { "profit", 40 } }, now);
            Run("click " + Menu + "BottomBtns/m_BtnSailors", "click UIManager/m_MainSailorUI/m_TabLog");
            Frames(5);
            string[] lines = LogLines();
            // Each day has a header followed by its entries, newest day first: today's header, the
            // profit, yesterday's header, the build.
            Assert.Equal(4, lines.Length);
            Assert.Equal("[" + DateTime.Now.ToString("yy-MM-dd") + "]", lines[0]);
            Assert.EndsWith("Caravel brought home <quad name=icon_coin size=35 width=1 />40.", lines[1]);
            Assert.Equal("[" + DateTime.Now.AddDays(-1).ToString("yy-MM-dd") + "]", lines[2]);
            Assert.EndsWith("Caravel was built and set sail.", lines[3]);
        }

        [Fact]
        public void TheLogTitlesTheSameDayOfTwoMonthsApartAndShowsEntriesDroppedFromAShorterListAgain()
        {
            SkipTutorial();
            AddBuildLog(new DateTime(2026, 1, 5, 12, 0, 0));
            AddBuildLog(new DateTime(2026, 2, 5, 12, 0, 0));
            Run("click " + Menu + "BottomBtns/m_BtnSailors", "click UIManager/m_MainSailorUI/m_TabLog");
            Frames(5);
            string[] lines = LogLines();
            Assert.Equal(4, lines.Length);
            // Days with the same day of the month in different months get separate headers, each
            // followed by its entry.
            Assert.Equal(("[26-02-05]", "[26-01-05]"), (lines[0], lines[2]));

            // Twelve newer entries of another day fill the next refresh (ten rows more, up to the end of
            // an entry), which leaves January out; scrolled to the bottom, the list shows it again.
            for (int i = 0; i < 12; i++)
            {
                AddBuildLog(new DateTime(2026, 3, 2, 12, i, 0));
            }
            // Switching tabs away and back refreshes the list.
            Run("click UIManager/m_MainSailorUI/m_TabTreasure", "click UIManager/m_MainSailorUI/m_TabLog");
            Frames(5);
            // 15 rows are the newest day's header and 12 entries plus the next older day's header
            // and entry.
            Assert.Equal(15, LogLines().Length);
            Get<HESrollRect>("UIManager/m_MainSailorUI/m_ContentFrame/LogList/m_ScrollRect").scrollToBottom(0);
            Frames(5);
            lines = LogLines();
            // After scrolling to the bottom, the oldest day's header and entry come back as rows
            // 15 and 16.
            Assert.Equal(17, lines.Length);
            Assert.Equal("[26-01-05]", lines[15]);
            Assert.EndsWith("Caravel was built and set sail.", lines[16]);
        }
    }
}
