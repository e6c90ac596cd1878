/*
 * Checks the shared game plumbing, with a fresh game for each test: a model saved on pause and
 * read back after a restart, the short cash format, the MD5 hex string, and model events that
 * reach both listeners and the menu texts. m_DiamondEvents counts the calls of OnDiamondsChanged,
 * the listener that the event test registers.
 */
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class FrameworkTests : GameTest
    {
        private int m_DiamondEvents;

        private void OnDiamondsChanged()
        {
            m_DiamondEvents++;
        }

        [Fact]
        public void AModelSavedOnPauseIsReadBackAfterARestart()
        {
            Frames(5);
            UserInfoModel before = UserInfoModel.Instance;
            before.AddCash(1234);
            // Pausing has already put the added cash into the saved text of UserInfoModel, before
            // any restart.
            EngineLoop.Pause(true);
            Assert.Contains("1234", GameDataManager.Instance.GetModelData("UserInfoModel"));

            Restart();
            // The restart builds a new model instance, so the cash can only come from the save.
            Assert.NotSame(before, UserInfoModel.Instance);
            Assert.Equal(1234, User.Cash);
            Assert.Equal(1, MainShipModel.Instance.MainShipInfo.CurrentRoute.EndPort);
        }

        [Fact]
        public void CashFromAThousandOnIsShortenedToTheHundredthBelow()
        {
            Frames(5);
            UserInfoModel.Instance.AddCash(4850);
            // 4850 is 4.85 thousand, shown with two decimals and a K.
            Assert.Equal("4.85K", TextOf("UIManager/m_MenuUI/m_TextCash"));
        }

        [Fact]
        public void AnMd5DigestKeepsTheLeadingZeroOfEachByte()
        {
            // The expected digest holds bytes such as 0b and 04, which lose a digit unless each
            // byte is written as two hex digits.
            Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", "".ToMD5String());
        }

        [Fact]
        public void ModelEventsReachTheirListenersUntilUnregistered()
        {
            Frames(5);
            AbstractModel.RegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_DIAMOND_CHANGED, OnDiamondsChanged);
            UserInfoModel.Instance.AddDiamonds(7);
            UserInfoModel.Instance.AddCash(10);
            // Only the diamond change fires the registered event, so the cash change leaves the
            // count at 1. The 50 starting diamonds plus 7 show as 57.
            Assert.Equal(1, m_DiamondEvents);
            Assert.Equal("57", TextOf("UIManager/m_MenuUI/m_TextDiamonds"));

            // Removed as NormalSailing removes its listeners: through a new delegate of the same method.
            AbstractModel.UnRegisterEventListener<UserInfoModel, EUserInfoModelEvent>(EUserInfoModelEvent.USER_DIAMOND_CHANGED, new PixelVoyageModelEventHandle(OnDiamondsChanged));
            UserInfoModel.Instance.SubtractDiamonds(7, DCUseDiamondFrom.Invest);
            // The count stays at 1 because delegate removal matches by target and method, not by
            // delegate instance.
            Assert.Equal(1, m_DiamondEvents);
            Assert.Equal("50", TextOf("UIManager/m_MenuUI/m_TextDiamonds"));
        }
    }
}
