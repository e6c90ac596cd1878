/*
 * One leaderboard row. SetData must run before Start, because Start reads the stored profile, rank
 * and score to fill the texts, and LeaderboardUI calls it right after Instantiate. The row is
 * highlighted when it belongs to the current Facebook user, and its head picture comes from the
 * cache, a download or the default sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankCell : MonoBehaviour
{
    [SerializeField] private Sprite m_SelfRankFrame;
    [SerializeField] private Sprite m_DefaultHead;

    [SerializeField] private Text m_TextRank;
    [SerializeField] private Text m_TextCash;
    [SerializeField] private Text m_TextName;
    [SerializeField] private Image m_ImgHead;

    private double m_Score;
    private int m_Rank;
    private App42UserProfile m_Profile;

    void Start()
    {
        transform.gameObject.name = m_Profile.id;
        var rt = transform.gameObject.GetComponent<RectTransform>();
        m_TextCash.text = VoyageTools.GetFormatNum(m_Score);
        m_TextRank.text = m_Rank.ToString();
        m_TextName.text = m_Profile.name;

        // Compares the profile id with the current Facebook token's user id and swaps the row's
        // background sprite for the player's own entry.
        if (m_Profile.id.Equals(Facebook.Unity.AccessToken.CurrentAccessToken.UserId))
        {
            rt.GetComponent<Image>().sprite = m_SelfRankFrame;
        }

        LoadHead(m_Profile.picture);
    }

    /// <summary>
    /// Checks the shared cache first, keyed by profile id. With no cached sprite and no URL, the
    /// default head is used. Otherwise the download result is cached under the same id, and the
    /// default is used if the download fails.
    /// </summary>
    private void LoadHead(string picture)
    {
        string uid = m_Profile.id;
        Sprite sprite = HeadPictureCache.Instance.GetHeadSprite(uid);
        if (sprite != null)
        {
            m_ImgHead.sprite = sprite;
            return;
        }
            

        if (string.IsNullOrEmpty(picture))
        {
            m_ImgHead.sprite = m_DefaultHead;
            return;
        }

        FBManager.Instance.LoadHeadImage(picture, (isSuccess, texture) =>
        {
            if (isSuccess)
            {
                Sprite headSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                HeadPictureCache.Instance.HeadSpriteCache(uid, headSprite);
                m_ImgHead.sprite = headSprite;
            }
            else
            {
                m_ImgHead.sprite = m_DefaultHead;
            }
        });
    }

    public void SetData(App42UserProfile profile, int rank, double score)
    {
        m_Profile = profile;
        m_Rank = rank;
        m_Score = score;
    }



}
