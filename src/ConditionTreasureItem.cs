/*
 * Shows one treasure condition. Only after the player has obtained the treasure of the port that
 * owns this goods id does the icon become the goods sprite at 80 by 80. The button opens the
 * treasure info screen for the goods id.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConditionTreasureItem : MonoBehaviour
{
    [SerializeField]
    private Image m_ImgIcon;

    [SerializeField]
    private Button m_BtnTreasure;

    private int m_GoodsId;

    private void Start()
    {
        m_BtnTreasure.onClick.AddListener(ShowDetailInfo);
    }

    private void ShowDetailInfo()
    {
        UIManager.Instance.ShowUI(EUIType.TREASURE_INFO_UI, m_GoodsId);
    }


    public void Initialize(int goodsId)
    {
        m_GoodsId = goodsId;
        int portId = ConfigLoader.Instance.RumourConfig.GetPortConfigByGoodsId(goodsId).id;
        bool hasGotTreasure = PortModel.Instance.HasGotTreasure(portId);
        if (hasGotTreasure)
        {
            m_ImgIcon.sprite = ConfigLoader.Instance.GoodsConfig.GetGoodsConfig(goodsId).Sprite;
            m_ImgIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
        }
    }
}
