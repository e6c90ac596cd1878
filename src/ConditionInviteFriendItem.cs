/*
 * Shows how a sailor was, or can be, unlocked. A diamond icon means a diamond unlock, the helping
 * friend's profile picture means a friend unlock, and a plain friend icon covers every other case.
 * The button opens the friend-request screen only while neither unlock has happened. Initialize
 * stores the sailor id that the click handler reads later. The friend picture comes from
 * HeadPictureCache, or is downloaded through FBManager and then cached.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConditionInviteFriendItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_GOFBIcon;

    [SerializeField]
    private GameObject m_GODiamondIcon;

    [SerializeField]
    private Button m_BtnInviteFriend;

    private int m_SailorId;

    private void Start()
    {
        m_BtnInviteFriend.onClick.AddListener(() => {
            // The sailor is read again at click time, so an unlock that happened after Initialize
            // still blocks the request.
            SailorInfo sailorInfo = SailorModel.Instance.GetSailorInfo(m_SailorId);
            if (sailorInfo.CostDimaondUnlock || !string.IsNullOrEmpty(sailorInfo.HelpUnlockFriendId))
            {
                return;
            }
            UIManager.Instance.ShowUI(EUIType.REQUEST_FRIEND_UNLOCK_NPC_UI, m_SailorId);
        });
    }
    

    public void Initialize(int sailorId)
    {
        m_SailorId = sailorId;
        SailorInfo npcInfo = SailorModel.Instance.GetSailorInfo(sailorId);
        if (npcInfo.CostDimaondUnlock)
        {
            m_GOFBIcon.SetActive(false);
            m_GODiamondIcon.SetActive(true);
        }
        else if (!string.IsNullOrEmpty(npcInfo.HelpUnlockFriendId))
        {
            m_GODiamondIcon.SetActive(false);
            // A cached picture is reused directly, avoiding another download for the same friend
            // id.
            if (HESingleton<HeadPictureCache>.Instance.HeadCached(npcInfo.HelpUnlockFriendId))
            {
                m_GOFBIcon.GetComponent<Image>().sprite = HESingleton<HeadPictureCache>.Instance.GetHeadSprite(npcInfo.HelpUnlockFriendId);
            }
            else
            {
                // The callback runs later. On failure it returns early and leaves whatever sprite
                // the icon already had.
                FBManager.Instance.LoadHeadImage(npcInfo.HelpUnlockFriendHeadUrl, (bool isSuccess, Texture2D texture) =>
                {
                    if (!isSuccess)
                    {
                        return;
                    }
                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    // The sprite is stored before it is read back, so later items for the same
                    // friend find it in the cache.
                    HESingleton<HeadPictureCache>.Instance.HeadSpriteCache(npcInfo.HelpUnlockFriendId, sprite);
                    m_GOFBIcon.GetComponent<Image>().sprite = HESingleton<HeadPictureCache>.Instance.GetHeadSprite(npcInfo.HelpUnlockFriendId);
                });
            }
            return;
        }
        else
        {
            m_GOFBIcon.SetActive(true);
            m_GODiamondIcon.SetActive(false);
        }
    }


}
