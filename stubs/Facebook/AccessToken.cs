// Stand-in for Facebook.Unity.AccessToken: the token the sign-in gives the logged-in user, kept in PlayerPrefs (beside the
// saved game) until the user logs out, as the phone keeps it between starts.
using UnityEngine;

namespace Facebook.Unity
{
    public class AccessToken
    {
        private const string TokenKey = "FacebookAccessToken";

        public static AccessToken CurrentAccessToken
        {
            get
            {
                string token = PlayerPrefs.GetString(TokenKey);
                return token == "" ? null : new AccessToken(token, FacebookSettings.Current.user.id);
            }
            internal set { PlayerPrefs.SetString(TokenKey, value == null ? "" : value.TokenString); }
        }

        public string UserId { get; private set; }

        public string TokenString { get; private set; }

        internal AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }
    }
}
