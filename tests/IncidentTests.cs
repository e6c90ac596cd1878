/*
 * Drives the sailing incidents on a ship at sea: taps on the sea, gold and diamond boxes, the
 * diamond island, the mermaid, storms, pirates, and the loop lottery that picks among them. Most
 * tests call AtSea first, which skips the tutorial and stretches the first route so it cannot
 * finish during the test. They then fire an incident straight through SailingIncidentManager, let
 * a few frames show its objects, and play it with host clicks and taps. Several tests check that
 * an incident blocks sailing while it runs and unblocks it at its end. Restarts check that
 * incident state comes back from the save.
 */
using Xunit;

namespace Program.Tests
{
    public class IncidentTests : GameTest
    {
        private const string Sail = "UIManager/m_MainUI/m_Sail/";
        /// <summary>
        /// These scene paths are built by concatenation: PirateShip lies under the normal sailing
        /// view, and the mermaid lies under its own controller.
        /// </summary>
        private const string Sea = Sail + "m_NormalSailing/";
        private const string PirateShip = Sea + "m_ObjIncidentPirate";
        private const string Mermaid = "MermaidController/m_MermaidPrefab(Clone)";

        private static SailingIncidentManager Incidents
        {
            get { return SailingIncidentManager.Instance; }
        }

        /// <summary>
        /// Past the tutorial, on its first voyage made longer than a test, so the ship is still at sea
        /// when the test ends.
        /// </summary>
        private RouteInfo AtSea()
        {
            SkipTutorial();
            RouteInfo route = MainShipModel.Instance.MainShipInfo.CurrentRoute;
            // Setting the total and the remaining distance together keeps the route at its start,
            // far enough that no test reaches the port.
            route.TotalDistance = route.RemainDistance = 100000;
            return route;
        }

        [Fact]
        public void TappingTheSeaSpeedsTheShipUpOnceTheTapIsUnlocked()
        {
            Frames(30);
            Run("tap 540 960");
            // Before the tutorial is skipped, a tap on the sea is not counted.
            Assert.Equal(0, User.TotalTapTimes);
            RouteInfo route = AtSea();
            float before = route.RemainDistance;
            Run("tap 540 960");
            Assert.Equal(1, User.TotalTapTimes);
            float tap = ConfigLoader.Instance.UserLevelConfig.GetLevelConfig(1).tap;
            // The tap moves the ship at least speed times the level 1 tap value. For example, a
            // speed of 2 and a tap of 3 must remove 6 or more.
            Assert.True(before - route.RemainDistance >= MainShipModel.Instance.MainShipInfo.Speed * tap);
            Assert.Contains("SEC\"", Run("show UIManager"));
        }

        [Fact]
        public void TappingTheGoldBoxPaysAShareOfTheVoyagesProfit()
        {
            RouteInfo route = AtSea();
            long profit = MainShipModel.Instance.MainShipInfo.CalculateSailProfit(route);
            Incidents.TriggerIncidentEvent(EEvent.GOLD_BOX);
            Frames(2);
            Run("click " + Sail + "GoldBox/m_Button");
            // The payout is 10% to 15% of the route's profit, with 1 to spare at the top for
            // rounding. For example, a profit of 1000 allows 100 to 151.
            Assert.InRange(User.Cash, profit / 10, profit * 15 / 100 + 1);
            Assert.Contains(EEvent.GOLD_BOX, route.TriggedEvents);
            Assert.Equal(1, User.TotalOpenBoxCount);
        }

