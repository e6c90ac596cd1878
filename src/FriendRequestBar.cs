/*
 * Slides an invite prompt in or out through the animator's "Show" bool, and its button opens the
 * invite list.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendRequestBar : MonoBehaviour
{
  [SerializeField] private Button m_InviteBtn;
  [SerializeField] private Animator m_BarAnimator;

  void Start()
  {
    m_InviteBtn.onClick.AddListener(() =>
    {
      UIManager.Instance.ShowUI(EUIType.INVITE_LIST_UI);
    });
  }

  public void Open()
  {
    m_BarAnimator.SetBool("Show", true);
  }

  public void Close()
  {
    m_BarAnimator.SetBool("Show", false);
  }
}
