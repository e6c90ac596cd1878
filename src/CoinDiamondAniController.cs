/*
 * Spawns flying icons for coin, diamond or prestige gains. It converts a screen point into a
 * UI-camera world point and creates up to ten prefab copies there under this transform. Each copy
 * gets a Coin component that flies it to the matching target with a start delay and a sound. Icons
 * are staggered 0.15 s apart, so the fourth one starts after 0.45 s.
 */
using UnityEngine;

public class CoinDiamondAniController : HESingleton<CoinDiamondAniController>
{
    /// <summary>
    /// Caps only the visual icon count, not the amount gained. A gain of 240 still shows 10 icons.
    /// </summary>
    private const int MAX_FLY_NUM = 10;

    [SerializeField] private Camera m_Camera;
    [SerializeField] private Transform m_CoinPrefab;
    [SerializeField] private Transform m_DiamondPrefab;
    [SerializeField] private Transform m_PrestigePrefab;
    [SerializeField] private Transform m_CoinTarget;
    [SerializeField] private Transform m_DiamondTarget;
    [SerializeField] private Transform m_PrestigeTarget;

    public void PlayGetPrestigeAnimation(Vector3 screenPoint, float num = 0)
    {
        var worldPoint = CameraManager.Instance.ScreenToWorldPointInUICamera(screenPoint);
        // Z is zeroed so every icon starts on the UI plane.
        worldPoint.z = 0;
        // The amount is rounded to an icon count. Values below 0.5, or negative values, spawn
        // nothing because the loop never runs.
        var flyNum = Mathf.RoundToInt(num);
        flyNum = flyNum > MAX_FLY_NUM ? MAX_FLY_NUM : flyNum;
        for (var i = 1; i <= flyNum; i++)
        {
            var instance = Instantiate(m_PrestigePrefab) as RectTransform;
            instance.SetParent(this.transform, false);
            instance.position = worldPoint;

            // Icon i waits 0.15 × (i − 1) seconds, so the first icon leaves immediately.
            FlyToTarget(instance, EResourceType.PRESTIGE, 0.15f * (i - 1));
        }
    }

    public void PlayGetCoinDiamondEffect(Vector3 screenPoint, bool isCoin = true, float num = 0)
    {
        var worldPoint = CameraManager.Instance.ScreenToWorldPointInUICamera(screenPoint);
        worldPoint.z = 0;
        var flyNum = Mathf.RoundToInt(num);
        flyNum = flyNum > MAX_FLY_NUM ? MAX_FLY_NUM : flyNum;
        for (var i = 1; i <= flyNum; i++)
        {
            var prefab = isCoin ? m_CoinPrefab : m_DiamondPrefab;
            var instance = Instantiate(prefab) as RectTransform;
            instance.SetParent(this.transform, false);
            instance.position = worldPoint;

            FlyToTarget(instance, isCoin ? EResourceType.COIN : EResourceType.DIAMOND, 0.15f * (i - 1));
        }
    }

    /// <summary>
    /// Adds the Coin mover at runtime and starts it from the position just assigned. For a type
    /// outside the three cases, endPosition stays Vector3.zero and sound keeps its default.
    /// </summary>
    private void FlyToTarget(Transform source, EResourceType type, float delay)
    {
        var coin = source.gameObject.AddComponent<Coin>();
        coin.startPosition = source.position;
        coin.delay = delay;
        switch (type)
        {
            case EResourceType.COIN:
                coin.sound = NormalSoundType.ReciveGold;
                coin.endPosition = m_CoinTarget.position;
                break;

            case EResourceType.DIAMOND:
                coin.sound = NormalSoundType.ReciveCrystal;
                coin.endPosition = m_DiamondTarget.position;
                break;

            case EResourceType.PRESTIGE:
                coin.sound = NormalSoundType.RecivePrestige;
                coin.endPosition = m_PrestigeTarget.position;
                break;
        }
    }
}
