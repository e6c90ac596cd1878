/*
 * Tests UserInfoModel's purse, levels and double income, and LogModel's entries across a restart.
 * Subtracting more than the balance is refused and leaves the balance unchanged. Adding cash
 * raises the level, and the ship's level and id follow it. Double income is bought through the
 * hover bar and ends once its deadline passes.
 */
using System.Collections;
using Xunit;

namespace Program.Tests
{
    /// <summary>The player's purse, level and double income (UserInfoModel), and the captain's log (LogModel).</summary>
    public class UserModelTests : GameTest
    {
        [Fact]
        public void CashAndDiamondsAreRefusedWhenShort()
        {
            Frames(30);
            // A fresh player has 0 cash and 50 diamonds, so taking 1 cash or 51 diamonds fails and
            // changes nothing, while taking exactly 50 succeeds and the label then shows 0.
            Assert.False(UserInfoModel.Instance.SubtractCash(1));
            Assert.Equal(0, User.Cash);
            Assert.False(UserInfoModel.Instance.SubtractDiamonds(51, DCUseDiamondFrom.SailSpeedUp));
            Assert.Equal(50, User.Diamonds);

            Assert.True(UserInfoModel.Instance.SubtractDiamonds(50, DCUseDiamondFrom.SailSpeedUp));
            Assert.Equal("0", TextOf("UIManager/m_MenuUI/m_TextDiamonds"));
        }

        [Fact]
        public void TheLevelRisesAtEachExpThresholdUpToTheLast()
        {
            SkipTutorial();
            UserInfoModel.Instance.AddCash(299);
            Assert.Equal(1, User.Level);
            // 299 cash leaves level 1 one exp short of the 300 threshold; the next 1 reaches it,
            // and level 2 then lacks 500 more.
            Assert.Equal(1, UserInfoModel.Instance.Upgrade2NextLevelLackExp());

            UserInfoModel.Instance.AddCash(1);
            Assert.Equal(2, User.Level);
            Assert.Equal(2, MainShipModel.Instance.MainShipInfo.Level);
            Assert.Equal(500, UserInfoModel.Instance.Upgrade2NextLevelLackExp());
            CloseLevelUp();

            // A large sum climbs to level 10, the last, where the ship id is 20002 and no exp is
            // lacking.
            UserInfoModel.Instance.AddCash(100000);
            CloseLevelUp();
            Assert.Equal(10, User.Level);
            Assert.Equal(20002, MainShipModel.Instance.MainShipInfo.ShipId);
            Assert.Equal(0, UserInfoModel.Instance.Upgrade2NextLevelLackExp());
        }

        [Fact]
        public void PrayingForDoubleIncomeDoublesItUntilItsDeadline()
        {
            DockInLisbon();
            UserInfoModel.Instance.AddCash(16000);
            CloseLevelUp();
            var route = new RouteInfo(20002, EShipType.MAIN_SHIP, 1, 2, ERouteType.NORMAL);
            // The profit for a normal route from port 1 to port 2 is taken before praying, as the
            // baseline.
            long profit = MainShipModel.Instance.MainShipInfo.CalculateSailProfit(route);
            Frames(1);

            Run("click UIManager/m_HoverUI/m_DoubleIncome/m_BtnVideo");
            Run("click UIManager/m_HoverUI/m_DoubleIncome/m_PrayConfirmWindow/m_BtnVideo");
            Frames(2);
            Assert.True(Shown("UIManager/m_HoverUI/m_DoubleIncome/m_PrayConfirmWindow/m_TextEmploySuccess"));
            // The deadline lies four hours (4 * 3600000 ms) ahead, with 5 s allowed for time
            // already passed, and the profit is doubled until then.
            Assert.InRange(User.DoubleIncomeDeadline - HEUtils.GetTimeStamp(), 4 * 3600000 - 5000, 4 * 3600000);
            Assert.Equal(2 * profit, MainShipModel.Instance.MainShipInfo.CalculateSailProfit(route));
            Assert.True(Shown("UIManager/m_HoverUI/m_DoubleIncome/m_TextTimer"));

            // A deadline just in the past is cleared to 0 within the next frames, and the profit
            // falls back to the baseline.
            User.DoubleIncomeDeadline = HEUtils.GetTimeStamp() - 1;
            Frames(2);
            Assert.Equal(0, User.DoubleIncomeDeadline);
            Assert.Equal(profit, MainShipModel.Instance.MainShipInfo.CalculateSailProfit(route));
        }

        [Fact]
        public void TheLogKeepsItsEntriesNewestFirstAcrossARestart()
        {
            Frames(30);
            LogModel.Instance.AddLog(ELogType.MERMAID_BLESS, ELogCategory.ON_LINE);
            LogModel.Instance.AddLog(ELogType.COMPLETE_TASK, ELogCategory.ON_LINE, new Hashtable { { "npcName", 2 }, { "prestige", 15 } });
            Restart();
            Frames(30);
            // After the restart the entries come back with the later COMPLETE_TASK first, and its
            // description turns the npcName value into the character's name.
            Assert.Equal(new[] { ELogType.COMPLETE_TASK, ELogType.MERMAID_BLESS }, LogModel.Instance.GetLogList().ConvertAll(l => l.logType));
            Assert.Contains("Old Tomas", LogModel.Instance.GetLogList()[0].GenerateLogDesc());
        }
    }
}
