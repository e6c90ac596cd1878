using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message with an accept button and, when asked for, a share button. The listeners learn the
/// name of the button pressed ("BtnAccept" or "BtnShare") and are dropped after it.
/// </summary>
public class SimplePopWindow : BaseUI
{
    [SerializeField] private Text[] m_Texts;
    [SerializeField] private Button m_BtnShare;
    [SerializeField] private Button m_BtnAccept;

    private Action<string> m_BtnClickListener;

    private void Start()
    {
        m_BtnShare.onClick.AddListener(() => OnBtnClick("BtnShare"));
        m_BtnAccept.onClick.AddListener(() => OnBtnClick("BtnAccept"));
    }

    /// <summary>
    /// Puts the texts into the text fields from index on.
    /// </summary>
    public void DisplayText(string[] texts, int index, bool share)
    {
        for (int i = 0; i < texts.Length; i++)
        {
            m_Texts[index + i].text = texts[i];
        }
        VoyageTools.SetGameObjectActive(m_BtnShare.gameObject, share);
    }

    public void AddBtnClickListener(Action<string> listener)
    {
        m_BtnClickListener += listener;
    }

    private void OnBtnClick(string btnName)
    {
        HideUI();
        Action<string> listener = m_BtnClickListener;
        m_BtnClickListener = null;
        if (listener != null)
        {
            listener(btnName);
        }
    }
}
