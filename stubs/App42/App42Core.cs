// Stand-in for the App42 SDK's core (com.shephertz.app42.paas.sdk.csharp): App42API, App42Log, App42CallBack, App42Response, MetaResponse, the exceptions, the answering of every call at the next frame tick, and the server's starting state from App42/app42.json beside the binaries.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace com.shephertz.app42.paas.sdk.csharp
{
    public interface App42CallBack
    {
        void OnSuccess(object response);
        void OnException(Exception ex);
    }

    public class App42Response
    {
    }

    public class MetaResponse : App42Response
    {
        public class JSONDocument
        {
            private readonly string m_JsonDoc;

            internal JSONDocument(string jsonDoc)
            {
                m_JsonDoc = jsonDoc;
            }

            public string GetJsonDoc()
            {
                return m_JsonDoc;
            }
        }
    }

    public class App42Exception : Exception
    {
        public App42Exception(string message) : base(message)
        {
        }
    }

    public class App42NotFoundException : App42Exception
    {
        public App42NotFoundException(string message) : base(message)
        {
        }
    }

    public static class App42API
    {
        internal static string LoggedInUser;
        internal static string DbName;

        static App42API()
        {
            LoadServer();
        }

        /// <summary>
        /// Empties the in-process server and loads its starting state (the other players' documents, scores and devices) from App42/app42.json.
        /// </summary>
        public static void LoadServer()
        {
            storage.StorageService.Documents.Clear();
            game.ScoreBoardService.Scores.Clear();
            pushNotification.PushNotificationService.Devices.Clear();
            JObject server = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "App42", "app42.json")));
            foreach (JToken document in server["documents"])
            {
                storage.StorageService.Documents.Add(new storage.StorageService.Document { Id = Guid.NewGuid().ToString("N"), Db = (string)document["db"], Collection = (string)document["collection"], Owner = (string)document["owner"], Json = document["json"].ToString(Formatting.None) });
            }
            foreach (JToken score in server["scores"])
            {
                game.ScoreBoardService.Scores.Add(new game.Game.Score { m_ScoreId = Guid.NewGuid().ToString("N"), m_GameName = (string)score["game"], m_UserName = (string)score["user"], m_Value = (double)score["value"] });
            }
            foreach (JToken device in server["devices"])
            {
                pushNotification.PushNotificationService.Devices.Add(device["user"] + "/" + device["token"]);
            }
        }

        /// <summary>
        /// The flag is ignored in this stub, unlike App42, where setting it keeps requests and
        /// answers on the device while there is no network.
        /// </summary>
        public static void SetOfflineStorage(bool isOfflineStorage)
        {
        }

        public static void SetLoggedInUser(string userName)
        {
            LoggedInUser = userName;
        }

        public static void SetDbName(string dbName)
        {
            DbName = dbName;
        }

        /// <summary>
        /// Runs a request against the in-process server now; its answer or failure reaches the callback at the next frame tick.
        /// </summary>
        internal static void Answer(App42CallBack callback, Func<object> request)
        {
            object response = null;
            App42Exception failure = null;
            try
            {
                response = request();
            }
            catch (App42Exception ex)
            {
                failure = ex;
                App42Log.Console("Exception : " + ex.Message);
            }
            if (callback == null)
            {
                return;
            }
            NextFrame.Post(() =>
            {
                if (failure != null)
                {
                    callback.OnException(failure);
                }
                else
                {
                    callback.OnSuccess(response);
                }
            });
        }
    }

    public static class App42Log
    {
        private static bool m_Debug;

        public static void SetDebug(bool isDebug)
        {
            m_Debug = isDebug;
        }

        public static void Console(string msg)
        {
            if (m_Debug)
            {
                Debug.Log(msg);
            }
        }
    }

    public class ServiceAPI
    {
        /// <summary>
        /// The keys are ignored here, so any pair works, unlike App42, whose server refuses
        /// requests made with keys it does not know.
        /// </summary>
        public ServiceAPI(string apiKey, string secretKey)
        {
        }

        public user.UserService BuildUserService()
        {
            return new user.UserService();
        }

        public social.SocialService BuildSocialService()
        {
            return new social.SocialService();
        }

        public game.ScoreService BuildScoreService()
        {
            return new game.ScoreService();
        }

        public game.ScoreBoardService BuildScoreBoardService()
        {
            return new game.ScoreBoardService();
        }

        public storage.StorageService BuildStorageService()
        {
            return new storage.StorageService();
        }

        public pushNotification.PushNotificationService BuildPushNotificationService()
        {
            return new pushNotification.PushNotificationService();
        }
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.user
{
    /// <summary>
    /// No user calls exist here, unlike App42's UserService, which creates and authenticates users.
    /// </summary>
    public class UserService
    {
    }
}
