using UnityEngine;

/// <summary>
/// Keeps a guide in the hover bar's GuideBar. Each second it shows the next guide that GuideModel
/// finds, and closes the shown one once its conditions complete (GuideBar pays its award) or let it
/// be skipped.
/// </summary>
public class GuideManager : HESingleton<GuideManager>
{
    private Guide m_CurrentGuide;
    private bool m_Shown;

    private void Start()
    {
        InvokeRepeating("CheckGuide", 1f, 1f);
    }

    public void ShowGuide(Guide guide)
    {
        m_CurrentGuide = guide;
        m_Shown = true;
        UIManager.Instance.HoverUI.ShowGuide(guide);
    }

    /// <summary>
    /// The guide stays current until its conditions complete, so it is neither shown nor paid again
    /// before.
    /// </summary>
    public void HideGuideWithComplete()
    {
        m_Shown = false;
        UIManager.Instance.HoverUI.HideGuide(true);
    }

    private void CheckGuide()
    {
        if (m_CurrentGuide == null)
        {
            Guide guide = GuideModel.Instance.FindNextAvalibleGuide();
            if (guide != null)
            {
                ShowGuide(guide);
            }
        }
        else if (GuideModel.Instance.IsGuideComplete(m_CurrentGuide))
        {
            if (m_Shown)
            {
                HideGuideWithComplete();
            }
            m_CurrentGuide = null;
        }
        else if (GuideModel.Instance.CanGuideSkip(m_CurrentGuide))
        {
            UIManager.Instance.HoverUI.HideGuide(false);
            m_CurrentGuide = null;
        }
    }
}
