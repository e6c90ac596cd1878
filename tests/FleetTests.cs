/*
 * Drives the fleet tab to build, launch, upgrade and staff the caravel, ship 10001. It checks the
 * ship's status, the player's cash and diamonds, the log, and the notifications scheduled on
 * pause. The helpers chain in order: FleetTab skips the tutorial, adds cash and opens the tab;
 * Built adds the caravel's 200 price and moves its build end back a minute; Launched confirms the
 * finished build. Time is passed by moving the ship's stored timestamps back rather than by
 * waiting, with frames run afterwards.
 */
using System;
using System.Linq;
using Area730.Notifications;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
    public class FleetTests : GameTest
    {
        private static ShipInfo Caravel
        {
            get { return ShipModel.Instance.GetShipInfo(10001); }
        }

        /// <summary>The path of the fleet tab's first row of a ship not built (the caravel's until it is built) or built.</summary>
        private static string Row<T>() where T : BaseShipItem
        {
            // Before the build, the caravel's row is an UnExistShipControl; afterwards it is an
            // ExistShipController. The type therefore picks the row, and the path is looked up
            // again after each change.
            return PathOf(UIManager.Instance.ShipListUI.GetComponentInChildren<T>()) + "/";
        }

        /// <summary>The tutorial skipped, cash earned, and the fleet tab open.</summary>
        private void FleetTab(long cash)
        {
            SkipTutorial();
            UserInfoModel.Instance.AddCash(cash);
            Run("click UIManager/m_MenuUI/BottomBtns/m_BtnShipGroup");
            Frames(2);
        }

        /// <summary>The caravel built for its price and its build time passed.</summary>
        private void Built(long cash)
        {
            // 200 is the caravel's price: 150 is not enough, and 250 leaves 50 after the build.
            FleetTab(200 + cash);
            Run("click " + Row<UnExistShipControl>() + "m_BtnBuild");
            Caravel.BuildEndTime -= 60;
            Frames(2);
        }

        private void Launched(long cash)
        {
            Built(cash);
            Run("click " + Row<ExistShipController>() + "m_BtnBuildCompleteConfirm");
        }

        [Fact]
        public void BuildingAShipPaysItsPriceAndStartsItsBuildButNotWithTooLittleCash()
        {
            FleetTab(150);
            string build = Row<UnExistShipControl>() + "m_BtnBuild";
            Assert.False(Get<Button>(build).interactable);
            Run("click " + build);
            Assert.False(ShipModel.Instance.ShipExist(10001));

            UserInfoModel.Instance.AddCash(100);
            Run("click " + build);
            Assert.Equal(50, User.Cash);
            Assert.Equal(EShipStatus.BUILDING, Caravel.Status);
            // Exactly one row has id 10001 once the build starts, so the caravel leaves the
            // not-built rows rather than showing twice.
            Assert.Single(UIManager.Instance.ShipListUI.GetComponentsInChildren<BaseShipItem>(), row => row.GetConfig().id == 10001);
            // Thirty frames do not finish the build. The row shows under a minute left, which is
            // why moving the end back 60 seconds completes it.
            Frames(30);
            Assert.Equal(EShipStatus.BUILDING, Caravel.Status);
            Assert.StartsWith("Building 00:00:", TextOf(Row<ExistShipController>() + "m_TextRemainTime"));
            Assert.True(Shown(Row<ExistShipController>() + "m_BtnBuildCompleteNow"));
        }

        [Fact]
        public void ABuildIsFinishedWithDiamondsOnlyWhenThePlayerHasThem()
        {
            FleetTab(200);
            Run("click " + Row<UnExistShipControl>() + "m_BtnBuild");
            // This removes all 50 starting diamonds, so finishing now opens the shop and the build
            // goes on.
            UserInfoModel.Instance.SubtractDiamonds(50, DCUseDiamondFrom.BuildSpeedUp);
            Run("click " + Row<ExistShipController>() + "m_BtnBuildCompleteNow");
            Assert.True(Shown("UIManager/m_ShopUI"));
            Assert.Equal(EShipStatus.BUILDING, Caravel.Status);

            // One diamond is enough here. It is spent, and the ship goes straight to SAILING with
            // its first profit about 30 s away; the range allows for a second's tick.
            UserInfoModel.Instance.AddDiamonds(1);
            Run("click " + Row<ExistShipController>() + "m_BtnBuildCompleteNow");
            Assert.Equal(0, User.Diamonds);
            Assert.Equal(EShipStatus.SAILING, Caravel.Status);
            Assert.InRange(Caravel.NextProfitBalanceTime - HEUtils.GetTimeStamp(true), 29, 30);
            Assert.Equal(ELogType.SHIP_BUILD_SUCCESS, LogModel.Instance.GetLogList().FindLast(log => true).logType);
        }

        [Fact]
        public void AFinishedBuildIsLaunchedAndStartsEarning()
        {
            Built(0);
            Assert.Equal(EShipStatus.BUILD_COMPLETE, Caravel.Status);
            Assert.Equal("Build complete", TextOf(Row<ExistShipController>() + "m_TextRemainTime"));
            Run("click " + Row<ExistShipController>() + "m_BtnBuildCompleteConfirm");
            Assert.Equal(EShipStatus.SAILING, Caravel.Status);
            // The caravel earns 40 cash per 30 s interval, so 40 / 30 is about 1.33 a second.
            Assert.Equal(40.0 / 30, ShipModel.Instance.GetAllShipEarnSpeed());
            Assert.False(Shown(Row<ExistShipController>() + "m_BtnBuildCompleteConfirm"));
        }

        [Fact]
        public void AProfitDueInMoreThanFourHoursIsNotifiedWhenTheGamePauses()
        {
            Launched(0);
            AndroidNotifications.Scheduled.Clear();
            Caravel.NextProfitBalanceTime = HEUtils.GetTimeStamp(true) + 25 * 3600;
            EngineLoop.Pause(true);
            // The id is the message type plus ten times the ship id, and the build-notification
            // test reads the type back from the last digit with % 10.
            Notification due = Assert.Single(AndroidNotifications.Scheduled, n => n.Id == (int)ScheduleMessageType.ShipCanRecive + 10 * 10001);
            Assert.Equal(25, Math.Round(due.Delay.TotalHours));
            EngineLoop.Pause(false);
        }

        [Fact]
        public void EachShipInBuildIsNotifiedOnPauseAndOnlyABuiltShipOpensItsDetails()
        {
            FleetTab(0);
            // Neither call opens anything while no ship is built. GetComponentsInChildren(true)
            // also finds inactive views, so no detail view exists at all.
            UIManager.Instance.ShipListUI.ShipList.ShowFirstShipDetail();
            UIManager.Instance.ShipListUI.ShipList.ShowShipDetail(10003);
            Assert.Empty(UIManager.Instance.ShipListUI.GetComponentsInChildren<ShipDetailInfoView>(true));

            // Both builds start on the model with no cash added, and each must get its own
            // build-complete notification.
            ShipModel.Instance.StartBuild(10001);
            ShipModel.Instance.StartBuild(10003);
            AndroidNotifications.Scheduled.Clear();
            EngineLoop.Pause(true);
            Assert.Equal(2, AndroidNotifications.Scheduled.Count(n => n.Id % 10 == (int)ScheduleMessageType.ShipBuildComplete));
            EngineLoop.Pause(false);
        }

        [Fact]
        public void AProfitWaitsUntilItIsCollectedAndThenTheNextOneStarts()
        {
            Launched(0);
            // 100 s covers three 30 s intervals, yet only one profit of 40 waits and the next time
            // is 0. Without a captain, earning stops until the profit is collected.
            Caravel.NextProfitBalanceTime -= 100;
            Frames(2);
            Assert.Equal(40, Caravel.WaitCollectProfit);
            Assert.Equal(0, Caravel.NextProfitBalanceTime);
            Assert.Equal("40", TextOf(Row<ExistShipController>() + "m_BtnCollectProfit/m_TextCollectProfit"));
            Assert.False(Shown(Row<ExistShipController>() + "m_BtnUpgrade"));

            Run("click " + Row<ExistShipController>() + "m_BtnCollectProfit");
            // Collecting pays the 40 and restarts the 30 s wait; the upgrade button was hidden
            // until then.
            Assert.Equal(40, User.Cash);
            Assert.Equal(0, Caravel.WaitCollectProfit);
            Assert.InRange(Caravel.NextProfitBalanceTime - HEUtils.GetTimeStamp(true), 29, 30);
            Assert.False(Shown(Row<ExistShipController>() + "m_BtnCollectProfit"));
            Assert.Equal(ELogType.COLLECT_SHIP_PROFIT, LogModel.Instance.GetLogList().FindLast(log => true).logType);
        }

        [Fact]
        public void UpgradingAShipPaysItsPriceAndRaisesItsProfitButNotWithTooLittleCash()
        {
            // 250 cash less the 200 build leaves 50, which cannot pay the upgrade. With 50 more,
            // the upgrade costs all 100, and the profit goes from 40 to 60.
            Launched(50);
            string upgrade = Row<ExistShipController>() + "m_BtnUpgrade";
            Assert.False(Get<Button>(upgrade).interactable);
            UserInfoModel.Instance.AddCash(50);
            Frames(1);
            Run("click " + upgrade);
            Assert.Equal(0, User.Cash);
            Assert.Equal(2, Caravel.Level);
            Assert.Equal(60, Caravel.OneTimeProfit);
            Assert.Equal("Lv2", TextOf(Row<ExistShipController>() + "m_TextLevel"));
        }

        [Fact]
        public void ACaptainIsHiredOnceHisTreasureIsFoundAndThenCollectsTheProfitByHimself()
        {
            Launched(0);
            string row = Row<ExistShipController>();
            // Clicking the row opens its details over 15 frames. The captain is found by role
            // among its sailors, and his hire button stays disabled until port 1's treasure is
            // found.
            Run("click " + row);
            Frames(15);
            ShipNpc captain = System.Array.Find(Host.Scene.Find(row).GetComponentsInChildren<ShipNpc>(), npc => npc.GetSailorRole() == ESailorRole.CAPTAIN);
            string hire = PathOf(captain.GetEmployBtnRectTransform());
            Assert.False(Get<Button>(hire).interactable);

            // The treasure is found while the details are closed; they show it when they open again.
            Run("click " + row);
            Frames(15);
            PortModel.Instance.SetHasGotTreasure(1);
            Run("click " + row);
            Frames(15);
            // Hiring puts the ship in AutoMode and swaps the hire button for the auto tip.
            Run("click " + hire);
            Assert.True(SailorModel.Instance.SailorEmployed(401));
            Assert.True(Caravel.AutoMode);
            Assert.True(Shown(row + "m_AutoTipObject"));
            Assert.False(Shown(hire));

            // Three intervals passed: the captain collected them all, and no profit waits.
            Caravel.NextProfitBalanceTime -= 90;
            Frames(2);
            Assert.Equal(120, User.Cash);
            Assert.Equal(0, Caravel.WaitCollectProfit);
        }

        [Fact]
        public void AFirstMateDoublesTheProfitAndACaptainCollectsAtMostADaysWorth()
        {
            Launched(0);
            // With all three treasures found, sailors 401 and 402 are hired, each recorded in both
            // the ship model and the sailor model.
            foreach (int port in new[] { 1, 2, 3 })
            {
                PortModel.Instance.SetHasGotTreasure(port);
            }
            foreach (int sailor in new[] { 401, 402 })
            {
                ShipModel.Instance.EmploySailor(sailor);
                SailorModel.Instance.Employ(sailor);
            }
            // 80 is twice the 40 a launched caravel earns alone.
            Assert.Equal(80, Caravel.OneTimeProfit);
            Caravel.NextProfitBalanceTime -= 3 * 86400;
            Frames(2);
            // Three days have passed, but only one day's worth is paid: 86400 / 30 = 2880
            // intervals, so 2880 × 80. The next profit is then set in the future again.
            Assert.Equal(2880 * 80, User.Cash);
            Assert.True(Caravel.NextProfitBalanceTime > HEUtils.GetTimeStamp(true));
        }
    }
}
