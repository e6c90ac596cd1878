/*
 * Checks the bottom tab bar: it appears only after the tutorial, and each tab shows its own screen
 * and hides the one before. Its badges mark a ship that can be paid for and a finished voyage, and
 * the tabs do nothing while pirates attack.
 */
using Xunit;

namespace Program.Tests
{
    public class MenuTests : GameTest
    {
        private const string Menu = "UIManager/m_MenuUI/";

        [Fact]
        public void TheBottomTabsSwitchTheScreensAndTheBadgesShowWhatWaits()
        {
            Frames(30);
            Assert.False(Shown(Menu + "BottomBtns"));
            SkipTutorial();
            Assert.True(Shown(Menu + "BottomBtns"));

            Run("click " + Menu + "BottomBtns/m_BtnShipGroup");
            Assert.True(Shown("UIManager/m_ShipListUI"));
            Assert.False(Shown("UIManager/m_MainUI"));
            // The ship list hides the hover layer, and the port list shows it again.
            Assert.False(Shown("UIManager/m_HoverUI"));
            Run("click " + Menu + "BottomBtns/m_BtnPortList");
            Assert.True(Shown("UIManager/m_MainPortUI"));
            Assert.True(Shown("UIManager/m_HoverUI"));
            Run("click " + Menu + "BottomBtns/m_BtnSailors");
            Assert.True(Shown("UIManager/m_MainSailorUI"));
            Assert.False(Shown("UIManager/m_MainPortUI"));
            Run("click " + Menu + "BottomBtns/m_BtnMain");
            Assert.True(Shown("UIManager/m_MainUI"));
            Assert.False(Shown("UIManager/m_MainSailorUI"));

            // The fleet badge once the first ship can be paid; the home badge once the voyage is over.
            Assert.False(Shown(Menu + "BottomBtns/m_BtnShipGroup/ImageTip"));
            Assert.False(Shown(Menu + "BottomBtns/m_BtnMain/ImageTip"));
            // 200 cash pays for the first ship, which lights the fleet badge; the passed voyage
            // lights the home badge.
            UserInfoModel.Instance.AddCash(200);
            PassVoyage();
            Assert.True(Shown(Menu + "BottomBtns/m_BtnShipGroup/ImageTip"));
            Assert.True(Shown(Menu + "BottomBtns/m_BtnMain/ImageTip"));
        }

        [Fact]
        public void TabsAreIgnoredWhileThePiratesAttack()
        {
            SkipTutorial();
            SailingIncidentManager.Instance.TriggerIncidentEvent(EEvent.PIRATE_ATTACK_EVENT);
            Frames(30);
            Assert.Equal(EShipStatus.SAIL_PIRATE_ATTACK, MainShipModel.Instance.MainShipInfo.Status);
            Run("click " + Menu + "BottomBtns/m_BtnShipGroup", "click " + Menu + "BottomBtns/m_BtnPortList");
            // Neither tab opens during the attack.
            Assert.False(Shown("UIManager/m_ShipListUI"));
            Assert.False(Shown("UIManager/m_MainPortUI"));
            // The bar's local y is -100 while the pirates attack.
            Assert.Equal(-100, Host.Scene.Find(Menu + "BottomBtns").transform.localPosition.y);
        }
    }
}
