// Stand-in for the App42 push plug-in (namespace App42): registering gives this device the token of DeviceTokenSetting and tells the game's App42NativePushListener; a push message for this device reaches its onMessage.
using System;
using System.Linq;
using System.Reflection;
using com.shephertz.app42.paas.sdk.csharp.pushNotification;

namespace App42
{
    public interface App42NativePushListener
    {
        void onDeviceToken(string deviceToken);
        void onMessage(string message);
        void onError(string error);
    }

    public static class App42Push
    {
        /// <summary>
        /// The token the push network gives this device when it registers.
        /// </summary>
        private const string DeviceTokenSetting = "local-device-token";

        private static App42NativePushListener m_Listener;
        private static string m_DeviceToken = string.Empty;

        public static string getDeviceType()
        {
            return DeviceType.ANDROID;
        }

        public static string getDeviceToken()
        {
            return m_DeviceToken;
        }

        /// <summary>
        /// The listener is the game's class that implements App42NativePushListener.
        /// </summary>
        public static void setApp42PushListener()
        {
            string stubs = typeof(App42Push).Assembly.GetName().Name;
            Type listener = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == stubs))
                .SelectMany(a => a.GetTypes())
                .First(t => typeof(App42NativePushListener).IsAssignableFrom(t) && !t.IsAbstract);
            m_Listener = (App42NativePushListener)Activator.CreateInstance(listener);
        }

        public static void registerForPush(string googleProjectNo)
        {
            m_DeviceToken = DeviceTokenSetting;
            NextFrame.Post(() => m_Listener.onDeviceToken(m_DeviceToken));
        }

        internal static void Receive(string message)
        {
            NextFrame.Post(() => m_Listener.onMessage(message));
        }
    }
}
