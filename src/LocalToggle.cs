/*
 * Renders an on/off state onto a button's children: Toggle swaps the frame and icon sprites
 * between the serialized on and off values, resizes the icon to its sprite, and writes the tip in
 * the on or off colour. It expects children named ImageBgFrame, ImageIcon and Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalToggle : MonoBehaviour
{
    [SerializeField]
    private Sprite m_OnImage;

    [SerializeField]
    private Sprite m_OffImage;

    [SerializeField]
    private Sprite m_OnBgFrame;

    [SerializeField]
    private Sprite m_OffBgFrame;

    [SerializeField]
    private Color m_OnColor;

    [SerializeField]
    private Color m_OffColor;

    public void Toggle(bool open, string tip)
    {
        transform.Find("ImageBgFrame").GetComponent<Image>().sprite = open ? m_OnBgFrame : m_OffBgFrame;
        transform.Find("ImageIcon").GetComponent<Image>().sprite = open ? m_OnImage : m_OffImage;
        transform.Find("ImageIcon").GetComponent<Image>().SetNativeSize();
        transform.Find("Text").GetComponent<Text>().text = tip;
        transform.Find("Text").GetComponent<Text>().color = open ? m_OnColor : m_OffColor;
    }
}
