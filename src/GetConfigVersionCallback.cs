using System;
using UnityEngine;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;

/// <summary>
/// The app-update check: shows APP_UPDATE_POP_WINDOW when the app is older than the version that
/// the App42 version document (ConfigInfo.appVersion) asks for.
/// </summary>
public class GetConfigVersionCallback : App42CallBack
{
    public void OnSuccess(object response)
    {
        ConfigInfo configInfo = JsonUtility.FromJson<ConfigInfo>(((Storage)response).GetJsonDocList()[0].GetJsonDoc());
        if (IsOlder(Application.version, configInfo.appVersion))
        {
            UIManager.Instance.ShowUI(EUIType.APP_UPDATE_POP_WINDOW, configInfo);
        }
    }

    public void OnException(Exception ex)
    {
        App42Log.Console("Exception : " + ex);
    }

    /// <summary>
    /// Compares dotted versions part by part ("1.9" is older than "1.10"); a missing part counts 0.
    /// </summary>
    private static bool IsOlder(string version, string required)
    {
        string[] parts = version.Split('.');
        string[] requiredParts = required.Split('.');
        for (int i = 0; i < Math.Max(parts.Length, requiredParts.Length); i++)
        {
            int part = i < parts.Length ? int.Parse(parts[i]) : 0;
            int requiredPart = i < requiredParts.Length ? int.Parse(requiredParts[i]) : 0;
            if (part != requiredPart)
            {
                return part < requiredPart;
            }
        }
        return false;
    }
}
