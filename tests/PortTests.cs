/*
 * Exercises ports and areas: investing in a port's speciality for cash or diamonds, and area
 * prestige levels that open once every port of an area is invested. It also covers the area's
 * treasure award, the treasure info window, and other players' ships at a port. Tests set state
 * straight through PortModel and UserInfoModel, then play the screens with host clicks.
 * InvestmentTimePasses ends an investment's cool-down by moving its end time back, and
 * AreaTreasures finds the treasure list's path at run time through PathOf.
 */
using System.Reflection;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
    public class PortTests : GameTest
    {
        private const string Invest = "UIManager/m_SpecialityUI/";
        private const string Prestige = "UIManager/m_AreaPortPrestigeUI/m_LevelContent/";

        /// <summary>The collection's treasure list of the first sea area.</summary>
        private static string AreaTreasures
        {
            // The path is built from the live component each time the property is read.
            get { return PathOf(UIManager.Instance.MainSailorUI.GetTreasureList().GetComponentInChildren<AreaTreasureList>()) + "/"; }
        }

        private void OpenInvestment()
        {
            // The path is taken from the idle view's port button itself.
            Run("click " + PathOf(UIManager.Instance.MainUI.Idle.GetPortBtnRectTransform()));
            Frames(2);
        }

        /// <summary>The investment's cool-down has passed: its end time moved back, and the frames run.</summary>
        private void InvestmentTimePasses(int portId)
        {
            // 60000 ms is well past the 9000 to 10000 ms cool-down asserted in the first test, and
            // the frames let the game see the end.
            PortModel.Instance.GetPortInfo(portId).InvestSpecialtyEndTime -= 60000;
            Frames(2);
        }

        [Fact]
        public void InvestingPaysTheCostAndRaisesTheLevelAfterTheCoolDownButNotWithTooLittleCash()
        {
            Docked(1);
            OpenInvestment();
            Assert.True(Shown(Invest));
            // With no cash the button is not interactable, and a click starts nothing.
            Assert.False(Get<Button>(Invest + "m_CanInvestContent/m_BtnInvest").interactable);
            Run("click " + Invest + "m_CanInvestContent/m_BtnInvest");
            Assert.False(PortModel.Instance.GetPortInfo(1).Investing());

            Run("click " + Invest + "m_BtnClose");
            UserInfoModel.Instance.AddCash(150);
            OpenInvestment();
            // 150 cash covers the first level, whose effect reads +10%.
            Assert.Equal("+10%", TextOf(Invest + "m_CanInvestContent/TextNextLevelEffect"));
            Run("click " + Invest + "m_CanInvestContent/m_BtnInvest");
            // The first level costs 100, so 150 − 100 leaves 50.
            Assert.Equal(50, User.Cash);
            Assert.InRange(PortModel.Instance.GetPortInfo(1).InvestSpecialtyEndTime - HEUtils.GetTimeStamp(), 9000, 10000);
            Assert.True(Shown(Invest + "m_InvestCountdownContent"));
            Assert.False(Shown(Invest + "m_CanInvestContent/m_BtnInvest"));

            Frames(30);
            // Thirty frames alone do not finish the cool-down, so the level stays 0 until the end
            // time is moved back.
            Assert.Equal(0, PortModel.Instance.GetPortInfo(1).InvestLevel);
            InvestmentTimePasses(1);
            Assert.Equal(1, PortModel.Instance.GetPortInfo(1).InvestLevel);
            // Level 1 gives a 10% profit addition, and the next level's effect reads +25%.
            Assert.Equal(10, PortModel.Instance.GetProfitAdditionValue());
            Assert.False(Shown(Invest + "m_InvestCountdownContent"));
            Assert.Equal("+25%", TextOf(Invest + "m_CanInvestContent/TextNextLevelEffect"));
        }

        [Fact]
        public void ADiamondInvestmentWithTooFewDiamondsOpensTheShop()
        {
            Docked(1);
            // From level 2 the next step costs diamonds. 50 − 45 leaves 5, too few, so the shop
            // opens and no investment starts.
            PortModel.Instance.GetPortInfo(1).InvestLevel = 2;
            UserInfoModel.Instance.SubtractDiamonds(45, DCUseDiamondFrom.Invest);
            OpenInvestment();
            Run("click " + Invest + "m_CanInvestContent/m_BtnInvest");
            Assert.True(Shown("UIManager/m_ShopUI"));
            Assert.Equal(5, User.Diamonds);
            Assert.False(PortModel.Instance.GetPortInfo(1).Investing());
        }

        [Fact]
        public void AnAreaLevelIsClaimableOnceEveryPortOfTheAreaReachesItAndPaysOnce()
        {
            SkipTutorial();
            Run("click UIManager/m_MenuUI/BottomBtns/m_BtnPortList");
            // The area prestige button is hidden while the title tab is still locked.
            Assert.False(Shown("UIManager/m_MainPortUI/m_BtnAreaPrestige"));
            UserInfoModel.Instance.UnlockFunction(EFunction.TitleTab);
            PortModel.Instance.InvitePortSpeciality(1);
            // Port 1 finishes at once, while ports 2 and 3 finish by moving their end times back.
            PortModel.Instance.FinishCurrentInvestDirectly();
            PortModel.Instance.InvitePortSpeciality(2);
            InvestmentTimePasses(2);
            // With ports 1 and 2 done, nothing is claimable; port 3 then makes level 1 claimable.
            Assert.Empty(AreaModel.Instance.GetAreaInfo(1).investCanAcceptPrestigeLevels);
            PortModel.Instance.InvitePortSpeciality(3);
            InvestmentTimePasses(3);
            Assert.Equal(new[] { 1 }, AreaModel.Instance.GetAreaInfo(1).investCanAcceptPrestigeLevels);

            Run("click UIManager/m_MainPortUI/m_BtnAreaPrestige");
            Frames(2);
            Assert.True(Shown("UIManager/m_AreaPortPrestigeUI"));
            // Level 2 is not reached, so its click pays nothing, while level 1 pays 10 reputation.
            Assert.False(Get<Button>(Prestige + "level_2").interactable);
            Run("click " + Prestige + "level_2", "click " + Prestige + "level_1");
            Assert.Equal(10, User.Reputation);
            Assert.Equal("10/60", TextOf("UIManager/m_AreaPortPrestigeUI/m_TextPrestige"));
            Assert.Equal("10/60", TextOf("UIManager/m_MainPortUI/m_TextPrestigeInfo"));
            // A second claim of level 1 pays nothing.
            Run("click " + Prestige + "level_1");
            Assert.Equal(10, User.Reputation);
        }

        [Fact]
        public void TheAreaExploreAwardIsClaimedOnceEveryTreasureOfTheAreaIsFound()
        {
            SkipTutorial();
            PortModel.Instance.SetHasGotTreasure(1);
            PortModel.Instance.SetHasGotTreasure(2);
            Run("click UIManager/m_MenuUI/BottomBtns/m_BtnSailors");
            UserInfoModel.Instance.UnlockFunction(EFunction.TitleTab);
            Run("click UIManager/m_MenuUI/BottomBtns/m_BtnMain", "click UIManager/m_MenuUI/BottomBtns/m_BtnSailors");
            Frames(5);
            // With two of three treasures found there is no award button yet; switching to the
            // main tab and back reopens the list so it shows each change.
            Assert.Equal("Treasures found: 2/3", TextOf(AreaTreasures + "m_Progress/TextProgress"));
            Assert.False(Shown(AreaTreasures + "m_BtnAcceptAward"));

            PortModel.Instance.SetHasGotTreasure(3);
            Run("click UIManager/m_MenuUI/BottomBtns/m_BtnMain", "click UIManager/m_MenuUI/BottomBtns/m_BtnSailors");
            Frames(5);
            Run("click " + AreaTreasures + "m_BtnAcceptAward");
            // Claiming pays 50 reputation, marks area 1 as accepted, and logs
            // AREA_EXPLORE_AWARD_PRESTIGE as the newest entry.
            Assert.Equal(50, User.Reputation);
            Assert.True(UserInfoModel.Instance.AreaExploreAwardAccepted(1));
            Assert.True(Shown(AreaTreasures + "m_TextFinished"));
            Assert.False(Shown(AreaTreasures + "m_BtnAcceptAward"));
            // FindLast with a match that is always true returns the last log entry.
            Assert.Equal(ELogType.AREA_EXPLORE_AWARD_PRESTIGE, LogModel.Instance.GetLogList().FindLast(log => true).logType);
        }

        [Fact]
        public void ATreasuresInfoHidesItsPortUntilItIsFound()
        {
            SkipTutorial();
            Run("click UIManager/m_MenuUI/BottomBtns/m_BtnSailors");
            Frames(5);
            Run("click " + AreaTreasures + "m_TreasureContent/m_TreasureItemPrefab(Clone)");
            Assert.True(Shown("UIManager/m_GoodsInfoUI"));
            Assert.Equal("Golden Astrolabe", TextOf("UIManager/m_GoodsInfoUI/m_TextName"));
            Assert.Equal("Navigation instrument", TextOf("UIManager/m_GoodsInfoUI/m_TextType"));
            Assert.Equal("Iberian Coast", TextOf("UIManager/m_GoodsInfoUI/m_TextArea"));
            // While the treasure is unfound, the window hides its port line.
            Assert.False(Shown("UIManager/m_GoodsInfoUI/m_TextPort"));

            Run("click UIManager/m_GoodsInfoUI/m_BtnClose");
            PortModel.Instance.SetHasGotTreasure(1);
            Run("click " + AreaTreasures + "m_TreasureContent/m_TreasureItemPrefab(Clone)");
            // Once the treasure is found, the port line shows its port.
            Assert.Equal("Lisbon", TextOf("UIManager/m_GoodsInfoUI/m_TextPort"));
            Assert.True(Shown("UIManager/m_GoodsInfoUI/m_TextPort"));
        }

        [Fact]
        public void OtherPlayersShipsLieAtThePortAndTalkWhenTapped()
        {
            // A new start of the app forgets the profiles that an earlier game of this process cached.
            typeof(FriendShips).GetField("m_profilesCached", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            typeof(FriendShips).GetField("m_ProfilesByProtDic", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Seville, where two players of the server's starting state lie.
            Docked(2);
            Frames(40);
            string ships = "UIManager/m_MainUI/m_Idle/m_FriendShips/";
            // Two ships lie here: lists 0 and 1 show, and list 2 stays hidden.
            Assert.True(Shown(ships + "m_ShipList0"));
            Assert.True(Shown(ships + "m_ShipList1/m_HeadContainer"));
            Assert.False(Shown(ships + "m_ShipList2"));
            Run("click " + ships + "m_ShipList1");
            string bubble = Run("show " + ships + "m_ShipList1/m_Bubble");
            // The bubble shows a text that starts with a capital letter, not the text
            // friend_ship_bubble.
            Assert.Matches("m_Bubble \"[A-Z]", bubble);
            Assert.DoesNotContain("friend_ship_bubble", bubble);
            Frames(80);
            // After 80 frames the bubble hides again.
            Assert.False(Shown(ships + "m_ShipList1/m_Bubble"));
        }
    }
}
