/*
 * Drives the exploration screen with clicks and waits, then checks the ship, port and player state
 * it leaves behind. Each test docks at port 1, starts exploring from the idle screen's explore
 * button, plays the transition and then taps. Each counted tap moves the bar by 20%, so five taps
 * fill it. Leaving, by the confirm dialog or the return button, plays the transition again and
 * returns to the idle screen.
 */
using Xunit;

namespace Program.Tests
{
    public class ExploreTests : GameTest
    {
        private const string Panel = "UIManager/m_MainUI/m_Explore/";

        /// <summary>The animation events of the ExploreUI transition, which the screens show to enter or leave exploring.</summary>
        private void Transition()
        {
            // Both messages go in one Run, ChangeUI first, and ten frames run afterwards.
            Run("send UIManager/m_ExploreUI ChangeUI", "send UIManager/m_ExploreUI HideSelf");
            Frames(10);
        }

        private void StartExploring()
        {
            Run("click " + PathOf(UIManager.Instance.MainUI.Idle.GetExploreBtnRectTransform()));
            Transition();
        }

        /// <summary>Taps the sea; taps closer than 100 ms of the clock count once, so each waits a little.</summary>
        private void Taps(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // A wait of 0.12 s is over the 100 ms limit, so every tap in this loop counts.
                Run("wait 0.12", "click " + Panel + "m_BtnTap");
            }
        }

        /// <summary>Explores Lisbon to a full bar with the treasure found: past times3 the treasure is certain.</summary>
        private void FindTreasure()
        {
            Docked(1);
            PortModel.Instance.GetPortInfo(1).ExploreTimes = 15;
            StartExploring();
            Taps(5);
        }

        [Fact]
        public void TapsFillTheBarUntilTheTreasureIsFoundAndTapsTooSoonOrWhileItWaitsCountNot()
        {
            Docked(1);
            PortModel.Instance.GetPortInfo(1).ExploreTimes = 15;
            StartExploring();
            Assert.Equal(EShipStatus.EXPLORING, MainShipModel.Instance.MainShipInfo.Status);
            Assert.True(Shown(Panel + "m_BtnTap"));
            Assert.Equal("Exploring... 0%", TextOf(Panel + "m_TextTitle"));

            Taps(1);
            // This click is sent right after the last tap with no wait, so it is not counted: the
            // bar stays at 20% and ExploreTimes goes only from 15 to 16.
            Run("click " + Panel + "m_BtnTap");
            Assert.Equal("Exploring... 20%", TextOf(Panel + "m_TextTitle"));
            Assert.Equal(16, PortModel.Instance.GetPortInfo(1).ExploreTimes);

            // Four more counted taps make five, a full bar: 15 + 1 + 4 brings ExploreTimes to 20,
            // and the bubble now waits.
            Taps(4);
            Assert.True(UIManager.Instance.MainUI.Explore.HasTreatureNotGot());
            Assert.Equal("Something glitters! Tap the bubble.", TextOf(Panel + "m_TextTap"));
            Assert.False(PortModel.Instance.HasGotTreasure(1));
            // A tap while the bubble waits counts in neither ExploreTimes nor TotalTapTimes, which
            // stay at 20 and 5.
            Taps(1);
            Assert.Equal(20, PortModel.Instance.GetPortInfo(1).ExploreTimes);
            Assert.Equal(5, User.TotalTapTimes);
        }

        [Fact]
        public void AFullBarAtAPortWhoseTreasureIsFoundPaysCoinsOrADiamond()
        {
            Docked(1);
            // The treasure is already owned, so the full bar below pays a reward instead of
            // showing a bubble.
            PortModel.Instance.SetHasGotTreasure(1);
            StartExploring();
            Taps(5);
            Assert.False(UIManager.Instance.MainUI.Explore.HasTreatureNotGot());
            Assert.Equal("You found the Golden Astrolabe!", TextOf(Panel + "m_TextStatus"));
            UserInfo user = UserInfoModel.Instance.UserInfo;
            // The player starts with 50 diamonds here. A diamond reward makes 51, and the port's
            // TotalDiamonds equals whatever is above 50, which is 0 after a coin reward.
            Assert.True(user.Cash >= 25 || user.Diamonds == 51);
            Assert.Equal(user.Diamonds - 50, PortModel.Instance.GetPortInfo(1).TotalDiamonds);
            ELogType logged = LogModel.Instance.GetLogList().FindLast(log => true).logType;
            // The newest log entry must match the reward: coins if any cash was paid, otherwise
            // the diamond.
            Assert.Equal(user.Cash > 0 ? ELogType.EXPLORE_GET_COIN : ELogType.EXPLORE_GET_DIAMOND, logged);
        }

        [Fact]
        public void CollectingTheTreasureOwnsItUnlocksItsSailorAndLeavesTheExploration()
        {
            FindTreasure();
            Run("click " + Panel + "m_BtnBubble");
            Assert.True(Shown("UIManager/m_ExploreConfirmUI"));
            Assert.True(PortModel.Instance.HasGotTreasure(1));
            // Port 1's treasure meets the unlock condition of sailor 401, who is the caravel's
            // captain in the fleet tests.
            Assert.True(SailorModel.SailorUnlockConditionReached(401));
            Assert.Equal(ELogType.EXPLORE_FOUND_TREASURE, LogModel.Instance.GetLogList().FindLast(log => true).logType);

            Run("click UIManager/m_ExploreConfirmUI/m_ButtonOk");
            Transition();
            Assert.False(Shown("UIManager/m_ExploreConfirmUI"));
            Assert.True(Shown("UIManager/m_MainUI/m_Idle"));
            Assert.False(Shown(Panel));
            Assert.Equal(EShipStatus.IDLE, MainShipModel.Instance.MainShipInfo.Status);
        }

        [Fact]
        public void SharingTheTreasurePaysTheRumoursDiamonds()
        {
            FindTreasure();
            Run("click " + Panel + "m_BtnBubble", "click UIManager/m_ExploreConfirmUI/m_ButtonShare");
            Frames(10);
            // 55 is the total after finding and sharing, counted from the 50 diamonds the player
            // starts with.
            Assert.Equal(55, User.Diamonds);
            Assert.False(Shown("UIManager/m_ExploreConfirmUI"));
        }

        [Fact]
        public void TheReturnButtonLeavesTheExplorationEarly()
        {
            Docked(1);
            StartExploring();
            Taps(1);
            Run("click " + Panel + "m_BtnReturn");
            Transition();
            Assert.Equal(EShipStatus.IDLE, MainShipModel.Instance.MainShipInfo.Status);
            Assert.Equal(0, MainShipModel.Instance.MainShipInfo.CurrentExploreProgress);
            Assert.True(Shown("UIManager/m_MainUI/m_Idle"));
            Assert.False(Shown(Panel));
        }
    }
}
