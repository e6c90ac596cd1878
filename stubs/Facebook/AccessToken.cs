// Stand-in for Facebook.Unity.AccessToken: the token the sign-in gives the logged-in user.
namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; private set; }

        public string TokenString { get; private set; }

        internal AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }
    }
}
