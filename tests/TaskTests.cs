/*
 * Tests the day's delivery tasks through TaskModel and the task window opened from the hover bar.
 * Most tests dock the ship in Lisbon with the GameTest helpers. The Task property asks the model
 * on every read, so values needed after an action are copied into locals first. The tests cover
 * when a task is offered, how the day's count and a new day reset it, where the day boundary lies,
 * paying for a refresh, sailing a task route and being refused.
 */
using System;
using Xunit;

namespace Program.Tests
{
    /// <summary>The day's delivery tasks: the model's rules and the job from the hover bar's entrance.</summary>
    public class TaskTests : GameTest
    {
        private const string Entrance = "UIManager/m_HoverUI/m_TaskEntrance/m_BtnTask";
        private const string Window = "UIManager/m_TaskPopWindow/";

        /// <summary>
        /// Not cached, so each assertion sees whatever task is current at that moment.
        /// </summary>
        private static TaskInfo Task
        {
            get { return TaskModel.Instance.GetCurrentTaskInfo(); }
        }

        /// <summary>Idle in Lisbon at level 7 (tasks unlocked) with Seville reached: a task from Lisbon to Seville is on offer.</summary>
        private void DockWithATask()
        {
            DockInLisbon();
            PortModel.Instance.ReachedPort(2);
            UserInfoModel.Instance.AddCash(6000);
            CloseLevelUp();
        }

        [Fact]
        public void TasksComeFromTheShipsPortUpToTheDaysCountAndANewDayStartsAgain()
        {
            DockInLisbon();
            UserInfoModel.Instance.AddCash(6000);
            CloseLevelUp();
            // Before a second port is reached no task is offered, which shows as an id of zero.
            Assert.Equal(0, Task.taskId);

            PortModel.Instance.ReachedPort(2);
            Frames(1);
            Assert.True(Task.taskId > 0);
            Assert.Equal(1, Task.sourcePort);
            Assert.Equal(2, Task.targetPort);

            // Accepting and completing TASK_NUM_EVERY_DAY tasks uses up the day's count, after
            // which the task id is zero again.
            for (int i = 0; i < TaskModel.TASK_NUM_EVERY_DAY; i++)
            {
                TaskModel.Instance.AcceptTask();
                TaskModel.Instance.TaskComplete();
            }
            Frames(1);
            Assert.Equal(0, Task.taskId);

            // Moving the refresh time back by 86400000 ms, one day, lets the next frame start a
            // new day: the index returns to 1 and a task is offered again.
            Task.refreshTime -= 86400000;
            Frames(1);
            Assert.Equal(1, Task.taskIndex);
            Assert.True(Task.taskId > 0);
        }

        [Fact]
        public void ADayEndsAtLocalMidnightAlsoInSummerTime()
        {
            // The zone comes from TZ and the cached zone data is cleared so local time is worked
            // out for Berlin; the finally block restores both so other tests keep their zone.
            string zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Europe/Berlin");
            TimeZoneInfo.ClearCachedData();
            try
            {
                // 23:30 and 00:30 on the night from 1 to 2 July, Berlin summer time (UTC+2).
                long evening = new DateTimeOffset(2026, 7, 1, 23, 30, 0, TimeSpan.FromHours(2)).ToUnixTimeMilliseconds();
                // From 23:30, one hour (3600000 ms) later is 00:30 on the next local day, while 23
                // hours (82800000 ms) earlier is 00:30 on the same day, so only the second pair
                // shares a day.
                Assert.False(CommonFunc.InSameNaturalDay(evening, evening + 3600000));
                Assert.True(CommonFunc.InSameNaturalDay(evening, evening - 82800000));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void ATaskIsSailedAndPaysItsPrestige()
        {
            DockWithATask();
            Run("click " + Entrance);
            Assert.True(Shown(Window));
            int taskId = Task.taskId;

            Run("click " + Window + "m_BtnRefresh");
            // The refresh costs 5 of the starting 50 diamonds and puts a different task in place.
            Assert.Equal(45, User.Diamonds);
            Assert.NotEqual(taskId, Task.taskId);

            long cash = User.Cash;
            // The prestige is read before sailing because Task moves on to the next task once this
            // one is collected.
            int prestige = ConfigLoader.Instance.TaskConfig.GetTaskConfig(Task.taskId).prestige;
            Run("click " + Window + "m_BtnSail");
            Assert.True(MainShipModel.Instance.MainShipInfo.CurrentRoute.TaskRoute);
            Assert.Equal(EShipStatus.SAILING, MainShipModel.Instance.MainShipInfo.Status);

            PassVoyage();
            Assert.True(Shown("UIManager/m_TaskRouteCompleteWindow"));
            Run("click UIManager/m_TaskRouteCompleteWindow/m_BtnCollect");
            Assert.Equal(prestige, User.Reputation);
            Assert.True(User.Cash > cash);
            // Collecting advances taskIndex to 2, makes the completion the newest log entry, and
            // leaves the ship idle in target port 2.
            Assert.Equal(2, Task.taskIndex);
            Assert.Equal(ELogType.COMPLETE_TASK, LogModel.Instance.GetLogList()[0].logType);
            Assert.Equal(EShipStatus.IDLE, MainShipModel.Instance.MainShipInfo.Status);
            Assert.Equal(2, MainShipModel.Instance.MainShipInfo.CurrentPort);
        }

        [Fact]
        public void ATaskIsRefusedWhenTheDaysCountIsUsedUpOrTheRefreshCannotBePaid()
        {
            DockWithATask();
            // With all 50 diamonds spent the refresh cannot be paid, so the click opens the shop
            // instead and the task stays the same.
            UserInfoModel.Instance.SubtractDiamonds(50, DCUseDiamondFrom.RefreshTask);
            Run("click " + Entrance);
            int taskId = Task.taskId;
            Run("click " + Window + "m_BtnRefresh");
            Assert.True(Shown("UIManager/m_ShopUI"));
            Assert.Equal(taskId, Task.taskId);

            Run("click " + Window + "m_BtnClose");
            Frames(30);
            // With taskIndex past the day's count, the entrance no longer opens the window.
            Task.taskIndex = TaskModel.TASK_NUM_EVERY_DAY + 1;
            Run("click " + Entrance);
            Assert.False(Shown(Window));
        }
    }
}