        [Fact]
        public void TheDiamondBoxPaysUntilTheDaysCapIsReached()
        {
            AtSea();
            // The user is one diamond short of the daily box cap, stamped now so the count belongs
            // to today.
            User.BoxDiamonds = (int)Const.MAX_BOX_DIAMOND - 1;
            User.BoxDiamondTime = HEUtils.GetTimeStamp();
            Assert.True(Incidents.GetController(EEvent.DIAMOND_BOX).DoValidate());
            Incidents.TriggerIncidentEvent(EEvent.DIAMOND_BOX);
            Frames(2);
            Run("click " + Sail + "DiamondBox/m_Button");
            // From the 50 starting diamonds, the box pays 1 to 4.
            Assert.InRange(User.Diamonds, 51, 54);
            // Today's box gain is the payout plus the MAX_BOX_DIAMOND - 1 set above, so it now
            // reaches at least the cap.
            Assert.Equal(User.Diamonds - 50 + Const.MAX_BOX_DIAMOND - 1, UserInfoModel.Instance.DiamondGainInBoxToday());
            Assert.False(Incidents.GetController(EEvent.DIAMOND_BOX).DoValidate());
            // The island is refused as well, so it shares the box cap.
            Assert.False(Incidents.GetController(EEvent.DIAMOND_ISLAND).DoValidate());
            // A new day opens the boxes again.
            User.BoxDiamondTime -= 24 * 3600 * 1000L;
            Assert.True(Incidents.GetController(EEvent.DIAMOND_ISLAND).DoValidate());
        }

        [Fact]
        public void TheDiamondIslandPaysItsDiamondsAfterTheVideo()
        {
            RouteInfo route = AtSea();
            Incidents.TriggerIncidentEvent(EEvent.DIAMOND_ISLAND);
            Frames(2);
            Run("click " + Sail + "DiamondIsland/m_Button");
            // Opening the island's offer blocks sailing until the video window is answered.
            Assert.True(MainShipModel.Instance.IsSailBlock());
            Run("click UIManager/m_VideoOkCancelPopWindow/m_BtnCancel", "wait 0.5");
            // Cancel pays nothing and unblocks the ship.
            Assert.False(MainShipModel.Instance.IsSailBlock());
            Assert.Equal(50, User.Diamonds);
            // The video path is OK, then accept on the award window; the diamonds grow by the
            // configured diamondIslandProfit.
            Run("click " + Sail + "DiamondIsland/m_Button", "click UIManager/m_VideoOkCancelPopWindow/m_BtnOk", "wait 0.5");
            Run("click UIManager/m_CoinOrDiamondAwardPopWindow/m_BtnAccept", "wait 0.5");
            Assert.Equal(50 + Incidents.ParamConfig.diamondIslandProfit, User.Diamonds);
            Assert.Contains(EEvent.DIAMOND_ISLAND, route.TriggedEvents);
            Assert.False(MainShipModel.Instance.IsSailBlock());
            Assert.False(Shown(Sail + "DiamondIsland"));
        }

        [Fact]
        public void TheMermaidsBlessingHalvesTheRestOfTheVoyageOnce()
        {
            DockInLisbon();
            // The loop lottery stays locked, so no storm or pirates stop the voyage while she blesses it.
            User.Functions.Remove(EFunction.LoopLottery);
            Run("click UIManager/m_MainUI/m_Idle/BtnSail", "click UIManager/m_LineChooseUI/m_RouteContent/m_RoutePrefab(Clone)/BtnSail");
            // She comes up two seconds into the voyage.
            RouteInfo route = MainShipModel.Instance.MainShipInfo.CurrentRoute;
            // The 2000 is in milliseconds, like the other time stamps moved in these tests.
            route.SailStartTime -= 2000;
            Frames(2);
            Run("click " + Mermaid);
            Assert.True(MainShipModel.Instance.IsSailBlock());
            float before = route.RemainDistance;
            Run("click UIManager/m_MermaidConfirmUI/m_BtnVideo", "wait 0.5");
            // The distance is halved, compared to three decimal places; for example, 800 remaining
            // becomes 400.
            Assert.Equal(before / 2, route.RemainDistance, 3);
            Run("click UIManager/m_MermaidCallbackUI/m_BtnOK");
            Assert.False(MainShipModel.Instance.IsSailBlock());
            // Blessed once a voyage: she follows the ship and asks no more.
            Run("click " + Mermaid);
            Assert.False(Shown("UIManager/m_MermaidConfirmUI"));
            Assert.False(MainShipModel.Instance.IsSailBlock());
        }

