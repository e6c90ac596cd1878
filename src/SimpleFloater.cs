/*
 * A tappable floating view. It caches its RectTransform, forwards tap listeners and the
 * interactable flag to one Button, and shows or hides child objects by index.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SimpleFloater : MonoBehaviour
{
    [SerializeField] private Button m_Button;

    public GameObject[] m_GameObjects;

    private RectTransform m_transform;
    /// <summary>
    /// The cast is done once and cached for later calls.
    /// </summary>
    public RectTransform RectTransform
    {
        get
        {
            if (m_transform == null)
            {
                m_transform = transform as RectTransform;
            }
            return m_transform;
        }
    }
    public bool Interactable
    {
        get { return m_Button.interactable; }
        set { m_Button.interactable = value; }
    }

    public void AddTapCall(UnityAction call)
    {
        m_Button.onClick.AddListener(call);
    }
    /// <summary>
    /// Removal matches by delegate equality, so passing the same method group used with AddTapCall
    /// removes that listener.
    /// </summary>
    public void RemoveTapCall(UnityAction call)
    {
        m_Button.onClick.RemoveListener(call);
    }
    public void RemoveAllTapCall()
    {
        m_Button.onClick.RemoveAllListeners();
    }

    public void ChangeActiveTrue(int[] indexAry)
    {
        for (int i = 0; i < indexAry.Length; i++)
        {
            int index = indexAry[i];
            // Indices at or beyond the array length are skipped.
            if (m_GameObjects.Length > index)
            {
                m_GameObjects[index].SetActive(true);
            }
        }
    }
    public void ChangeActiveFalse(int[] indexAry)
    {
        for (int i = 0; i < indexAry.Length; i++)
        {
            int index = indexAry[i];
            if (m_GameObjects.Length > index)
            {
                m_GameObjects[index].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Activation runs before deactivation, so an index listed in both arrays ends up inactive.
    /// </summary>
    public void ChangeActive(int[] visibleIndex, int[] invisibleIndex)
    {
        ChangeActiveTrue(visibleIndex);
        ChangeActiveFalse(invisibleIndex);
    }
}
