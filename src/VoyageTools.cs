using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class VoyageTools
{
    private static readonly string[] NUM_UNITS = new string[] { "", "K", "M", "B", "T" };

    public static void ActiveChildren(this Transform parent, bool active)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            parent.GetChild(i).gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Destroys every child at the end of the frame.
    /// </summary>
    public static void ClearChildren(this Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            UnityEngine.Object.Destroy(parent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Destroys every child now, so new children can be added in the same frame.
    /// </summary>
    public static void ClearChildrenImmediate(this Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.DestroyImmediate(parent.GetChild(i).gameObject);
        }
    }

    public static void SetGameObjectActive(GameObject target, bool active)
    {
        target.SetActive(active);
    }

    public static void SetButtonInteractable(Button button, bool interactable)
    {
        button.interactable = interactable;
    }

    /// <summary>
    /// Sets the alpha of every graphic under target to from, then fades it to to in time seconds.
    /// </summary>
    public static void ObjectFadeInOut(Transform target, float from, float to, float time)
    {
        foreach (Graphic graphic in target.GetComponentsInChildren<Graphic>())
        {
            Color color = graphic.color;
            color.a = from;
            graphic.color = color;
            color.a = to;
            graphic.DOColor(color, time);
        }
    }

    /// <summary>
    /// "ff9a16" or "33EDFFFF" (RRGGBB or RRGGBBAA, an optional leading #) as a Color.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        hex = hex.TrimStart('#');
        uint value = Convert.ToUInt32(hex, 16);
        if (hex.Length <= 6)
        {
            value = (value << 8) | 0xff;
        }
        return new Color((value >> 24) / 255f, ((value >> 16) & 0xff) / 255f, ((value >> 8) & 0xff) / 255f, (value & 0xff) / 255f);
    }

    /// <summary>
    /// A whole number; from a thousand on, shortened with K, M, B, T and two decimals (12.35K),
    /// unless fullNumber asks for every digit (a price in diamonds).
    /// </summary>
    public static string GetFormatNum(double num, bool fullNumber = false)
    {
        int unit = 0;
        while (!fullNumber && Math.Abs(num) >= 1000 && unit < NUM_UNITS.Length - 1)
        {
            num /= 1000;
            unit++;
        }
        return unit == 0 ? Math.Floor(num).ToString("0") : (Math.Floor((decimal)num * 100) / 100).ToString("0.##") + NUM_UNITS[unit];
    }

    /// <summary>
    /// Diamonds that finish the remaining sail time at once: one for each minute begun.
    /// </summary>
    public static long CalaulateDiamondsCost(long remainSailTime)
    {
        return (remainSailTime + 59999) / 60000;
    }
}
