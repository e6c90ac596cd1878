/*
 * Fills a row of ship slots with user profiles grouped by the port each user is currently at.
 * UpdateFriends fetches profiles once, from Facebook friends when logged in or from random users
 * otherwise, and CacheProfilesByProt files them in a static dictionary that every instance shares.
 * Display always goes through CheckAndShowFriendShip, which defers while the object is inactive by
 * setting a flag that OnEnable checks.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Facebook.Unity;

public class FriendShips : MonoBehaviour {

    [SerializeField]
    private List<SingleFriendShip> m_ShipList;
    private static List<App42UserProfile> m_ShipSlot = new List<App42UserProfile>();

    private int m_Port;

    //缓存 根据港口分组
    private static IDictionary<int, IList<App42UserProfile>> m_ProfilesByProtDic;
    /// <summary>
    /// Set only once a profile is actually stored, so an empty result, or one holding just the
    /// player's own profile, leaves it false and the next UpdateFriends queries again.
    /// </summary>
    private static bool m_profilesCached = false;

    private bool m_needShowFriendShip;

    void OnEnable(){
        if (m_needShowFriendShip && m_profilesCached) {
            CheckAndShowFriendShip(m_Port);
        }
    }

    public void UpdateFriends(int port)
    {
        m_Port = port;
        if (!m_profilesCached)
        {
            if (FB.IsLoggedIn)
            {
                QueryHelper.GetFriendProfiles(new GetUserProfileCallback(delegate(IList<App42UserProfile> profileList)
                {
                    CacheProfilesByProt(profileList);
                    // Uses the port captured by this call, not m_Port, and animates the slots
                    // because the data has just arrived.
                    CheckAndShowFriendShip(port,true);
                }), 25);
            }
            else
            {
                QueryHelper.GetRandomUserProfiles(new GetUserProfileCallback(delegate(IList<App42UserProfile> profileList)
                {
                    CacheProfilesByProt(profileList);
                    CheckAndShowFriendShip(port,true);
                }), 25);
            }
        }
        else
        {
            CheckAndShowFriendShip(port);
        }
    }

    private void CheckAndShowFriendShip(int port,bool animation = false){
        if (this.gameObject.activeInHierarchy) {
            m_needShowFriendShip = false;
            if (m_ProfilesByProtDic.ContainsKey (port)) {
                SetFriendInfo (m_ProfilesByProtDic [port],animation);
            } else {
                ClearFriendInfo ();
            }
        } else {
            m_needShowFriendShip = true;
        }
    }

    private void CacheProfilesByProt(IList<App42UserProfile> profileList)
    {
        // Stops a second response from filing the same profiles twice when two queries were
        // started before the first one returned.
        if (m_profilesCached)
            return;
        if (m_ProfilesByProtDic == null) {
            m_ProfilesByProtDic = new Dictionary<int,IList<App42UserProfile>> ();
        }
        foreach (var profile in profileList){
            if (!m_ProfilesByProtDic.ContainsKey (profile.currentPort)) {
                m_ProfilesByProtDic [profile.currentPort] = new List<App42UserProfile> ();
            }
            // The port bucket is created before this skip, so a port whose only profile is the
            // player's own still has a key with an empty list, which SetFriendInfo turns into
            // all-empty slots.
            if (FB.IsLoggedIn && profile.id == App42.FacebookProfile.GetId ()) {
                continue;
            }
            m_ProfilesByProtDic[profile.currentPort].Add (profile);
            m_profilesCached = true;
        }
    }

    void ClearFriendInfo()
    {
        for (int i = 0; i < m_ShipList.Count; i++)
        {
            m_ShipList[i].SetProfile(null);
        }
    }

    void SetFriendInfo(IList<App42UserProfile> profileList,bool animation = false)
    {
        for (int i = 0; i < m_ShipList.Count; i++)
        {
            // Slots beyond the profile count get null; with three slots and two profiles, slots 0
            // and 1 show profiles and slot 2 is emptied.
            m_ShipList[i].SetProfile(i < profileList.Count ? profileList[i] : null,animation);
        }
    }
}