        [Fact]
        public void TheStormClearsAfterThreeQuickFingerLines()
        {
            AtSea();
            Incidents.TriggerIncidentEvent(EEvent.STORM_EVENT);
            Assert.True(Shown(Sea + "m_ObjIncidentStorm"));
            Assert.True(MainShipModel.Instance.IsSailBlock());
            // The 3.2 second wait splits the taps. The storm outlasts the first tap after the wait
            // and clears only after two more quick taps on alternating sides.
            Run("tap 300 900", "tap 700 900", "wait 3.2", "tap 300 900");
            Assert.True(Incidents.IsInIncidentProgress(EEvent.STORM_EVENT));
            Run("tap 700 900", "tap 300 900");
            Assert.False(Incidents.IsInIncidentProgress(EEvent.STORM_EVENT));
            Assert.False(Shown(Sea + "m_ObjIncidentStorm"));
            Assert.False(MainShipModel.Instance.IsSailBlock());
            Assert.Null(MainShipModel.Instance.MainShipInfo.CurrentRoute.StormInfo);
            Assert.Equal(1, User.TotalStormCount);
        }

        [Fact]
        public void AStormOutlastedWhileTheGameWasClosedIsOverOnReturn()
        {
            AtSea();
            Incidents.TriggerIncidentEvent(EEvent.STORM_EVENT);
            // The storm is saved with the route, so it still shows after the restart.
            Restart();
            Frames(5);
            Assert.True(Shown(Sea + "m_ObjIncidentStorm"));
            // Moving the start back by stormTime seconds, counted in milliseconds, puts the
            // storm's end in the past. SetDataModified makes the change outlast the next restart.
            MainShipModel.Instance.MainShipInfo.CurrentRoute.StormInfo.StartTime -= Incidents.ParamConfig.stormTime * 1000L;
            MainShipModel.Instance.SetDataModified();
            Restart();
            Frames(5);
            Assert.False(Shown(Sea + "m_ObjIncidentStorm"));
            Assert.False(MainShipModel.Instance.IsSailBlock());
            Assert.Null(MainShipModel.Instance.MainShipInfo.CurrentRoute.StormInfo);
        }

        [Fact]
        public void PiratesAreBeatenOffByTappingTheirShip()
        {
            AtSea();
            Incidents.TriggerIncidentEvent(EEvent.PIRATE_ATTACK_EVENT);
            Frames(30);
            PirateInfo pirate = MainShipModel.Instance.MainShipInfo.CurrentRoute.PirateInfo;
            // The pirates start with pirateOriginBlood and put the ship in SAIL_PIRATE_ATTACK.
            Assert.Equal(Incidents.ParamConfig.pirateOriginBlood, pirate.TotalBlood);
            Assert.Equal(EShipStatus.SAIL_PIRATE_ATTACK, MainShipModel.Instance.MainShipInfo.Status);
            Run("click UIManager/m_PirateConfirmUI/m_BtnFight", "wait 0.5");
            // This loop makes TotalBlood - 1 taps; for example, 5 blood takes 4 taps and leaves 1,
            // so the attack must still go on.
            for (int i = 1; i < pirate.TotalBlood; i++)
            {
                Run("click " + PirateShip);
            }
            Assert.Equal(1, pirate.RemainBlood);
            Assert.Equal(EShipStatus.SAIL_PIRATE_ATTACK, MainShipModel.Instance.MainShipInfo.Status);
            // The last tap ends the attack and returns the ship to SAILING; beating the pirates
            // off pays no cash.
            Run("click " + PirateShip);
            Assert.Equal(EShipStatus.SAILING, MainShipModel.Instance.MainShipInfo.Status);
            Assert.False(Shown(PirateShip));
            Assert.False(MainShipModel.Instance.IsSailBlock());
            Assert.Equal(0, User.Cash);
            Assert.Equal(1, User.TotalPirateAttackCount);
        }

