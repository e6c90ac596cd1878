// Stand-in for the Facebook account behind the sign-in service: the local user and friends, read from Facebook/facebook.json beside the binaries.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Facebook.Unity
{
    internal class FacebookUser
    {
        public string id;
        public string name;
        public string locale;
        public string picture;
    }

    internal class FacebookSettings
    {
        public string appId;
        public FacebookUser user;
        public List<FacebookUser> friends = new List<FacebookUser>();

        private static FacebookSettings m_Current;

        public static FacebookSettings Current
        {
            get
            {
                if (m_Current == null)
                {
                    string path = Path.Combine(AppContext.BaseDirectory, "Facebook", "facebook.json");
                    m_Current = JsonConvert.DeserializeObject<FacebookSettings>(File.ReadAllText(path));
                }
                return m_Current;
            }
        }

        /// <summary>
        /// The user an access token was given to, or null when the token is not the current one.
        /// </summary>
        public FacebookUser UserOf(string accessToken)
        {
            AccessToken token = AccessToken.CurrentAccessToken;
            return token != null && token.TokenString == accessToken ? user : null;
        }
    }
}
