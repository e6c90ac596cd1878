using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an award of diamonds (the diamond island's, the daily skill's) and pays it on the accept
/// button, once, before the listeners learn that "BtnAccept" was pressed.
/// </summary>
public class CoinOrDiamondAwardPopWindow : BaseUI
{
    [SerializeField] private Text[] m_Texts;
    [SerializeField] private Image[] m_ElementIcons;
    [SerializeField] private Text[] m_ElementNums;
    [SerializeField] private Button m_BtnAccept;

    private Dictionary<int, long> m_Diamonds = new Dictionary<int, long>();
    private bool m_FromBox;
    private Action<string> m_BtnClickListener;

    private void Start()
    {
        m_BtnAccept.onClick.AddListener(() =>
        {
            HideUI();
            PayAward();
            Action<string> listener = m_BtnClickListener;
            m_BtnClickListener = null;
            if (listener != null)
            {
                listener("BtnAccept");
            }
        });
    }

    /// <summary>
    /// isKey: the text is a string key to translate.
    /// </summary>
    public void DisplayText(int index, string text, bool isKey)
    {
        m_Texts[index].text = isKey ? HESingleton<Localizatron>.Instance.Translate(text) : text;
    }

    /// <summary>
    /// Shows num diamonds on the element at index, with the sprite when one is given; fromBox
    /// counts them in the day's diamonds from boxes and islands.
    /// </summary>
    public void DisplayElement(Sprite sprite, int index, long num, bool fromBox)
    {
        if (sprite != null)
        {
            m_ElementIcons[index].sprite = sprite;
        }
        m_ElementNums[index].text = VoyageTools.GetFormatNum(num);
        m_Diamonds[index] = num;
        m_FromBox = fromBox;
    }

    public void AddBtnClickListener(Action<string> listener)
    {
        m_BtnClickListener += listener;
    }

    private void PayAward()
    {
        long diamonds = 0;
        foreach (long num in m_Diamonds.Values)
        {
            diamonds += num;
        }
        // Cleared before paying, so the award is paid once.
        m_Diamonds.Clear();
        if (diamonds <= 0)
        {
            return;
        }
        UserInfoModel.Instance.AddDiamonds(diamonds, true, m_FromBox);
        Vector3 startPos = HESingleton<CameraManager>.Instance.WorldToScreenPointInUICamera(m_BtnAccept.transform.position);
        HESingleton<CoinDiamondAniController>.Instance.PlayGetCoinDiamondEffect(startPos, false, diamonds);
    }
}
