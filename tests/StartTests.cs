/*
 * Checks the game from a fresh start: after the opening frames the main menu is up on the first
 * voyage, and the back key asks before ending the scene while saved cash and unlocked menus come
 * back after a restart. Both tests drive the game through the shared GameTest helpers, giving
 * commands with Run and reading the scene through Shown and TextOf.
 */
using UnityEngine;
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
            Assert.True(Shown("UIManager/m_MenuUI"));
            Assert.False(Shown("UIManager/m_StartLoadingUI"));
            Assert.Equal("Lv.1", TextOf("UIManager/m_MenuUI/m_TextLevel"));
            Assert.Equal("50", TextOf("UIManager/m_MenuUI/m_TextDiamonds"));
            Assert.Equal(EShipStatus.SAILING, MainShipModel.Instance.MainShipInfo.Status);
            Assert.True(GameManager.Instance.GameStarted);
        }

        [Fact]
        public void TheBackKeyAsksBeforeQuittingAndTheGameIsFoundAgain()
        {
            SkipTutorial();
            UserInfoModel.Instance.AddCash(150);
            Run("click UIManager/m_MenuUI/m_BtnShop");
            AudioSource sounds = Get<AudioSource>("AudioManager/m_SoundSource");
            System.Predicate<AudioClip> click = clip => clip.name == "Audio/Sound/ButtonClick";
            Assert.Contains(sounds.OneShots, click);
            // The click count is taken after the shop button, so the tap that follows can be shown
            // to add no further click sound.
            int clicks = sounds.OneShots.FindAll(click).Count;
            Run("tap 540 1500");
            Assert.Equal(clicks, sounds.OneShots.FindAll(click).Count);

            Assert.Contains("leave the game", Run("key Escape"));
            Run("answer 1");
            Assert.False(Host.Scene.Ended);
            // Run takes several commands in one call; the first answer left the scene running,
            // while the second one ends it.
            Run("key Escape", "answer 2");
            Assert.True(Host.Scene.Ended);

            Restart();
            Frames(400);
            Assert.Equal(150, User.Cash);
            Assert.Equal("150", TextOf("UIManager/m_MenuUI/m_TextCash"));
            Assert.True(Shown("UIManager/m_MenuUI/BottomBtns"));
            Assert.False(Shown("CanvasManager/m_PopUICanvas/TutorialWindow(Clone)"));
        }
    }
}
