/*
 * Wraps Facebook SDK calls: app requests to a list of friends, link sharing with one of two
 * configured image URLs, and Graph API GETs for pictures, each passing the caller's callback
 * through.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

/// <summary>
/// The game's calls to Facebook: app requests to friends, sharing, and the friends' pictures.
/// </summary>
public class FBManager : HESingleton<FBManager>
{
    [SerializeField]
    private string m_AppSecret;

    [SerializeField, Tooltip("分享的链接")]
    private string m_ShareLink;

    [SerializeField]
    private string m_ArtWorkImageUrl;

    [SerializeField]
    private string m_IconImageUrl;

    public string AppSecret
    {
        get
        {
            return m_AppSecret;
        }
    }

    public void AppRequest(string message, string title, IEnumerable<string> to, FacebookDelegate<IAppRequestResult> callback)
    {
        // FB.AppRequest takes the recipients before the title, so the arguments are reordered
        // here.
        FB.AppRequest(message, to, title, callback);
    }

    public void Share(string title, string content, EShareImageType imageType, FacebookDelegate<IShareResult> callback)
    {
        string imageUrl = imageType == EShareImageType.ArtWork ? m_ArtWorkImageUrl : m_IconImageUrl;
        FB.ShareLink(m_ShareLink, title, content, imageUrl, callback);
    }

    public void LoadHeadImage(string url, Action<bool, Texture2D> callback)
    {
        FB.API(url, HttpMethod.GET, result =>
        {
            // Success means the result carries no error; the texture is passed either way.
            callback(string.IsNullOrEmpty(result.Error), result.Texture);
        });
    }
}
