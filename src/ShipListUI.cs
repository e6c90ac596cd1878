/*
 * Each time this screen is about to show, it hides the shared background and shows the nested
 * ShipList, which it also exposes to other code.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShipListUI : BaseUI
{
    [SerializeField]
    private ShipList m_ShipList;

    public ShipList ShipList
    {
        get
        {
            return m_ShipList;
        }
    }

    protected override void BeforeShowUI(params object[] args)
    {
        HESingleton<BackgroundController>.Instance.HideBackground();
        m_ShipList.ShowUI();
    }
}
