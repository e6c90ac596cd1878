/*
 * Static holder of the logged-in player's Facebook id, name, locale, picture and friend ids;
 * SetProfile overwrites them all at once, and the string getters give null until it runs.
 */
using System.Collections.Generic;

namespace App42
{
    /// <summary>
    /// The logged-in player's Facebook profile and friends, as App42 gave them at login
    /// (GetFBProfileCallback).
    /// </summary>
    public static class FacebookProfile
    {
        private static string m_Id;
        private static string m_Name;
        private static string m_Locale;
        private static string m_Picture;
        /// <summary>
        /// Starts empty, so GetFriendIds gives a list even before any profile is set.
        /// </summary>
        private static List<string> m_FriendIds = new List<string>();

        public static void SetProfile(string id, string name, string locale, string picture, List<string> friendIds)
        {
            m_Id = id;
            m_Name = name;
            m_Locale = locale;
            m_Picture = picture;
            // The caller's list object is kept, not copied, so later changes to it show here.
            m_FriendIds = friendIds;
        }

        public static string GetId()
        {
            return m_Id;
        }

        public static string GetName()
        {
            return m_Name;
        }

        public static string GetLocale()
        {
            return m_Locale;
        }

        public static string GetPicture()
        {
            return m_Picture;
        }

        public static List<string> GetFriendIds()
        {
            return m_FriendIds;
        }
    }
}
