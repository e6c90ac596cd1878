using System;
using com.shephertz.app42.paas.sdk.csharp;

/// <summary>
/// The answer of posting a Facebook status through App42: logged.
/// </summary>
public class ShareFBStatusCallback : App42CallBack
{
    public void OnSuccess(object response)
    {
        App42Log.Console("Facebook status shared");
    }

    public void OnException(Exception ex)
    {
        App42Log.Console("Exception : " + ex);
    }
}
