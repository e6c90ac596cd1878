/*
 * App42 callback for a Facebook profile request: on success it copies the profile and the friends'
 * ids into App42.FacebookProfile, then calls the optional success action; on failure it logs and
 * calls the optional exception action.
 */
using System;
using System.Collections.Generic;
using App42;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.social;

/// <summary>
/// Keeps the Facebook profile that App42 answers in App42.FacebookProfile.
/// </summary>
public class GetFBProfileCallback : App42CallBack
{
    private Action m_OnSuccess;
    private Action<Exception> m_OnException;

    /// <summary>
    /// Both actions are optional; a null one is skipped.
    /// </summary>
    public GetFBProfileCallback(Action onSuccess = null, Action<Exception> onException = null)
    {
        m_OnSuccess = onSuccess;
        m_OnException = onException;
    }

    public void OnSuccess(object response)
    {
        Social social = (Social)response;
        Social.FacebookProfile profile = social.GetFacebookProfile();
        List<string> friendIds = new List<string>();
        foreach (Social.Friends friend in social.GetFriendList())
        {
            friendIds.Add(friend.GetId());
        }
        // The profile is stored before m_OnSuccess runs, so that action can read it.
        FacebookProfile.SetProfile(profile.GetId(), profile.GetName(), profile.GetLocale(), profile.GetPicture(), friendIds);
        if (m_OnSuccess != null)
        {
            m_OnSuccess();
        }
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
