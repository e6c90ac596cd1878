/*
 * Drives the sailing background: it tweens the ocean wave Animator's speed, blends a two-colour
 * background material toward a preset for the time of day, and carries registered UI rects along
 * with the waves. Each frame, Update first moves the registered rects, then copies the shared
 * colour array into the material. Floaters move by the distance a wave image travelled since the
 * last frame. When one reaches the wave's largest X it is dropped and its callback runs. Colours
 * change only after ShowBackground has fetched the material and started the colour tweens, which
 * write into the static array.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BackgroundController : HESingleton<BackgroundController>
{
    #region Ocean Speed

    [SerializeField] private GameObject m_Background;

    [SerializeField] private Animator m_OceanMoveAnimator;

    /// <summary>
    /// Holds the running speed tween so that a new request can kill it, leaving only one tween
    /// writing the Animator's Speed parameter.
    /// </summary>
    private Tween m_OceanMoveTween;

    #endregion Ocean Speed

    #region Background Color

    private Material m_BgMaterial;
    /// <summary>
    /// Shader property IDs are cached once in Awake, so Update does not look the property names up
    /// every frame.
    /// </summary>
    private static int m_ShaderColor1NameID;
    private static int m_ShaderColor2NameID;
    /// <summary>
    /// Each preset is a pair. Element 1 feeds _Color1 and element 0 feeds _Color2, through the
    /// getters and setters below.
    /// </summary>
    private static Color[] m_BgColorMorning = new Color[] { VoyageTools.HexToColor("ffebb0"), VoyageTools.HexToColor("1bd1ff") };
    private static Color[] m_BgColorNoon = new Color[] { VoyageTools.HexToColor("56fff9"), VoyageTools.HexToColor("06a6f0") };
    private static Color[] m_BgColorNight = new Color[] { VoyageTools.HexToColor("3e0a35"), VoyageTools.HexToColor("046a99") };

    /// <summary>
    /// The working colours are shared by every instance because the array is static. The colour
    /// tweens write into it, and Update copies it into the material.
    /// </summary>
    private static Color[] m_currentBgColor = new Color[] { Color.white, Color.white };

    #endregion Background Color

    #region Common

    private void Awake()
    {
        m_ShaderColor1NameID = Shader.PropertyToID("_Color1");
        m_ShaderColor2NameID = Shader.PropertyToID("_Color2");
    }

    /// <summary>
    /// Squares the requested value before tweening to it over one second. For example, speed 2
    /// tweens the Speed parameter from its current value to 4. The previous tween is killed first
    /// so that two tweens never write the parameter at once.
    /// </summary>
    public void SetOceanSpeed(float speed)
    {
        if (m_OceanMoveTween != null)
        {
            m_OceanMoveTween.Kill();
            m_OceanMoveTween = null;
        }
        m_OceanMoveTween = DOTween.To(OceanMoveSpeedGetter, OceanMoveSpeedSetter, speed * speed, 1);
    }

    /// <summary>
    /// The tween reads the Animator's current Speed here, so each new tween starts from wherever
    /// the last one left off.
    /// </summary>
    private float OceanMoveSpeedGetter()
    {
        return m_OceanMoveAnimator.GetFloat("Speed");
    }

    private void OceanMoveSpeedSetter(float value)
    {
        // Writes are skipped while the Animator is not initialized. The tween keeps running, and
        // writing resumes on later frames.
        if (m_OceanMoveAnimator.isInitialized)
        {
            m_OceanMoveAnimator.SetFloat("Speed", value);
        }
    }

    public void HideBackground()
    {
        m_Background.SetActive(false);
        m_OceanMoveAnimator.gameObject.SetActive(false);
    }

    public void ShowBackground()
    {
        m_Background.SetActive(true);
        m_OceanMoveAnimator.gameObject.SetActive(true);
        // The time period is checked again each time the background is shown, so reopening it
        // after a period change starts a new blend.
        TweenBackGroundColor();
    }

    /// <summary>
    /// Floaters are moved before the material work because the early return below skips only the
    /// colour updates.
    /// </summary>
    private void Update()
    {
        CalculateSpeed();
        // The material stays null until the first ShowBackground call. Until then, no colour is
        // written.
        if (!m_BgMaterial) { return; }
        m_BgMaterial.SetColor(m_ShaderColor1NameID, Color1Getter());
        m_BgMaterial.SetColor(m_ShaderColor2NameID, Color2Getter());
    }

    private void TweenBackGroundColor()
    {
        if (m_BgMaterial == null)
        {
            // The material is fetched once from the background Image and then reused.
            m_BgMaterial = m_Background.GetComponent<Image>().material;
        }
        // The morning value is only a starting value. The switch always replaces it, and every
        // period other than MORNING or NOON gets the night preset.
        Color[] targetColor = m_BgColorMorning;
        ETimePeriodType type = CommonFunc.CurrentTimePeriod();
        switch (type)
        {
            case ETimePeriodType.MORNING:
                targetColor = m_BgColorMorning;
                break;

            case ETimePeriodType.NOON:
                targetColor = m_BgColorNoon;
                break;

            default:
                targetColor = m_BgColorNight;
                break;
        }
        // This compares the colours, so the tween starts only when the period changes.
        if (m_currentBgColor[0] != targetColor[0] || m_currentBgColor[1] != targetColor[1])
        {
            // The tweens blend the current colours toward the chosen preset over five seconds.
            DOTween.To(Color1Getter, Color1Setter, targetColor[1], 5);
            // Neither tween is stored, so both run to completion on their own.
            DOTween.To(Color2Getter, Color2Setter, targetColor[0], 5);
        }
    }

    /// <summary>
    /// Color1 maps to slot 1 and Color2 maps to slot 0, so a preset's second element goes to
    /// _Color1.
    /// </summary>
    private Color Color1Getter()
    {
        return m_currentBgColor[1];
    }

    private void Color1Setter(Color value)
    {
        m_currentBgColor[1] = value;
    }

    private Color Color2Getter()
    {
        return m_currentBgColor[0];
    }

    private void Color2Setter(Color value)
    {
        m_currentBgColor[0] = value;
    }

    #endregion Common

    #region Managing Speed

    /// <summary>
    /// Pairs a rect carried by the waves with the callback to invoke when the rect reaches the
    /// wave's maximum X.
    /// </summary>
    private class Floater
    {
        private RectTransform m_rect;
        private UnityAction<RectTransform> m_action;

        public Floater(RectTransform rect, UnityAction<RectTransform> action)
        {
            m_rect = rect;
            m_action = action;
        }

        public RectTransform rectTransform
        {
            get { return m_rect; }
        }

        public UnityAction<RectTransform> action
        {
            get { return m_action; }
        }
    }

    /// <summary>
    /// The wave image used as a speed reference. The min and max fields record the extreme X
    /// positions seen, and their span is used to unwrap a jump back when the wave loops.
    /// </summary>
    private RectTransform m_SpeedWatcher;
    private float m_SpeedWatcherMinX;
    private float m_SpeedWatcherMaxX;
    private float m_LastWatcherX;
    private List<Floater> m_FloaterList;

    /// <summary>
    /// The first call that finds the watcher only seeds min, max and last X from its position, so
    /// floaters move from the next frame onward. Example: min 0, max 1000, last X 980 and current X
    /// 20 give dis = 20 − 980 = −960, then −960 + 1000 = 40 units of travel.
    /// </summary>
    private void CalculateSpeed()
    {
        if (m_SpeedWatcher == null)
        {
            // If the child is not found, the search is repeated on every frame until it appears.
            var target = m_OceanMoveAnimator.transform.Find("ImgWave01");
            if (target == null)
            {
                return;
            }
            m_SpeedWatcher = target as RectTransform;
            m_SpeedWatcherMinX = m_SpeedWatcher.anchoredPosition.x;
            m_SpeedWatcherMaxX = m_SpeedWatcher.anchoredPosition.x;
            m_LastWatcherX = m_SpeedWatcher.anchoredPosition.x;
        }
        else
        {
            var currentX = m_SpeedWatcher.anchoredPosition.x;
            m_SpeedWatcherMinX = Mathf.Min(currentX, m_SpeedWatcherMinX);
            m_SpeedWatcherMaxX = Mathf.Max(currentX, m_SpeedWatcherMaxX);

            if (m_FloaterList != null && m_FloaterList.Count > 0)
            {
                var dis = currentX - m_LastWatcherX;
                if (dis < 0)
                {
                    dis += m_SpeedWatcherMaxX - m_SpeedWatcherMinX;
                }
                var floater = default(Floater);
                // The loop runs backward, and each entry is removed before its callback runs. A
                // callback can therefore unregister or re-register a rect without meeting a stale
                // entry, and anything appended does not disturb the indices still to be visited.
                for (var j = m_FloaterList.Count - 1; j >= 0; j--)
                {
                    floater = m_FloaterList[j];
                    // A floater whose next position would reach the largest X seen is not moved
                    // any further and is handed to its callback instead.
                    if (floater.rectTransform.anchoredPosition.x + dis >= m_SpeedWatcherMaxX)
                    {
                        m_FloaterList.Remove(floater);
                        floater.action.Invoke(floater.rectTransform);
                    }
                    else
                    {
                        floater.rectTransform.anchoredPosition = new Vector2(floater.rectTransform.anchoredPosition.x + dis, floater.rectTransform.anchoredPosition.y);
                    }
                }
            }
            m_LastWatcherX = currentX;
        }
    }

    /// <summary>
    /// A rect that is already registered is ignored, and its callback is not replaced. A new rect
    /// is placed at the smallest X seen, keeping its Y. That X is 0 if the watcher has not been
    /// found yet.
    /// </summary>
    public void ManageTransformWithWave(RectTransform rect, UnityAction<RectTransform> callback)
    {
        if (m_FloaterList == null)
        {
            m_FloaterList = new List<Floater>();
        }
        for (int i = 0; i < m_FloaterList.Count; i++)
        {
            if (m_FloaterList[i].rectTransform == rect)
            {
                return;
            }
        }
        var pos = rect.anchoredPosition;
        rect.anchoredPosition = new Vector2(m_SpeedWatcherMinX, pos.y);
        m_FloaterList.Add(new Floater(rect, callback));
    }

    /// <summary>
    /// Does nothing when the rect is not registered or the list has not been created.
    /// </summary>
    public void UnManagerTransformWithWave(RectTransform rect)
    {
        if (m_FloaterList != null && m_FloaterList.Count > 0)
        {
            for (int i = 0; i < m_FloaterList.Count; i++)
            {
                if (m_FloaterList[i].rectTransform == rect)
                {
                    m_FloaterList.RemoveAt(i);
                }
            }
        }
    }

    #endregion Managing Speed
}
