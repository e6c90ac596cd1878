/*
 * Tests the tutorial steps shown in the TutorialWindow view: how taps on its mask move through
 * dialog pages and end steps, how a step can wait on the level-up window, what skipping the
 * tutorial unlocks, and how the guide bar pays for a finished guide. The tests drive the view with
 * Run clicks and with animator events sent through the send command, and read the results from
 * UserInfoModel and the user's finished tutorials.
 */
using Voyage.Tutorial;
using Xunit;

namespace Program.Tests
{
    public class TutorialTests : GameTest
    {
        private const string View = "CanvasManager/m_PopUICanvas/TutorialWindow(Clone)";
        private const string GuideBar = "UIManager/m_HoverUI/m_GuideBar/";

        [Fact]
        public void TheFirstStepTakesItsTapsAndTheNextWaitsForTheLevelUpWindow()
        {
            Frames(25);
            Run("click " + View + "/m_Mask");
            Assert.Equal("Tap the sea to speed up the ship! Lisbon is waiting for us.", TextOf(View + "/m_DialogText"));
            Run("click " + View + "/m_Mask", "click " + View + "/m_Mask");
            Assert.True(Shown(View));

            // The third tap ends the step; the next (ToLisboa) waits until the level-up window closes.
            UserInfoModel.Instance.AddCash(300);
            // With 300 cash given just before, the level-up window is open, so TapLottery stays
            // locked until that window's OK button is pressed.
            Run("click " + View + "/m_Mask");
            Assert.False(Shown(View));
            Assert.Contains(TutorialKey.TapScreen, User.FinishedTutorials);
            Assert.False(UserInfoModel.Instance.IsFunctionAvailable(EFunction.TapLottery));
            Run("click UIManager/m_LevelupUI/m_BtnOK");
            Assert.True(UserInfoModel.Instance.IsFunctionAvailable(EFunction.TapLottery));
        }

        [Fact]
        public void ABubbleWithNoPlaceSetTypesAtOnceAndAnEmptyPageEndsAtOnce()
        {
            SkipTutorial();
            TutorialInfo step = ConfigLoader.Instance.TutorialConfig.GetConfigByKey(TutorialKey.DoExplore);
            step.dialogLocation = TutorialInfo.Location.None;
            // EnterStage gets two pages, the first one blank; a single tap moves past it to the
            // second page, and a tap on that last page closes the view.
            Get<TutorialView>(View).EnterStage(step, new[] { "", "Land ho!" }, null, 0);
            Frames(2);
            Run("click " + View + "/m_Mask");
            Frames(30);
            Assert.Equal("Land ho!", TextOf(View + "/m_DialogText"));
            Run("click " + View + "/m_Mask");
            Assert.False(Shown(View));
        }

        [Fact]
        public void SkippingUnlocksTheMenusButNotWhatLevelsUnlock()
        {
            SkipTutorial();
            Assert.False(Shown(View));
            Assert.True(User.SkipTutorial);
            Assert.True(UserInfoModel.Instance.IsFunctionAvailable(EFunction.BottomBanner));
            Assert.True(UserInfoModel.Instance.IsFunctionAvailable(EFunction.Mermaid));
            // Skipping unlocks menu functions such as BottomBanner and Mermaid, but TitleTab,
            // which comes with a level, stays locked, and skipped steps such as FacebookAward
            // count as finished.
            Assert.False(UserInfoModel.Instance.IsFunctionAvailable(EFunction.TitleTab));
            Assert.Contains(TutorialKey.FacebookAward, User.FinishedTutorials);
        }

        [Fact]
        public void AGuideDoneIsPaidWhenItsBarPlaysTheCompletion()
        {
            SkipTutorial();
            // ShowComplete brings up the first guide, Sail to Lisbon; passing the voyage and
            // collecting at the sail button completes it.
            Run("send " + GuideBar + "m_GuideAnimator Dispatch ShowComplete");
            Assert.Equal("Sail to Lisbon", TextOf(GuideBar + "m_DescText"));
            PassVoyage();
            Run("click UIManager/m_MainUI/m_Sail/m_NormalSailing/m_BtnCollect");
            Frames(31);

            long cash = User.Cash;
            long diamonds = User.Diamonds;
            Run("send " + GuideBar + "m_GuideAnimator Dispatch GuideComplete");
            Run("send " + GuideBar + "m_GuideAnimator Dispatch HideComplete");
            // The reward of 100 cash and no diamonds is checked only after GuideComplete and
            // HideComplete have both played, and the next guide's text appears after further
            // frames.
            Assert.Equal(cash + 100, User.Cash);
            Assert.Equal(diamonds, User.Diamonds);
            Frames(31);
            Assert.Equal("Win a race", TextOf(GuideBar + "m_DescText"));
        }
    }
}
