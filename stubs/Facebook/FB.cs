// Stand-in for Facebook.Unity.FB (the sign-in service): logs the local user of facebook.json in and out, shares and sends app requests as a person who sent them, and gives the pictures of the user and friends; answers arrive at the next frame tick.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static string AppId
        {
            get { return FacebookSettings.Current.appId; }
        }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            AccessToken.CurrentAccessToken = new AccessToken(Guid.NewGuid().ToString("N"), FacebookSettings.Current.user.id);
            Debug.Log("Facebook: logged in as " + FacebookSettings.Current.user.name);
            Answer(callback, new FacebookResult());
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            Debug.Log("Facebook: logged out");
        }

        public static void ShareLink(string contentURL, string contentTitle, string contentDescription, string photoURL, FacebookDelegate<IShareResult> callback)
        {
            Debug.Log("Facebook: shared \"" + contentTitle + "\": " + contentDescription);
            Answer(callback, new FacebookResult());
        }

        /// <summary>
        /// Without recipients the person picks all friends.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            List<string> recipients = (to ?? FacebookSettings.Current.friends.Select(f => f.id)).ToList();
            Debug.Log("Facebook: app request \"" + title + "\" sent to " + string.Join(", ", recipients));
            Answer(callback, new FacebookResult { To = recipients });
        }

        /// <summary>
        /// Answers the picture of the user or a friend, asked by its URL.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            FacebookSettings settings = FacebookSettings.Current;
            bool known = settings.user.picture == query || settings.friends.Any(f => f.picture == query);
            Answer(callback, known ? new FacebookResult { Texture = new Texture2D(50, 50) } : new FacebookResult { Error = "Unknown query: " + query });
        }

        private static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            if (callback != null)
            {
                NextFrame.Post(() => callback(result));
            }
        }
    }
}
