using System;
using com.shephertz.app42.paas.sdk.csharp;

/// <summary>
/// The answer of storing this device's push token in App42: logged.
/// </summary>
public class StoreDeviceTokenCallback : App42CallBack
{
    public void OnSuccess(object response)
    {
        App42Log.Console("Device token stored");
    }

    public void OnException(Exception ex)
    {
        App42Log.Console("Exception : " + ex);
    }
}
