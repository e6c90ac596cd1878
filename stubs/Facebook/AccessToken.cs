// Stand-in for Facebook.Unity.AccessToken: the token the sign-in gives the logged-in user, kept beside the saved game
// (facebook-login.txt under Application.persistentDataPath) until the user logs out, as the phone keeps it between starts.
using System.IO;
using UnityEngine;

namespace Facebook.Unity
{
    public class AccessToken
    {
        private static AccessToken s_Current;
        private static bool s_Read;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "facebook-login.txt"); }
        }

        public static AccessToken CurrentAccessToken
        {
            get
            {
                if (!s_Read)
                {
                    s_Read = true;
                    s_Current = File.Exists(FilePath) ? new AccessToken(File.ReadAllText(FilePath), FacebookSettings.Current.user.id) : null;
                }
                return s_Current;
            }
            internal set
            {
                s_Current = value;
                s_Read = true;
                if (value == null)
                {
                    File.Delete(FilePath);
                    return;
                }
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(FilePath, value.TokenString);
            }
        }

        /// <summary>Drops the token in memory: the next read takes the kept login again (a new run of the app).</summary>
        internal static void Reset()
        {
            s_Read = false;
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
