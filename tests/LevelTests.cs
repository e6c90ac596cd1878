/*
 * Checks what levels and titles unlock: the level-up from the first voyage and its share reward,
 * the title tab that needs level 4 before a reached title pays its skill, and a title skill that
 * pays diamonds once a day at start. Cash added to the user counts toward the level here, so a
 * level's exp added as cash moves the user up.
 */
using Xunit;

namespace Program.Tests
{
    public class LevelTests : GameTest
    {
        private const string Menu = "UIManager/m_MenuUI/";
        private const string Titles = "UIManager/m_MainSailorUI/m_ContentFrame/TitleList/m_Content/m_ItemPrefab(Clone)/";

        [Fact]
        public void TheFirstVoyagesIncomeLevelsUpAndSharingItPaysDiamonds()
        {
            SkipTutorial();
            PassVoyage();
            Run("click UIManager/m_MainUI/m_Sail/m_NormalSailing/m_BtnCollect", "wait 0.5");
            Assert.Equal("Level 2", TextOf("UIManager/m_LevelupUI/m_TextAfterLevel"));
            Assert.Equal("Lv.2", TextOf(Menu + "m_TextLevel"));
            Run("click UIManager/m_LevelupUI/m_BtnShare", "wait 1");
            // Sharing pays level 1's shareReward on top of the 50 starting diamonds and closes the
            // window.
            Assert.Equal(50 + ConfigLoader.Instance.UserLevelConfig.GetLevelConfig(1).shareReward, User.Diamonds);
            Assert.False(Shown("UIManager/m_LevelupUI"));
        }

        [Fact]
        public void AReachedTitleGivesItsSkillOnceTheTitleTabIsOpen()
        {
            SkipTutorial();
            UserInfoModel.Instance.AddReputation(10);
            Run("click " + Menu + "BottomBtns/m_BtnSailors", "wait 0.5", "click UIManager/m_MainSailorUI/m_TabPrestige", "wait 0.5");
            // Reputation 10 reaches a title, but below level 4 the title list stays hidden.
            Assert.False(Shown("UIManager/m_MainSailorUI/m_ContentFrame/TitleList"));
            // Level 4 opens the title tab.
            UserInfoModel.Instance.AddCash(ConfigLoader.Instance.UserLevelConfig.GetLevelConfig(3).exp);
            Run("click UIManager/m_LevelupUI/m_BtnOK", "wait 0.5");
            Run("click " + Menu + "BottomBtns/m_BtnMain", "wait 0.5", "click " + Menu + "BottomBtns/m_BtnSailors", "wait 0.5");
            Run("click UIManager/m_MainSailorUI/m_TabPrestige", "wait 0.5", "click " + Titles + "m_BtnAward", "wait 0.5");
            // Before the award is accepted the tap progress is still 1; accepting raises it to
            // 1.5.
            Assert.Equal(1f, SkillManager.Instance.GetExploreTapProgress());
            Run("click UIManager/m_TitleAwardPopWindow/m_BtnAccept", "wait 0.5");
            Assert.Equal(1.5f, SkillManager.Instance.GetExploreTapProgress());
            Assert.True(Shown(Titles + "m_ObjAwardReceived"));
            Assert.False(Shown(Titles + "m_BtnAward"));
        }

        [Fact]
        public void TheDailyDiamondSkillPaysOnceADayAsTheGameStarts()
        {
            SkipTutorial();
            UserInfoModel.Instance.AddReputation(100);
            UserInfoModel.Instance.GainTitleAward(90006);
            Restart();
            Frames(30);
            // The first start after gaining the award shows the diamond window, and accepting
            // takes the diamonds from 50 to 55.
            Run("click UIManager/m_CoinOrDiamondAwardPopWindow/m_BtnAccept", "wait 0.5");
            Assert.Equal(55, User.Diamonds);
            Restart();
            Frames(30);
            // A second start on the same day shows no window and pays nothing.
            Assert.False(Shown("UIManager/m_CoinOrDiamondAwardPopWindow"));
            Assert.Equal(55, User.Diamonds);
        }
    }
}
