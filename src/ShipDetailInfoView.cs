/*
 * Expandable ship detail panel. Open records the ship id and activates the panel, Close only
 * deactivates it, and the last id stays readable after closing.
 */
using UnityEngine;
using UnityEngine.UI;
public class ShipDetailInfoView : MonoBehaviour {
	[SerializeField]
	private RectTransform m_ThirdConditionRect;

	private int m_ShipId;
	public int ShipId{
		get{ return m_ShipId; }
	}

	public void Open(int shipId){
        m_ShipId = shipId;
		gameObject.SetActive (true);
	}

	public void Close(){
		gameObject.SetActive (false);
	}

	new public RectTransform GetThirdConditionRect(){
		return m_ThirdConditionRect;
	}
}
