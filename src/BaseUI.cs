/*
 * Base for popup panels: ShowUI and HideUI run the subclass hooks around an optional slide or
 * scale tween, a shared dimming mask and the map. Both first end any running tween and restore the
 * saved anchored position, then return early if the object is already in the wanted state, so
 * repeated calls are ignored. The mask is counted across all instances through a static counter,
 * so it fades out only when the last masked panel hides. HideUINow skips the closing animation;
 * HideUI plays the one matching the open type.
 */
using DG.Tweening;
using System;
using UnityEngine;

public enum EUIOpenType
{
    NONE,
    FROM_CENTER,
    FROM_TOP,
    FROM_BOTTOM,
}

public abstract class BaseUI : MonoBehaviour,com.shephertz.app42.paas.sdk.csharp.App42CallBack
{
    [SerializeField]
    private EUIOpenType m_OpenType = EUIOpenType.NONE;
    [SerializeField]
    private bool m_MapRequired = false;
    [SerializeField]
    private bool m_IsMapUI = false;
    [SerializeField]
    private bool m_MaskRequired = false;
    [SerializeField]
    private bool m_ShowAlone = false;
    [SerializeField]
    private float m_OpenTime = 0.2f;

    /// <summary>
    /// Number of shown panels that need the mask; each ShowMask adds one and each HideMask removes
    /// one, shared by all subclasses.
    /// </summary>
    private static int NEED_MASK_UI_COUNT = 0;

    /// <summary>
    /// Captured once in Init; every show and hide resets to it, and the slide tweens start or end
    /// relative to it.
    /// </summary>
    private Vector2 m_AnchoredPosition;
    protected RectTransform m_Transform;
    protected bool InAnimation = false;
    protected bool m_Inited = false;
    protected object[] m_AfterShowUIArgs;
    public bool ShowAlone
    {
        get { return m_ShowAlone; }
    }

    public static int GetMaskCountInStage()
    {
        return NEED_MASK_UI_COUNT;
    }

    protected virtual void BeforeShowUI(params object[] args) { }
    /// <summary>
    /// Parameterless overload so Invoke can call it by name after a delay; it forwards the args
    /// stored by ShowUI and clears them.
    /// </summary>
    protected virtual void AfterShowUI()
    {
        AfterShowUI(m_AfterShowUIArgs);
        m_AfterShowUIArgs = null;
    }
    protected virtual void AfterShowUI(params object[] args) { }
    protected virtual void BeforeHideUI(params object[] args) { }
    protected virtual void AfterHideUI(params object[] args) { }

    /// <summary>
    /// Runs once, on the first ShowUI or HideUI call, so the recorded position is whatever the
    /// layout had at that moment.
    /// </summary>
    private void Init()
    {
        if (m_Inited)
            return;

        m_Transform = this.gameObject.GetComponent<RectTransform>();
        m_AnchoredPosition = m_Transform.anchoredPosition;

        m_Inited = true;
    }

    public void ChangeUIOpenType(EUIOpenType type)
    {
        m_OpenType = type;
    }

    public void ShowUI(params object[] args)
    {
        Init();

        // Ends any running tween on this transform at its final value before the position is
        // reset.
        m_Transform.DOComplete(false);

        m_Transform.anchoredPosition = m_AnchoredPosition;

        // Already shown: nothing else runs, so the hooks, mask count and map are not applied
        // twice.
        if (this.gameObject.activeInHierarchy)
            return;

        BeforeShowUI(args);

        ShowMask();

        ShowMap();

        switch (m_OpenType)
        {
            case EUIOpenType.FROM_BOTTOM:
                PopInFromButtom(args);
                break;
            case EUIOpenType.FROM_CENTER:
                PopInFromCenter(args);
                break;
            case EUIOpenType.FROM_TOP:
                PopInFromTop(args);
                break;
            default:
                this.gameObject.SetActive(true);
                m_AfterShowUIArgs = args;
                // No animation: the object is active at once and AfterShowUI runs by name after
                // 0.02 seconds, reading m_AfterShowUIArgs.
                Invoke("AfterShowUI", 0.02f);
                break;
        }
    }

    public void HideUINow(params object[] args)
    {
        Init();

        m_Transform.DOComplete(false);

        m_Transform.anchoredPosition = m_AnchoredPosition;

        // Already hidden: returns before BeforeHideUI and HideMask, so the shared mask count drops
        // only for a panel that is shown.
        if (!this.gameObject.activeInHierarchy)
            return;

        BeforeHideUI(args);

        HideMask();

        HideMap();

        Hide();
    }

    public void HideUI(params object[] args)
    {
        Init();

        m_Transform.DOComplete(false);

        m_Transform.anchoredPosition = m_AnchoredPosition;

        if (!this.gameObject.activeInHierarchy)
            return;

        BeforeHideUI(args);

        HideMask();

        HideMap();

        switch (m_OpenType)
        {
            case EUIOpenType.FROM_BOTTOM:
                PopOutToButtom();
                break;
            case EUIOpenType.FROM_CENTER:
                PopOutFromCenter();
                break;
            case EUIOpenType.FROM_TOP:
                PopOutToTop();
                break;
            default:
                Hide();
                break;
        }
    }

