// Stand-in for the video-ad network's SDK that the game's AdManager calls: a video is always ready, and a shown video plays to its end (watched), answering at the next frame tick.
using System;
using UnityEngine;

namespace Ads
{
    public enum VideoResult
    {
        Watched,
        Skipped
    }

    public static class VideoAds
    {
        public static bool IsReady()
        {
            return true;
        }

        public static void Show(Action<VideoResult> onEnd)
        {
            Debug.Log("Ads: video shown");
            NextFrame.Post(() => onEnd(VideoResult.Watched));
        }
    }
}
