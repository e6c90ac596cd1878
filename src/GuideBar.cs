/*
 * Shows one guide at a time and runs animator bool changes through coroutines. It learns from
 * animator events when a show or hide has finished. A request that arrives while a guide is
 * animating in, or while another guide is on screen, is held in m_NeedShowGuide, and only the
 * latest one is kept. That guide opens once the current show or hide completes. On the
 * "GuideComplete" event the shown guide's coin and diamond awards are paid out at the check mark's
 * screen position.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GuideBar : MonoBehaviour
{
  [SerializeField] private Text m_DescText;
  [SerializeField] private Image m_CheckImg;
  [SerializeField] private Animator m_GuideAnimator;

  private Guide m_CurrentShownGuide = null;
  private Guide m_NeedShowGuide = null;
  /// <summary>
  /// True from the start of the show animation until its "ShowComplete" event arrives.
  /// </summary>
  private bool m_IsGuideShowing = false;
  private AnimatorEventDispatcher m_AnimatorDispatcher;
  private bool m_IsAnimatorSetBool;

  void Start()
  {
    m_AnimatorDispatcher = m_GuideAnimator.GetComponent<AnimatorEventDispatcher>();
    m_AnimatorDispatcher.AnimatorEvent += OnAnimatorEvent;
  }

  private void OnEnable()
  {
    ///保证打开的时候动画一定要从头播放
    if (m_CurrentShownGuide != null)
    {
      // The current guide is cleared before Open so that the same-guide check does not skip it,
      // and the show animation replays from the start.
      Guide guide = m_CurrentShownGuide;
      m_CurrentShownGuide = null;
      m_IsGuideShowing = false;
      Open(guide);
    }
  }

  private void OnDisable()
  {
    // Animator events will not arrive while disabled, so the showing flag is reset here to keep
    // later Open calls from being queued.
    m_IsGuideShowing = false;
  }

  public void Open(Guide guide)
  {
    // Opening the guide that is already shown does nothing.
    if (m_CurrentShownGuide == guide)
    {
      return;
    }
    if (!m_IsGuideShowing)
    {
      if (m_CurrentShownGuide != null)
      {
        m_NeedShowGuide = guide;
        // Another guide is on screen: the new one waits, and the "HideComplete" event opens it
        // after this close.
        Close(true);
      }
      else
      {
        m_IsGuideShowing = true;
        m_CurrentShownGuide = guide;
        SetGuideAnimatorBool("Show", true);
        m_DescText.text = guide.desc;
      }
    }
    else
    {
      m_NeedShowGuide = guide;
    }
  }

  public void Close(bool complete)
  {
    SetGuideAnimatorBool("Complete", complete);
    SetGuideAnimatorBool("Show", false);
  }
  
  private void SetGuideAnimatorBool(string name, bool value)
  {
    // While inactive in the hierarchy no coroutine can run, so the bool change is dropped.
    if (gameObject.activeInHierarchy)
    {
      StartCoroutine(SetAnimatorBool(m_GuideAnimator, name, value));
    }
  }
  private IEnumerator SetAnimatorBool(Animator target, string name, bool value)
  {
    // Waits frame by frame until the animator is initialized, because setting a parameter before
    // that would not take effect.
    while (!target.isInitialized)
    {
      yield return new WaitForEndOfFrame();
    }
    target.SetBool(name, value);
  }
  private void OnAnimatorEvent(string eventName)
  {
    if (eventName == "ShowComplete")
    {
      m_IsGuideShowing = false;
      if (m_NeedShowGuide != null)
      {
        Guide guide = m_NeedShowGuide;
        m_NeedShowGuide = null;
        // The queued guide goes through Open again, so if a guide is still on screen it is closed
        // first.
        Open(guide);
      }
    }
    else if (eventName == "HideComplete")
    {
      m_CurrentShownGuide = null;
      if (m_NeedShowGuide != null)
      {
        Guide guide = m_NeedShowGuide;
        m_NeedShowGuide = null;
        Open(guide);
      }
    }
    else if (eventName == "GuideComplete" && m_CurrentShownGuide != null)
    {
      Vector3 pos = CameraManager.Instance.WorldToScreenPointInMapCamera(m_CheckImg.transform.position);

      // Each award is paid only if positive, e.g. awardCoin 50 with awardDiamond 0 grants cash and
      // plays one effect.
      if (m_CurrentShownGuide.awardCoin > 0)
      {
        UserInfoModel.Instance.AddCash(m_CurrentShownGuide.awardCoin);
        CoinDiamondAniController.Instance.PlayGetCoinDiamondEffect(pos, true, m_CurrentShownGuide.awardCoin);
      }

      if (m_CurrentShownGuide.awardDiamond > 0)
      {
        UserInfoModel.Instance.AddDiamonds(m_CurrentShownGuide.awardDiamond);
        CoinDiamondAniController.Instance.PlayGetCoinDiamondEffect(pos, false, m_CurrentShownGuide.awardDiamond);
      }
    }
  }
}