        [Fact]
        public void PiratesArePaidOffOnlyWithTheWholeRansom()
        {
            AtSea();
            Incidents.TriggerIncidentEvent(EEvent.PIRATE_ATTACK_EVENT);
            Frames(30);
            // Paying with no cash is refused, and the attack stays.
            Run("click UIManager/m_PirateConfirmUI/m_BtnPay", "wait 0.5");
            Assert.Equal(EShipStatus.SAIL_PIRATE_ATTACK, MainShipModel.Instance.MainShipInfo.Status);
            long ransom = MainShipModel.Instance.MainShipInfo.CurrentRoute.PirateInfo.Ransom;
            Assert.True(ransom > 0);
            // The cash is exactly 7 more than the ransom, so the payment must take the whole
            // ransom and leave 7.
            UserInfoModel.Instance.AddCash(ransom + 7);
            // The attack goes on after a restart, and the window asks again.
            Restart();
            Frames(30);
            // The window shows the same ransom after the restart, formatted by
            // VoyageTools.GetFormatNum.
            Assert.Equal("Pay the pirates " + VoyageTools.GetFormatNum(ransom) + " and they sail away.", TextOf("UIManager/m_PirateConfirmUI/m_TextRansom"));
            Run("click UIManager/m_PirateConfirmUI/m_BtnPay", "wait 0.5");
            Assert.Equal(7, User.Cash);
            Assert.True(MainShipModel.Instance.MainShipInfo.CurrentRoute.PirateInfo.GotRansom);
            Assert.Equal(EShipStatus.SAILING, MainShipModel.Instance.MainShipInfo.Status);
            Assert.False(MainShipModel.Instance.IsSailBlock());
        }

        /// <summary>
        /// The loop lottery draws every loopCheck seconds of sailing, only among the incidents that
        /// pass their limits: here every box has happened its most times on this route, the storm
        /// and the pirates need level 2 and keep off a route where the other happened.
        /// </summary>
        [Fact]
        public void TheLoopLotteryDrawsOnlyIncidentsWithinTheirLimits()
        {
            RouteInfo route = AtSea();
            route.TriggedEvents.AddRange(new[] { EEvent.GOLD_BOX, EEvent.GOLD_BOX, EEvent.GOLD_BOX, EEvent.DIAMOND_BOX, EEvent.DIAMOND_BOX, EEvent.DIAMOND_ISLAND });
            // Each phase below runs 150 × 30 = 4500 frames.
            int loop = 30 * 5;
            Frames(loop * 30);
            // At level 1 nothing may be drawn: the storm and the pirates wait for level 2, and
            // every box has used its count, so the six entries stay.
            Assert.False(Incidents.IsInIncidentProgress(EEvent.STORM_EVENT) || Incidents.IsInIncidentProgress(EEvent.PIRATE_ATTACK_EVENT));
            Assert.Equal(6, route.TriggedEvents.Count);
            // Level 1's exp is added as cash so the storm and the pirates meet their level 2 need.
            UserInfoModel.Instance.AddCash(ConfigLoader.Instance.UserLevelConfig.GetLevelConfig(1).exp);
            // With a pirate attack recorded on this route, neither the storm nor the pirates may
            // come.
            route.TriggedEvents.Add(EEvent.PIRATE_ATTACK_EVENT);
            Frames(loop * 30);
            Assert.False(Incidents.IsInIncidentProgress(EEvent.STORM_EVENT) || Incidents.IsInIncidentProgress(EEvent.PIRATE_ATTACK_EVENT));
            route.TriggedEvents.Remove(EEvent.PIRATE_ATTACK_EVENT);
            Frames(loop * 30);
            // Once that record is removed, one of the two must be drawn within the phase.
            Assert.True(Incidents.IsInIncidentProgress(EEvent.STORM_EVENT) || Incidents.IsInIncidentProgress(EEvent.PIRATE_ATTACK_EVENT));
        }
    }
}
