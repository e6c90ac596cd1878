using System;
using System.Collections.Generic;
using UnityEngine;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;

/// <summary>
/// Looks for the friends' messages that reach this player while linked to App42: the requests for
/// help, kept here while they wait for an answer in InviteListUI and shown by the hover bar's
/// friend-request button, and the accepted requests, which unlock their sailor.
/// </summary>
public class LocalFriendInviteManager : HESingleton<LocalFriendInviteManager>, App42CallBack
{
    /// <summary>
    /// Seconds between two looks.
    /// </summary>
    private const float CHECK_INTERVAL = 5;

    private HashSet<string> m_RequestDocIds = new HashSet<string>();

    void Start()
    {
        InvokeRepeating("CheckFriendMessages", 0, CHECK_INTERVAL);
    }

    private void CheckFriendMessages()
    {
        if (NetStatusManager.Instance.App42Linked())
        {
            QueryHelper.GetFriendMessageList(this);
        }
    }

    public void OnSuccess(object response)
    {
        m_RequestDocIds.Clear();
        foreach (Storage.JSONDocument document in ((Storage)response).GetJsonDocList())
        {
            FriendRequestInfo info = JsonUtility.FromJson<FriendRequestInfo>(document.GetJsonDoc());
            if (info.type == QueryHelper.FRIEND_ACCEPT)
            {
                SailorModel.Instance.FriendAcceptUnlockRequest(info.npcId, info.fId, info.fName, info.headUrl);
                QueryHelper.DeleteDocumentById(document.GetDocId());
            }
            else
            {
                m_RequestDocIds.Add(document.GetDocId());
            }
        }
        ShowRequestButton();
    }

    /// <summary>
    /// No message reaches this player.
    /// </summary>
    public void OnException(Exception ex)
    {
        ClearAllRequest();
    }

    public void RemoveRequest(string docId)
    {
        m_RequestDocIds.Remove(docId);
        ShowRequestButton();
    }

    public void ClearAllRequest()
    {
        m_RequestDocIds.Clear();
        ShowRequestButton();
    }

    private void ShowRequestButton()
    {
        if (m_RequestDocIds.Count > 0)
        {
            UIManager.Instance.HoverUI.ShowBtnInviteList();
        }
        else
        {
            UIManager.Instance.HoverUI.HideBtnInviteList();
        }
    }
}
