using UnityEngine;

/// <summary>
/// The analytics events: a log line each.
/// </summary>
public static class DCManager
{
    public static void HitMermaid()
    {
        Debug.Log("DC: hit mermaid");
    }

    public static void ShowVideoAdsBtn(DCVideoAdsFrom from)
    {
        Debug.Log("DC: video ads button shown from " + from);
    }
}
