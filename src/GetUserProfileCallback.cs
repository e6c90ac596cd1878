/*
 * App42 callback that turns each JSON document of a storage answer into an App42UserProfile and
 * hands the whole list to the success action; exceptions are logged and passed to the optional
 * exception action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;

/// <summary>
/// Reads the players' profile documents (App42UserProfile) that a QueryHelper query found.
/// </summary>
public class GetUserProfileCallback : App42CallBack
{
    private Action<IList<App42UserProfile>> m_OnSuccess;
    private Action<Exception> m_OnException;

    /// <summary>
    /// onSuccess is required: OnSuccess calls it without a null check.
    /// </summary>
    public GetUserProfileCallback(Action<IList<App42UserProfile>> onSuccess, Action<Exception> onException = null)
    {
        m_OnSuccess = onSuccess;
        m_OnException = onException;
    }

    public void OnSuccess(object response)
    {
        List<App42UserProfile> profileList = new List<App42UserProfile>();
        foreach (Storage.JSONDocument document in ((Storage)response).GetJsonDocList())
        {
            // JsonUtility fills only the fields App42UserProfile declares and ignores any others
            // in the document.
            profileList.Add(JsonUtility.FromJson<App42UserProfile>(document.GetJsonDoc()));
        }
        m_OnSuccess(profileList);
    }

    public void OnException(Exception ex)
    {
        App42Log.Console("Exception : " + ex);
        if (m_OnException != null)
        {
            m_OnException(ex);
        }
    }
}
