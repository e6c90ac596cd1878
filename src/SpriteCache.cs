/*
 * Loads each Resources sprite path once and returns the cached sprite on later calls.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprites loaded from Resources, each loaded once.
/// </summary>
public class SpriteCache
{
    public static readonly SpriteCache Instance = new SpriteCache();

    private Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>();

    public Sprite LoadSprite(string path)
    {
        Sprite sprite;
        if (!m_Sprites.TryGetValue(path, out sprite))
        {
            sprite = Resources.Load<Sprite>(path);
            // A missing sprite is stored as null, so its path is not tried again.
            m_Sprites.Add(path, sprite);
        }
        return sprite;
    }
}
