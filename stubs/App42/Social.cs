// Stand-in for App42's social service (com.shephertz.app42.paas.sdk.csharp.social): links a user to the Facebook stand-in's account, posts a status, and gives the Facebook profile (with the friends) behind an access token.
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;

namespace com.shephertz.app42.paas.sdk.csharp.social
{
    public class Social : App42Response
    {
        internal FacebookProfile m_FacebookProfile;
        internal List<Friends> m_FriendList = new List<Friends>();

        public FacebookProfile GetFacebookProfile()
        {
            return m_FacebookProfile;
        }

        public IList<Friends> GetFriendList()
        {
            return m_FriendList;
        }

        public class FacebookProfile
        {
            internal FacebookUser m_User;

            public string GetId()
            {
                return m_User.id;
            }

            public string GetName()
            {
                return m_User.name;
            }

            public string GetPicture()
            {
                return m_User.picture;
            }

            public string GetLocale()
            {
                return m_User.locale;
            }
        }

        public class Friends
        {
            internal FacebookUser m_User;

            public string GetId()
            {
                return m_User.id;
            }
        }

        internal static FacebookUser UserOf(string accessToken)
        {
            FacebookUser user = FacebookSettings.Current.UserOf(accessToken);
            if (user == null)
            {
                throw new App42Exception("The Facebook access token is not valid.");
            }
            return user;
        }
    }

    public class SocialService
    {
        private static readonly Dictionary<string, string> m_LinkedAccounts = new Dictionary<string, string>();

        public void LinkUserFacebookAccount(string userName, string accessToken, string appId, string appSecret, App42CallBack requestCallback)
        {
            App42API.Answer(requestCallback, () =>
            {
                FacebookUser user = Social.UserOf(accessToken);
                if (appId != FacebookSettings.Current.appId)
                {
                    throw new App42Exception("The Facebook app id is not valid.");
                }
                m_LinkedAccounts[userName] = user.id;
                return new Social();
            });
        }

        /// <summary>
        /// The status is only logged here, unlike App42, which posts it to the linked user's
        /// Facebook timeline.
        /// </summary>
        public void UpdateFacebookStatus(string userName, string status, App42CallBack requestCallback)
        {
            App42API.Answer(requestCallback, () =>
            {
                if (!m_LinkedAccounts.ContainsKey(userName))
                {
                    throw new App42NotFoundException("User " + userName + " has no linked Facebook account.");
                }
                Debug.Log("App42: Facebook status of " + userName + ": " + status);
                return new Social();
            });
        }

        /// <summary>
        /// The profile of the token's user, with the friends.
        /// </summary>
        public void GetFacebookProfile(string accessToken, App42CallBack requestCallback)
        {
            App42API.Answer(requestCallback, () => new Social
            {
                m_FacebookProfile = new Social.FacebookProfile { m_User = Social.UserOf(accessToken) },
                m_FriendList = FacebookSettings.Current.friends.Select(f => new Social.Friends { m_User = f }).ToList()
            });
        }
    }
}
