/*
 * Keeps the flag that decides whether the ship starts or finishes exploring. The flag arrives as
 * the first show argument, and ChangeUI acts on it.
 */
using System;

using UnityEngine;

using Random = UnityEngine.Random;

public class ExploreUI : BaseUI
{
  private int m_CurrentPortId;
  private string m_Flag;

  protected override void BeforeShowUI(params object[] args)
  {
    // With no arguments the previous flag is kept.
    if (args == null || args.Length == 0)
    {
      return;
    }
    m_Flag = args[0].ToString();
  }

  private void ChangeUI()
  {
    // Any flag other than these two strings changes nothing.
    if (m_Flag == "EnterExploring")
    {
      m_CurrentPortId = MainShipModel.Instance.MainShipInfo.CurrentPort;
      SinglePortConfig portConfig = ConfigLoader.Instance.PortConfig.GetPortConfig(m_CurrentPortId);
      Rumour rumor = ConfigLoader.Instance.RumourConfig.GetRumourConfig(portConfig.rumourId);
      // The route is picked at random from the current port's rumour each time exploring starts.
      MainShipModel.Instance.StartExplore(rumor.GetRandomWay());
      UIManager.Instance.MainUI.MainShipStatusChange(EShipStatus.EXPLORING, m_Flag);
    }
    else if (m_Flag == "LeaveExploring")
    {
      MainShipModel.Instance.ExploreComplete();
      UIManager.Instance.MainUI.MainShipStatusChange(EShipStatus.IDLE, m_Flag);
    }
  }
  
  private void HideSelf()
  {
    HideUI();
  }

  public bool IsOpen()
  {
    return gameObject.activeSelf;
  }
}
