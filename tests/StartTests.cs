using Xunit;

namespace Program.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void FirstStartOpensTheMainScreenWithTheFirstVoyage()
        {
            Frames(30);
            string shown = Run("show");
            Assert.Contains("NormalSailing", shown);
            Assert.Equal("Lv.1", TextOf("UIManager/m_MenuUI/m_TextLevel"));
            Assert.Equal(EShipStatus.SAILING, MainShipModel.Instance.MainShipInfo.Status);
            Assert.True(GameManager.Instance.GameStarted);
        }

        [Fact]
        public void SkippingTheTutorialUnlocksTheMenus()
        {
            SkipTutorial();
            Assert.True(UserInfoModel.Instance.IsFunctionAvailable(EFunction.BottomBanner));
        }
    }
}
