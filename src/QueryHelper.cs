using System.Collections.Generic;
using UnityEngine;
using App42;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;

/// <summary>
/// The game's App42 storage queries: the version document, the players' profiles (saved by
/// App42Manager.SyncPlayerUserProfile) and the friend requests between players.
/// </summary>
public static class QueryHelper
{
    /// <summary>
    /// FriendRequestInfo documents, each addressed to the player whose id is in "id": a request
    /// for help or the answer that accepts one.
    /// </summary>
    private const string FRIEND_REQUEST_COLLECTION = "FriendRequest";
    private const string FRIEND_REQUEST = "request";
    public const string FRIEND_ACCEPT = "accept";

    private static StorageService Storage
    {
        get
        {
            return App42Manager.Instance.StorageService;
        }
    }

    private static string DatabaseName
    {
        get
        {
            return App42Manager.Instance.DatabaseName;
        }
    }

    /// <summary>
    /// The version document (ConfigInfo) of this platform.
    /// </summary>
    public static void GetConfigVerisonInfo(App42CallBack callback)
    {
        Storage.FindDocumentsByQuery(DatabaseName, App42Manager.Instance.VersionCollectionName, QueryBuilder.Build("platform", Const.PlatformInString, Operator.EQUALS), callback);
    }

    public static void GetUserProfiles(IList<string> uidList, App42CallBack callback)
    {
        Storage.FindDocumentsByQuery(DatabaseName, App42Manager.Instance.FBUserAttachInfoCollectionName, QueryBuilder.Build("id", uidList, Operator.INLIST), callback);
    }

    public static void GetFriendProfiles(App42CallBack callback, int max)
    {
        Storage.FindDocumentsByQueryWithPaging(DatabaseName, App42Manager.Instance.FBUserAttachInfoCollectionName, QueryBuilder.Build("id", FacebookProfile.GetFriendIds(), Operator.INLIST), max, 0, callback);
    }

    public static void GetRandomUserProfiles(App42CallBack callback, int max)
    {
        Storage.FindAllDocuments(DatabaseName, App42Manager.Instance.FBUserAttachInfoCollectionName, max, 0, callback);
    }

    /// <summary>
    /// The requests for help that reach this player.
    /// </summary>
    public static void GetFriendRequestList(App42CallBack callback)
    {
        Storage.FindDocumentsByQuery(DatabaseName, FRIEND_REQUEST_COLLECTION, ToMe(FRIEND_REQUEST), callback);
    }

    /// <summary>
    /// The requests for help and the accepted requests that reach this player.
    /// </summary>
    public static void GetFriendMessageList(App42CallBack callback)
    {
        Storage.FindDocumentsByQuery(DatabaseName, FRIEND_REQUEST_COLLECTION, QueryBuilder.Build("id", FacebookProfile.GetId(), Operator.EQUALS), callback);
    }

    public static void RequestFriendUnlockNPC(string friendId, int npcId)
    {
        SendToFriend(friendId, npcId, FRIEND_REQUEST);
    }

    public static void AgreeFriendRequest(string friendId, int npcId)
    {
        SendToFriend(friendId, npcId, FRIEND_ACCEPT);
    }

    public static void DeleteDocumentById(string docId)
    {
        Storage.DeleteDocumentById(DatabaseName, FRIEND_REQUEST_COLLECTION, docId, null);
    }

    public static void DeleteAllFriendRequest()
    {
        Storage.DeleteDocumentsByQuery(DatabaseName, FRIEND_REQUEST_COLLECTION, ToMe(FRIEND_REQUEST), null);
    }

    private static Query ToMe(string type)
    {
        return QueryBuilder.CompoundOperator(QueryBuilder.Build("id", FacebookProfile.GetId(), Operator.EQUALS), Operator.AND, QueryBuilder.Build("type", type, Operator.EQUALS));
    }

    private static void SendToFriend(string friendId, int npcId, string type)
    {
        FriendRequestInfo info = new FriendRequestInfo();
        info.id = friendId;
        info.fId = FacebookProfile.GetId();
        info.fName = FacebookProfile.GetName();
        info.headUrl = FacebookProfile.GetPicture();
        info.npcId = npcId;
        info.time = HEUtils.GetTimeStamp();
        info.type = type;
        Storage.InsertJSONDocument(DatabaseName, FRIEND_REQUEST_COLLECTION, JsonUtility.ToJson(info), null);
    }
}
