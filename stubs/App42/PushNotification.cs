// Stand-in for App42's push service (com.shephertz.app42.paas.sdk.csharp.pushNotification): keeps each user's device tokens and sends a message to a stored device; one for this device reaches the push plug-in's listener.
using System.Collections.Generic;
using UnityEngine;

namespace com.shephertz.app42.paas.sdk.csharp.pushNotification
{
    public static class DeviceType
    {
        public const string ANDROID = "ANDROID";
        public const string iOS = "iOS";
    }

    public class PushNotificationService
    {
        internal static readonly HashSet<string> Devices = new HashSet<string>();

        /// <summary>
        /// The headers are ignored in this stub, unlike App42, which sends them with each request
        /// of the service.
        /// </summary>
        public void SetOtherMetaHeaders(Dictionary<string, string> otherMetaHeaders)
        {
        }

        public void StoreDeviceToken(string userName, string deviceToken, string deviceType, App42CallBack requestCallback)
        {
            App42API.Answer(requestCallback, () =>
            {
                Devices.Add(userName + "/" + deviceToken);
                return new App42Response();
            });
        }

        public void SendPushMessageToDevice(string userName, string deviceId, string message, App42CallBack requestCallback)
        {
            App42API.Answer(requestCallback, () =>
            {
                if (!Devices.Contains(userName + "/" + deviceId))
                {
                    throw new App42NotFoundException("Device " + deviceId + " of user " + userName + " not found.");
                }
                Debug.Log("App42: push to " + userName + ": " + message);
                if (deviceId == global::App42.App42Push.getDeviceToken())
                {
                    global::App42.App42Push.Receive(message);
                }
                return new App42Response();
            });
        }

        /// <summary>
        /// No badge count is cleared here; the call only answers success.
        /// </summary>
        public void ClearAllBadgeCount(string userName, string deviceToken, App42CallBack requestCallback)
        {
            App42API.Answer(requestCallback, () => new App42Response());
        }
    }
}
