using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Friends' head pictures by user id, kept for the session so each is downloaded once.
/// </summary>
public class HeadPictureCache : HESingleton<HeadPictureCache>
{
    private Dictionary<string, Sprite> m_HeadSprites = new Dictionary<string, Sprite>();

    public bool HeadCached(string uid)
    {
        return m_HeadSprites.ContainsKey(uid);
    }

    /// <summary>
    /// Null when the picture is not cached.
    /// </summary>
    public Sprite GetHeadSprite(string uid)
    {
        Sprite sprite;
        m_HeadSprites.TryGetValue(uid, out sprite);
        return sprite;
    }

    public void HeadSpriteCache(string uid, Sprite sprite)
    {
        m_HeadSprites[uid] = sprite;
    }
}