    /// <summary>
    /// Last step of every hide path; AfterHideUI gets no arguments, so hide args reach only
    /// BeforeHideUI.
    /// </summary>
    private void Hide()
    {
        InAnimation = false;

        this.gameObject.SetActive(false);

        AfterHideUI();
    }

    public void PopInFromButtom(params object[] args)
    {
        InAnimation = true;

        // Starts one panel height below its resting y, e.g. rest at y 0 with height 400 gives y
        // -400, then tweens back up over m_OpenTime.
        m_Transform.anchoredPosition = new Vector2(m_AnchoredPosition.x, -m_Transform.rect.height);
        m_Transform.DOAnchorPos(m_AnchoredPosition, m_OpenTime).OnComplete(()=> {
            InAnimation = false;
            AfterShowUI(args);
        });

        this.gameObject.SetActive(true);
    }

    public void PopInFromTop(params object[] args)
    {
        InAnimation = true;

        m_Transform.anchoredPosition = new Vector2(m_AnchoredPosition.x, m_Transform.rect.height);
        m_Transform.DOAnchorPos(m_AnchoredPosition, m_OpenTime).OnComplete(() => {
            InAnimation = false;
            AfterShowUI(args);
        });

        this.gameObject.SetActive(true);
    }

    public void PopOutToTop()
    {
        InAnimation = true;

        m_Transform.DOAnchorPos(new Vector2(m_AnchoredPosition.x, m_Transform.rect.height), m_OpenTime).OnComplete(() => {
            InAnimation = false;
            Hide();
        });
    }

    public void PopOutToButtom()
    {
        InAnimation = true;

        m_Transform.DOAnchorPos(new Vector2(m_AnchoredPosition.x, -m_Transform.rect.height), m_OpenTime).OnComplete(() => {
            InAnimation = false;
            Hide();
        });
    }

    public void PopInFromCenter(params object[] args)
    {
        InAnimation = true;

        // Grows from zero scale to one; PopOutFromCenter shrinks back to zero, and each center
        // open sets zero again before tweening.
        m_Transform.localScale = Vector3.zero;
        m_Transform.DOScale(Vector3.one, m_OpenTime).OnComplete(() =>
        {
            InAnimation = false;
            AfterShowUI(args);
        });

        this.gameObject.SetActive(true);
    }

    public void PopOutFromCenter()
    {
        InAnimation = true;

        m_Transform.DOScale(Vector3.zero, m_OpenTime).OnComplete(() =>
        {
            InAnimation = false;
            Hide();
        });
    }

    private void ShowMap()
    {
        // A panel that is itself the map never toggles it; others do so only when they require it.
        if (m_IsMapUI == false && m_MapRequired == true)
            HESingleton<MapController>.Instance.ShowMap();
    }

    private void HideMap()
    {
        if (m_IsMapUI == false && m_MapRequired == true)
            HESingleton<MapController>.Instance.HideMap();
    }

    private void ShowMask()
    {
        if (m_MaskRequired == false)
            return;

        NEED_MASK_UI_COUNT++;
        // Cancels this panel's pending MaskHide from an earlier fade-out so the mask is not
        // switched off under it.
        CancelInvoke("MaskHide");

        UIManager.Instance.UIMask.gameObject.SetActive(true);
        UIManager.Instance.UIMask.GetComponent<UnityEngine.UI.Image>().CrossFadeAlpha(1f, 0.2f, true);
    }

    private void HideMask()
    {
        if (m_MaskRequired == false)
            return;

        NEED_MASK_UI_COUNT--;
        if (NEED_MASK_UI_COUNT == 0)
        {
            CancelInvoke("MaskHide");
            UIManager.Instance.UIMask.GetComponent<UnityEngine.UI.Image>().CrossFadeAlpha(0, 0.2f, true);
            // Deactivates the mask after the 0.2 second fade; MaskHide rechecks the count in case
            // another panel showed the mask meanwhile.
            Invoke("MaskHide", 0.2f);
        }
    }

    private void MaskHide()
    {
        if (m_MaskRequired == false || NEED_MASK_UI_COUNT > 0)
            return;

        UIManager.Instance.UIMask.gameObject.SetActive(false);
    }

    #region App42CallBack接口实现

    /// <summary>
    /// App42 callbacks default to logging exceptions and ignoring successes; subclasses override
    /// them for their own requests.
    /// </summary>
    public virtual void OnException(Exception ex)
    {
        com.shephertz.app42.paas.sdk.csharp.App42Log.Console("Exception : " + ex);
    }

    public virtual void OnSuccess(object response)
    {
    }

    #endregion
}
