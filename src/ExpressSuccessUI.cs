/*
 * Announces the profit of a finished sailing and hands collection to NormalSailing when the player
 * confirms.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExpressSuccessUI : BaseUI
{
  [SerializeField] private Text m_NumText;           //获得金币数值
  [SerializeField] private Button m_BtnOK;
  [SerializeField] private NormalSailing m_NormalSailing;
  
  private void Start()
  {
    m_BtnOK.onClick.AddListener(OnConfirmClick);
  }

  private void OnConfirmClick()
  {
    m_NormalSailing.CollectProfit(m_BtnOK.transform.position);
    HideUI();
  }
  protected override void BeforeShowUI(params object[] args)
  {
    // Unboxing cast: args[0] must be a boxed float, and a boxed int or double throws
    // InvalidCastException.
    float profit = (float)args[0];
    m_NumText.text = VoyageTools.GetFormatNum(profit);
  }

  public RectTransform GetOKBtnRectTransform()
  {
    if (m_BtnOK == null)
    {
      return null;
    }
    return m_BtnOK.GetComponent<RectTransform>();
  }

}
