/*
 * Tests the main ship's voyages through the model singletons and through clicks on the hosted
 * scene's UI. The tests cover voyage timing, blocked sailing and race deadlines, the route list
 * and its paid refresh, three ways to set sail, the diamond and video shortcuts, and arrival. Most
 * tests start docked at port 1 with DockInLisbon. They reach the route list through RouteTo, which
 * clicks the harbour's sail button and returns the path of one row's button. Later assertions read
 * Ship, so they see the ship state the model holds at that moment.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>The main ship's voyages: its model's rules, and the jobs of choosing, sailing and arriving.</summary>
    public class SailingTests : GameTest
    {
        /// <summary>
        /// Path prefix of the panel shown while at sea, which holds the title and the diamond,
        /// video and collect buttons.
        /// </summary>
        private const string Sailing = "UIManager/m_MainUI/m_Sail/m_NormalSailing/";
        /// <summary>
        /// Path prefix of the route-choosing window that RouteTo opens.
        /// </summary>
        private const string Routes = "UIManager/m_LineChooseUI/";

        /// <summary>
        /// Read anew at every use, so a test never holds a MainShipInfo from before a model call.
        /// </summary>
        private static MainShipInfo Ship
        {
            get { return MainShipModel.Instance.MainShipInfo; }
        }

        /// <summary>Opens the route list from the harbour and gives the path of the sail button on the row to the port (the rows share a name).</summary>
        private string RouteTo(int port)
        {
            Run("click UIManager/m_MainUI/m_Idle/BtnSail");
            // The row is matched by the port's configured name, as its TextPort label shows it.
            string name = ConfigLoader.Instance.PortConfig.GetPortConfig(port).Name;
            Transform content = Get<Transform>(Routes + "m_RouteContent");
            // Rows count from 1 for the "#n" path suffix, while GetChild is 0-based, so row n is
            // child n-1. For example, if the port is the third row, the loop stops at 3 and the
            // path ends "(Clone)#3/BtnSail". Nothing bounds the loop, so the port must have a row.
            int row = 1;
            while (content.GetChild(row - 1).Find("TextPort").GetComponent<UnityEngine.UI.Text>().text != name)
            {
                row++;
            }
            return Routes + "m_RouteContent/m_RoutePrefab(Clone)#" + row + "/BtnSail";
        }

        [Fact]
        public void AVoyageCompletesWhenItsTimeHasPassedAndNotBefore()
        {
            DockInLisbon();
            // The voyage is started on the model directly, without the UI, as a normal route from
            // port 1 to port 2.
            MainShipModel.Instance.StartSail(new RouteInfo(Ship.ShipId, EShipType.MAIN_SHIP, 1, 2, ERouteType.NORMAL));
            RouteInfo route = Ship.CurrentRoute;
            long sailTime = Ship.CalculateSailTime(route);
            long start = route.LastBalanceTime;

            // Moving the last balance back by half the sail time means half the distance is
            // covered after one frame, so the remaining distance must fall within 45–55% of the
            // total.
            route.LastBalanceTime = start - sailTime / 2;
            Frames(1);
            Assert.Equal(EShipStatus.SAILING, Ship.Status);
            Assert.InRange(route.RemainDistance, route.TotalDistance * 0.45f, route.TotalDistance * 0.55f);

            // A further full sail time back covers more than the remaining half, so the next frame
            // completes the voyage. Arrival works out to start − sailTime/2, that is start −
            // 1.5·sailTime plus one sailTime, with a second of slack either way.
            route.LastBalanceTime -= sailTime;
            Frames(1);
            Assert.Equal(EShipStatus.SAIL_COMPLETE, Ship.Status);
            Assert.Equal(2, Ship.CurrentPort);
            Assert.InRange(route.SailCompleteTime, start - sailTime / 2 - 1000, start - sailTime / 2 + 1000);
        }

        [Fact]
        public void ABlockedVoyageStandsAndARaceDeadlineWaitsForIt()
        {
            DockInLisbon();
            // A race from port 1 to port 3; its deadline is kept to compare once the block ends.
            MainShipModel.Instance.StartSail(new RouteInfo(Ship.ShipId, EShipType.MAIN_SHIP, 1, 3, ERouteType.RACE));
            RouteInfo route = Ship.CurrentRoute;
            long deadline = route.ExpressEndTime;
            long now = HEUtils.GetTimeStamp();

            // The block began 10000 ms before now.
            MainShipModel.Instance.BlockSail(true, now - 10000);
            // An hour of balance time would normally cover distance, but while blocked the
            // remaining distance stays at the total and the race counts as blocked.
            route.LastBalanceTime -= 3600000;
            Frames(2);
            Assert.Equal(EShipStatus.SAILING, Ship.Status);
            Assert.Equal(route.TotalDistance, route.RemainDistance);
            Assert.True(MainShipModel.Instance.IsExpressBlock());

            // Restarting at now moves the deadline later by the blocked span, now − (now − 10000)
            // = 10000 ms, and restarts balancing from now so the blocked hour is not sailed.
            MainShipModel.Instance.RestartSail(now);
            Assert.False(MainShipModel.Instance.IsSailBlock());
            Assert.Equal(deadline + 10000, route.ExpressEndTime);
            Assert.Equal(now, route.LastBalanceTime);
        }

        [Fact]
        public void RoutesGoToUnlockedPortsWithOneToDiscover()
        {
            DockInLisbon();
            // Passing true builds a fresh list.
            MainShipModel.Instance.RefreshRouteList(true);
            List<RouteInfo> routes = Ship.RouteList;
            // Level 2 unlocks ports 2 and 3: the first not reached yet is to be discovered.
            Assert.Equal(new[] { 2, 3 }, routes.ConvertAll(r => r.EndPort));
            Assert.Equal(ERouteType.NEW, routes[0].RouteType);
            Assert.All(routes, r => Assert.Equal(1, r.StartPort));

            // Passing false keeps the existing list, so the same first route object is still
            // there.
            MainShipModel.Instance.RefreshRouteList(false);
            Assert.Same(routes[0], Ship.RouteList[0]);
        }

        [Fact]
        public void ChoosingARouteSetsSail()
        {
            DockInLisbon();
            // Choosing the row closes the route window and sets sail at once; two frames later the
            // sailing panel shows the destination's name.
            Run("click " + RouteTo(3));
            Assert.False(Shown(Routes));
            Assert.Equal(EShipStatus.SAILING, Ship.Status);
            Assert.Equal(3, Ship.CurrentRoute.EndPort);
            Frames(2);
            Assert.True(Shown(Sailing));
            Assert.Equal("Barcelona", TextOf(Sailing + "m_TextSailTitle/TextEndPort"));
        }

        [Fact]
        public void RefreshingTheRoutesCosts50AndNothingWithoutIt()
        {
            DockInLisbon();
            // Called only to open the route list; the returned path is not used.
            RouteTo(3);
            RouteInfo first = Ship.RouteList[0];
            // From the 600 cash held after DockInLisbon, one refresh leaves 550, replaces the
            // routes and updates the menu's cash label.
            Run("click " + Routes + "m_BtnRouteRefresh");
            Assert.Equal(550, User.Cash);
            Assert.NotSame(first, Ship.RouteList[0]);
            Assert.Equal("550", TextOf("UIManager/m_MenuUI/m_TextCash"));

            // 550 − 510 = 40, below the 50 price, so the next click takes nothing and keeps the
            // same routes.
            UserInfoModel.Instance.SubtractCash(510);
            first = Ship.RouteList[0];
            Run("click " + Routes + "m_BtnRouteRefresh");
            Assert.Equal(40, User.Cash);
            Assert.Same(first, Ship.RouteList[0]);
        }

        [Fact]
        public void SailingFromThePortList()
        {
            DockInLisbon();
            // Marking port 2 reached gives its port-list row a sail button, while port 1's row
            // shows none.
            PortModel.Instance.ReachedPort(2);
            Run("click UIManager/m_MenuUI/BottomBtns/m_BtnPortList");
            const string List = "UIManager/m_MainPortUI/m_PortListContent/";
            Assert.False(Shown(List + "port_1/m_BtnSail"));
            Run("click " + List + "port_2/m_BtnSail");
            Assert.Equal(EShipStatus.SAILING, Ship.Status);
            Assert.Equal(2, Ship.CurrentRoute.EndPort);
            Frames(2);
            Assert.False(Shown("UIManager/m_MainPortUI"));
            Assert.True(Shown(Sailing));
        }

        [Fact]
        public void FinishingAVoyageWithDiamondsOrTheShopWithoutThem()
        {
            DockInLisbon();
            Run("click " + RouteTo(3));
            Frames(2);
            // The panel's diamond button shows a cost of 1.
            Assert.Equal("1", TextOf(Sailing + "m_BtnDiamond/TextCost"));
            // Taking the 50 diamonds leaves 0, so the click opens the shop and the voyage goes on.
            UserInfoModel.Instance.SubtractDiamonds(50, DCUseDiamondFrom.SailSpeedUp);
            Run("click " + Sailing + "m_BtnDiamond");
            Assert.True(Shown("UIManager/m_ShopUI"));
            Assert.Equal(EShipStatus.SAILING, Ship.Status);

            // 0 + 3 = 3; the click pays 1, leaving 2, and completes the voyage at once.
            UserInfoModel.Instance.AddDiamonds(3);
            Run("click " + Sailing + "m_BtnDiamond");
            Assert.Equal(2, User.Diamonds);
            Assert.Equal(EShipStatus.SAIL_COMPLETE, Ship.Status);
        }

        [Fact]
        public void FinishingAVoyageWithAVideo()
        {
            DockInLisbon();
            // The cash and the closed level-up window come before RouteTo(5), which needs a row
            // for port 5.
            UserInfoModel.Instance.AddCash(2000);
            CloseLevelUp();
            Run("click " + RouteTo(5));
            Frames(2);
            // Two frames after the video button, the ship has arrived at port 5.
            Run("click " + Sailing + "m_BtnVideo");
            Frames(2);
            Assert.Equal(EShipStatus.SAIL_COMPLETE, Ship.Status);
            Assert.Equal(5, Ship.CurrentPort);
        }

        [Fact]
        public void ArrivingAndCollectingTheIncome()
        {
            SkipTutorial();
            PassVoyage();
            // After the tutorial's voyage, the collect button shows a profit of 600. Collecting it
            // yields 600 cash, idles the ship and marks port 1 reached.
            Assert.Equal("600", TextOf(Sailing + "m_BtnCollect/TextProfit"));
            Run("click " + Sailing + "m_BtnCollect");
            Assert.Equal(600, User.Cash);
            Assert.Equal(EShipStatus.IDLE, Ship.Status);
            Assert.True(PortModel.Instance.GetPortInfo(1).Reached);
            Assert.Equal("Lisbon", TextOf("UIManager/m_MainUI/m_Idle/m_TextPort"));
        }

        [Fact]
        public void DiscoveringANewPort()
        {
            DockInLisbon();
            Run("click " + RouteTo(2));
            Frames(2);
            // A route of type NEW titles the panel with the search text instead of a destination.
            Assert.Equal("Looking for a new port...", TextOf(Sailing + "m_TextSailTitle"));
            PassVoyage();
            // Arrival at an undiscovered port shows the enter label. The first collect click
            // starts the new-port animation, which is given 160 frames; the second click marks
            // port 2 reached and docks there.
            Assert.True(Shown(Sailing + "m_BtnCollect/TextEnter"));
            Run("click " + Sailing + "m_BtnCollect");
            Frames(160);
            Assert.True(Shown("UIManager/m_MainUI/m_NewPortAni"));
            Run("click " + Sailing + "m_BtnCollect");
            Assert.True(PortModel.Instance.GetPortInfo(2).Reached);
            Assert.Equal("Seville", TextOf("UIManager/m_MainUI/m_Idle/m_TextPort"));
        }

        [Fact]
        public void ARaceWonInTimeShowsItsSuccessWindow()
        {
            DockInLisbon();
            Run("click " + RouteTo(3));
            Assert.Equal(ERouteType.RACE, Ship.CurrentRoute.RouteType);
            PassVoyage();
            // A race won in time pays four times the basic profit. It is read before OK is clicked
            // and added to the 600 starting cash.
            long profit = (long)(4 * Ship.CurrentRoute.BasicProfit);
            Assert.True(Ship.CurrentRoute.RaceSuccess());
            Assert.True(Shown("UIManager/m_ExpressSuccessUI"));
            Run("click UIManager/m_ExpressSuccessUI/m_BtnOK");
            Assert.Equal(600 + profit, User.Cash);
            Assert.Equal(EShipStatus.IDLE, Ship.Status);
        }
    }
}
