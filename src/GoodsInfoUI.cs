/*
 * Fills a goods detail popup from a goods id passed as the first show argument. BeforeShowUI
 * validates and parses the id, then CreateGoodsDetailInfo looks up the goods, its port and that
 * port's area in the loaded configs. The real icon is shown only once the port's treasure has been
 * obtained, and the port name is shown either then or when a skill reveals the location.
 */
using UnityEngine;
using UnityEngine.UI;
using Voyage;

public class GoodsInfoUI : BaseUI
{
	[SerializeField]
	private Sprite m_DefaultGoodsIcon;
	[SerializeField]
	private Button m_BtnClose;
	[SerializeField]
	private Text m_TextArea;
	[SerializeField]
	private Text m_TextPort;
	[SerializeField]
	private Text m_TextType;
	[SerializeField]
	private Text m_TextName;
	[SerializeField]
	private Image m_ImageIcon;

	// Use this for initialization
	void Start ()
	{
		m_BtnClose.onClick.AddListener (()=>{HideUI();});
	}
	
	// Update is called once per frame
	void Update ()
	{
	}


	protected override void BeforeShowUI (params object[] args)
    {
		// On missing or non-numeric input the error is logged and every text and the icon keep
		// whatever the previous show left in them.
		if(args == null || args.Length == 0)
        {
			Debug.LogError ("parameter error......");
			return ;
		}
		int goodsId = 0;
		bool isParseSucess = int.TryParse(args[0].ToString() , out goodsId);
		if(!isParseSucess)
        {
			Debug.LogError ("parameter error......");
			return ;
		}
		CreateGoodsDetailInfo (goodsId);
    }

	private void CreateGoodsDetailInfo(int goodsId)
    {
		RumourConfig rumourConfig = ConfigLoader.Instance.RumourConfig;
		// The goods id leads to its port through the rumour config, and the port id then drives
		// the ownership check and the port and area lookups below.
		int portId = rumourConfig.GetPortConfigByGoodsId(goodsId).id;
		
        bool hasGot = PortModel.Instance.HasGotTreasure(portId);
		
		m_TextPort.gameObject.SetActive (hasGot || HESingleton<SkillManager>.Instance.ShowTreasureLocation());
		GoodsConfig goodsConfig = ConfigLoader.Instance.GoodsConfig;
        Goods goods = goodsConfig.GetGoodsConfig(goodsId);
		SinglePortConfig portConfig = ConfigLoader.Instance.PortConfig.GetPortConfig (portId);

		m_TextArea.text = ConfigLoader.Instance.AreaConfig.AreaList[portConfig.area].Name;
		m_TextName.text = goods.Name;
		m_TextPort.text = portConfig.Name;
		// The goods category builds the translation key; category 2, for example, gives
		// "treasure_type_desc_2".
		m_TextType.text = HESingleton<Localizatron>.Instance.Translate("treasure_type_desc_" + goods.category);
		
		if (hasGot)
		{
            m_ImageIcon.sprite = goods.Sprite;
            m_ImageIcon.SetNativeSize();
		}
        else
        {
			m_ImageIcon.sprite = m_DefaultGoodsIcon; 
			m_ImageIcon.SetNativeSize ();
		}
	}

}
