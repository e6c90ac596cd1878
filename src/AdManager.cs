/*
 * Wraps the ad network's video ads for the game: readiness is asked of VideoAds directly, and a
 * shown video's result is turned into the caller's ShowResult.
 */
using System;
using UnityEngine;
using Ads;

/// <summary>
/// The game's video ads, from the ad network.
/// </summary>
public class AdManager : HESingleton<AdManager>
{
    public bool IsVideoReady()
    {
        return VideoAds.IsReady();
    }

    public void ShowAdVideo(Action<ShowResult> callback, DCVideoAdsFrom from)
    {
        Debug.Log("Video ads from " + from);
        VideoAds.Show(result =>
        {
            switch (result)
            {
                case VideoResult.Watched:
                    callback(ShowResult.Finished);
                    break;
                case VideoResult.Skipped:
                    callback(ShowResult.Skipped);
                    break;
                // Any result other than watched or skipped reaches the caller as Failed.
                default:
                    callback(ShowResult.Failed);
                    break;
            }
        });
    }
}
