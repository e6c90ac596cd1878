/*
 * Tests the friend features against the App42 storage service used with empty keys. They cover
 * unlocking a sailor with diamonds or with a friend's acceptance, and answering friends' requests
 * from the invite list. They also cover a login kept across restarts and the friends' and country
 * leaderboards. FriendSends writes FriendRequest documents as another phone would, and
 * FriendRequestsTo reads them back through an Answer callback, so a test can check what the game
 * sent or removed. The game and these helpers share one FriendRequest collection, and each
 * document's id field names its recipient.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class SocialTests : GameTest
    {
        /// <summary>
        /// This player's id; requests addressed to this player carry it as id.
        /// </summary>
        private const string Player = "20000001";
        private const string Unlock = "UIManager/m_RequestFriendUnlockNPCUI/";
        private const string Invites = "UIManager/m_InviteListUI/";
        private const string Board = "UIManager/m_LeaderboardUI/";
        /// <summary>
        /// The sailor that the frigate captain's invite unlocks.
        /// </summary>
        private const int Sailor = 403;

        /// <summary>
        /// One storage service shared by all tests of this class.
        /// </summary>
        private static readonly StorageService Server = new ServiceAPI("", "").BuildStorageService();

        /// <summary>What App42 answers to a query, as the friends' phones see it.</summary>
        private class Answer : App42CallBack
        {
            public List<FriendRequestInfo> Found = new List<FriendRequestInfo>();

            public void OnSuccess(object response)
            {
                // Each document's JSON becomes a FriendRequestInfo; when an exception is reported
                // instead, Found stays the empty list.
                Found = ((Storage)response).GetJsonDocList().Select(d => JsonUtility.FromJson<FriendRequestInfo>(d.GetJsonDoc())).ToList();
            }

            public void OnException(Exception ex)
            {
            }
        }

        private List<FriendRequestInfo> FriendRequestsTo(string id)
        {
            var answer = new Answer();
            // Queries documents whose id equals the recipient; the two frames let the callback
            // fill Found before it is read.
            Server.FindDocumentsByQuery("voyage", "FriendRequest", QueryBuilder.Build("id", id, Operator.EQUALS), answer);
            Frames(2);
            return answer.Found;
        }

        /// <summary>A friend's phone sends this player a request for help or the answer to one.</summary>
        private void FriendSends(string friendId, string friendName, int npcId, string type)
        {
            // id is the recipient (this player), while fId and fName describe the sender.
            var info = new FriendRequestInfo { id = Player, fId = friendId, fName = friendName, npcId = npcId, type = type, headUrl = "https://graph.facebook.com/" + friendId + "/picture" };
            Server.InsertJSONDocument("voyage", "FriendRequest", JsonUtility.ToJson(info), null);
        }

        /// <summary>The frigate's captain asks for a friend's help: the fleet tab, the frigate's row, and his invite item in its details.</summary>
        private void OpenUnlockWindow()
        {
            SkipTutorial();
            Run("click UIManager/m_MenuUI/BottomBtns/m_BtnShipGroup");
            // The frigate's row is found by config id 10003, then renamed so that PathOf yields a
            // path no other row shares.
            BaseShipItem frigate = Array.Find(UIManager.Instance.ShipListUI.GetComponentsInChildren<BaseShipItem>(), row => row.GetConfig().id == 10003);
            // The caravel's row has the same name.
            frigate.name = "Frigate";
            Run("click " + PathOf(frigate));
            Frames(15);
            // The captain's invite item inside the frigate's details opens the unlock window.
            ShipNpc captain = Array.Find(frigate.GetComponentsInChildren<ShipNpc>(), npc => npc.GetSailorRole() == ESailorRole.CAPTAIN);
            Run("click " + PathOf(captain.GetComponentInChildren<ConditionInviteFriendItem>()) + "/m_BtnInviteFriend");
            Frames(2);
        }

        /// <summary>The hover bar's friend-request button slid in (its animator's Show flag).</summary>
        private static bool RequestBarShown()
        {
            Animator bar = Get<Animator>("UIManager/m_HoverUI/m_FriendRequest/m_BarAnimator");
            // Reads the animator's non-public parameter dictionary; a missing Show flag counts as
            // hidden.
            var flags = (Dictionary<string, object>)typeof(Animator).GetField("m_Parameters", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(bar);
            return flags.TryGetValue("Show", out object show) && (bool)show;
        }

        [Fact]
        public void ASailorIsUnlockedWithDiamondsOrTheShopOpensWithoutThem()
        {
            OpenUnlockWindow();
            // The unlock costs 50. 50 − 10 = 40 cannot pay, so the shop opens and the sailor stays
            // locked.
            Assert.Equal("50", TextOf(Unlock + "m_TextDiamondCost"));
            UserInfoModel.Instance.SubtractDiamonds(10, DCUseDiamondFrom.UnlockCaptain);
            Run("click " + Unlock + "m_BtnCostDiamond");
            Assert.True(Shown("UIManager/m_ShopUI"));
            Assert.Equal(40, User.Diamonds);
            Assert.False(SailorModel.Instance.GetSailorInfo(Sailor).CostDimaondUnlock);

            Run("click UIManager/m_ShopUI/m_BtnClose");
            // Back at 50, the click pays all of it, leaving 0, marks the diamond unlock and closes
            // the window.
            UserInfoModel.Instance.AddDiamonds(10);
            Run("click " + Unlock + "m_BtnCostDiamond");
            Assert.Equal(0, User.Diamonds);
            Assert.True(SailorModel.Instance.GetSailorInfo(Sailor).CostDimaondUnlock);
            Assert.False(Shown(Unlock));
            // His treasure is still to be found.
            Assert.False(SailorModel.SailorUnlockConditionReached(Sailor));
            // Recording the treasure at port 4 completes the unlock condition.
            PortModel.Instance.SetHasGotTreasure(4);
            Assert.True(SailorModel.SailorUnlockConditionReached(Sailor));
        }

        [Fact]
        public void ASailorIsUnlockedByTheFirstFriendWhoAcceptsTheInvite()
        {
            OpenUnlockWindow();
            // Before login only the login button shows; after it, only the invite button.
            Assert.True(Shown(Unlock + "m_BtnLoginFB"));
            Assert.False(Shown(Unlock + "m_BtnInvite"));
            Run("click " + Unlock + "m_BtnLoginFB");
            Frames(10);
            Assert.True(Shown(Unlock + "m_BtnInvite"));
            Assert.False(Shown(Unlock + "m_BtnLoginFB"));

            // Inviting closes the window and stores one request to friend 20000003 carrying this
            // player's id and name and the sailor.
            Run("click " + Unlock + "m_BtnInvite");
            Frames(5);
            Assert.False(Shown(Unlock));
            FriendRequestInfo sent = Assert.Single(FriendRequestsTo("20000003"));
            Assert.Equal(("request", Sailor, Player, "Ada Marlow"), (sent.type, sent.npcId, sent.fId, sent.fName));

            // The server holds Dario's acceptance from its start; Cora's comes later.
            FriendSends("20000003", "Cora Wynn", Sailor, "accept");
            // After 160 frames, the sailor records the friend whose acceptance was already on the
            // server, not the later one, without any diamond unlock. No acceptance addressed to
            // this player remains stored.
            Frames(160);
            SailorInfo sailor = SailorModel.Instance.GetSailorInfo(Sailor);
            Assert.Equal("20000004", sailor.HelpUnlockFriendId);
            Assert.False(sailor.CostDimaondUnlock);
            Assert.DoesNotContain(FriendRequestsTo(Player), r => r.type == "accept");
        }

        [Fact]
        public void AFriendsRequestReachesTheInviteListAndIsAcceptedOrIgnored()
        {
            SkipTutorial();
            // Before login the request bar stays hidden even after 160 frames.
            Frames(160);
            Assert.False(RequestBarShown());

            // After logging in from settings, the requests waiting on the server bring in the bar.
            Run("click UIManager/m_MenuUI/m_BtnSetting", "click UIManager/m_SettingUI/m_BtnLoginFB", "click UIManager/m_SettingUI/m_BtnClose");
            Frames(160);
            Assert.True(RequestBarShown());
            Run("click UIManager/m_HoverUI/m_FriendRequest/m_InviteBtn");
            Frames(5);
            string row = Invites + "m_RequestListContent/m_RequestItemPrefab(Clone)/";
            Assert.Equal("Ben Hollis", TextOf(row + "TextName"));
            // Two pending requests; the first fills the top row.
            Assert.Equal(2, Host.Scene.Find(Invites + "m_RequestListContent").transform.childCount);

            // Agreeing sends an acceptance to the requester, for sailor 403 and from this player,
            // and the next request moves into the row.
            Run("click " + row + "Btns/BtnAgree");
            FriendRequestInfo accepted = Assert.Single(FriendRequestsTo("20000002"));
            Assert.Equal(("accept", 403, Player), (accepted.type, accepted.npcId, accepted.fId));
            Assert.Equal("Cora Wynn", TextOf(row + "TextName"));
            // Ignoring the last one sends nothing to its sender and leaves the empty-list tip. No
            // request to this player remains stored, so the bar hides again.
            Run("click " + row + "Btns/BtnCancel");
            Assert.True(Shown(Invites + "m_NoRequestTip"));
            Assert.Empty(FriendRequestsTo("20000003"));
            Assert.Empty(FriendRequestsTo(Player));
            Frames(160);
            Assert.False(RequestBarShown());
        }

        [Fact]
        public void AKeptLoginIsOnlineAgainAtTheNextStartUntilTheLogout()
        {
            SkipTutorial();
            Run("click UIManager/m_MenuUI/m_BtnSetting", "click UIManager/m_SettingUI/m_BtnLoginFB");
            Frames(10);
            // With the login kept, a restart reaches SCOREID_CHECKED and brings back the bar
            // without any click.
            Restart();
            Frames(160);
            Assert.Equal(ENetStatus.SCOREID_CHECKED, NetStatusManager.Instance.NetStatus);
            Assert.True(RequestBarShown());

            // Logging out before the restart leaves LOGIN_FB_FAILED and no bar.
            Run("click UIManager/m_MenuUI/m_BtnSetting", "click UIManager/m_SettingUI/m_BtnLoginFB");
            Restart();
            Frames(160);
            Assert.Equal(ENetStatus.LOGIN_FB_FAILED, NetStatusManager.Instance.NetStatus);
            Assert.False(RequestBarShown());
        }

        [Fact]
        public void TheLeaderboardWaitsForTheLoginAndRanksThePlayerAmongFriends()
        {
            SkipTutorial();
            // The 150 cash is the score shown for this player.
            UserInfoModel.Instance.AddCash(150);
            Run("click UIManager/m_MenuUI/m_BtnLeaderboard");
            Frames(2);
            // Before login only the login frame shows, not the rank list.
            Assert.True(Shown(Board + "m_LoginFrame"));
            Assert.False(Shown(Board + "m_RankListFrame"));

            Run("click " + Board + "m_BtnConnectFB");
            Frames(40);
            // After connecting, rank rows are named by player id. A friend ranks first at 5.2K,
            // this player third at 150, and the non-friend 20000005 has no row.
            Assert.Equal(ENetStatus.SCOREID_CHECKED, NetStatusManager.Instance.NetStatus);
            Assert.True(Shown(Board + "m_RankListFrame"));
            Assert.False(Shown(Board + "m_Loading"));
            string rows = Board + "m_RankListContent/";
            Assert.Equal(("1", "Cora Wynn", "5.2K"), (TextOf(rows + "20000003/m_TextRank"), TextOf(rows + "20000003/m_TextName"), TextOf(rows + "20000003/m_TextCash")));
            Assert.Equal(("3", "Ada Marlow", "150"), (TextOf(rows + Player + "/m_TextRank"), TextOf(rows + Player + "/m_TextName"), TextOf(rows + Player + "/m_TextCash")));
            Assert.Null(Host.Scene.Find(rows + "20000005"));

            // The country's players are those whose profile has the player's locale, a stranger too; the British friend is not one.
            Run("click " + Board + "m_BtnCountryRank");
            Frames(40);
            Assert.Equal(("1", "Eva Stroud"), (TextOf(rows + "20000005/m_TextRank"), TextOf(rows + "20000005/m_TextName")));
            Assert.Equal("3", TextOf(rows + Player + "/m_TextRank"));
            Assert.Null(Host.Scene.Find(rows + "20000003"));
        }
    }
}
