/*
 * Shows the level-up window for one step from a before level to the next level, and animates it
 * in. It fills in the before and after income, the tap crit rate, and the port and ship first
 * unlocked at the new level, all read from configuration. BeforeShowUI reads the level from the
 * show arguments and fills every text while each info area starts faded out. AfterShowUI then
 * starts the level animator, staggered fade-ins with pop-in tweens and star particles. When the
 * main ship changes, it also runs a timed dissolve swap of the ship icon. Tweens, Invoke calls,
 * coroutines and spawned stars are all tracked so BeforeHideUI can stop them, and AfterHideUI
 * reopens the window for the next level while the ship's level is still higher.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Facebook.Unity;
using System.Linq;
using Voyage.Tutorial;

public class LevelupUI : BaseUI
{
    [SerializeField]
    [Space]
    private Image m_ImgShipIcon;
    [SerializeField]
    private Material m_ShipMaterialAsset;
    [SerializeField]
    [Space]
    private Button m_BtnOK;
    [SerializeField]
    private Button m_BtnClose;
    [SerializeField]
    private Button m_BtnShare;
    [Space]
    [SerializeField]
    private RectTransform m_IncomeRaiseArea;
    [SerializeField]
    private RectTransform m_TapCritArea;
    [SerializeField]
    private RectTransform m_NewPortUnlockArea;
    [SerializeField]
    private RectTransform m_NewShipUnlockArea;
    [Space]
    [SerializeField]
    private Text m_TextShareAward;
    [SerializeField]
    private Text m_TextBeforeLevel;
    [SerializeField]
    private Text m_TextAfterLevel;
    [SerializeField]
    private Text m_TextBeforeEarnSpeed;
    [SerializeField]
    private Text m_TextAfterEarnSpeed;
    [SerializeField]
    private Text m_TextBeforeTapCritChange;
    [SerializeField]
    private Text m_TextAfterTapCritChange;
    [SerializeField]
    private Text m_TextNewUnlockPort;
    [SerializeField]
    private Text m_TextNewUnlockShip;
    [SerializeField]
    private Text m_TextNoShipUnlock;
    [SerializeField]
    private Image m_ImgNewUnlockShip;
    [Space]
    [SerializeField]
    private Animator m_LevelAnimator;
    [SerializeField]
    private Animator m_ShipChangeAnimator;
    /// <summary>
    /// Written by ParseParams; whenever it reads an argument, m_AfterLevel becomes m_BeforeLevel
    /// plus one, so one showing covers a single level step.
    /// </summary>
    private int m_BeforeLevel;
    private int m_AfterLevel = 0;
    private int m_BeforeMainShipId;
    private int m_AfterMainShipId;
    /// <summary>
    /// Diamonds granted after a successful share, read in BeforeShowUI from the before level's
    /// config entry, not the new level's.
    /// </summary>
    private int m_ShareRewardDiamonds;
    /// <summary>
    /// Set by the Show...RaiseInfo methods; the pop-in callbacks run their scale tween only when
    /// the matching flag is true.
    /// </summary>
    private bool m_EarnSpeedChanged;
    private bool m_TapCritChanged;

    /// <summary>
    /// Hex colour for an after-value that differs from its before-value, converted with
    /// VoyageTools.HexToColor.
    /// </summary>
    private string m_WhenValueChangedTextColor = "33EDFFFF";

    [SerializeField]
    private RectTransform m_LevelLayer;
    [SerializeField]
    private RectTransform m_ShipLayer;
    [SerializeField]
    private GameObject[] m_GlowList = new GameObject[3];
    [SerializeField]
    private Transform[] m_StarParticlePrefabs = new Transform[3];

    /// <summary>
    /// Every tween started by this window is added here so KillTween can stop them all on hide; the
    /// list is emptied after each kill.
    /// </summary>
    private List<Tween> m_TweenList = new List<Tween>();

    /// <summary>
    /// Cap per star list: PlayStarParticle stops spawning and respawning once its list holds this
    /// many stars.
    /// </summary>
    [SerializeField]
    private int m_MaxStarNum = 5;
    [SerializeField]
    private float m_StarIntervalTime = 0.5f;

    /// <summary>
    /// Spawned star instances, one list per layer, destroyed and emptied by ClearStarList when the
    /// window hides.
    /// </summary>
    private List<RectTransform> m_LevelLayerStarList = new List<RectTransform>();
    private List<RectTransform> m_ShipChangeStarList = new List<RectTransform>();

    void Start()
    {
        m_BtnOK.onClick.AddListener(OnTapOk);
        m_BtnShare.onClick.AddListener(OnTapShare);
        m_BtnClose.onClick.AddListener(OnTapClose);
    }

    private void OnTapClose()
    {
        HideUI();
    }

    private void OnTapOk()
    {
        HideUI();
    }

    //分享
    private void OnTapShare()
    {
        string title = HESingleton<Localizatron>.Instance.Translate("share_levelup_title");
        string message = HESingleton<Localizatron>.Instance.Translate("share_levelup_content");
        FBManager.Instance.Share(title, message, EShareImageType.ArtWork, OnShareResult);
    }

    //分享回调
    private void OnShareResult(IShareResult result)
    {
        // The window closes before the result is checked, so a cancelled or failed share still
        // closes it but grants nothing.
        HideUI();
        if (result.Cancelled || !(string.IsNullOrEmpty(result.Error)))
        {
            return;
        }

        //分享成功发奖励
        UserInfoModel.Instance.AddDiamonds(m_ShareRewardDiamonds, true, false);

        // The reward effect starts at the share button's position mapped into UI camera screen
        // space and shows the same diamond count that was just added.
        Vector3 sharePos = CameraManager.Instance.WorldToScreenPointInUICamera(m_BtnShare.transform.position);
        CoinDiamondAniController.Instance.PlayGetCoinDiamondEffect(sharePos, false, m_ShareRewardDiamonds);
    }

    protected override void BeforeShowUI(params object[] args)
    {
        // Must run first: every config lookup below uses the m_BeforeLevel and m_AfterLevel set
        // here.
        ParseParams(args);

        m_ShareRewardDiamonds = ConfigLoader.Instance.UserLevelConfig.GetLevelConfig(m_BeforeLevel).shareReward;
        m_TextShareAward.text = HESingleton<Localizatron>.Instance.Translate("lvupui_share_message01", "num", m_ShareRewardDiamonds.ToString());
        m_TextBeforeLevel.text = HESingleton<Localizatron>.Instance.Translate("keyCurrentLevel", "level", m_BeforeLevel.ToString());
        m_TextAfterLevel.text = HESingleton<Localizatron>.Instance.Translate("keyCurrentLevel", "level", m_AfterLevel.ToString());
        // Animators stay off until AfterShowUI re-enables them and rewinds them to time 0, so the
        // level animation starts only once the window is shown.
        m_LevelAnimator.enabled = false;
        m_ShipChangeAnimator.enabled = false;
        m_BeforeMainShipId = ConfigLoader.Instance.UserLevelConfig.GetLevelConfig(m_BeforeLevel).mainShipId;
        m_AfterMainShipId = ConfigLoader.Instance.UserLevelConfig.GetLevelConfig(m_AfterLevel).mainShipId;
        m_ImgShipIcon.sprite = ConfigLoader.Instance.ShipConfig.GetShipSprite(m_BeforeMainShipId);
        m_ImgShipIcon.SetNativeSize();
        // Clearing the material undoes the dissolve material left on the icon by a previous
        // showing that swapped ships.
        m_ImgShipIcon.material = null;
        ShowHideGlow(false);
        ShowLevelUpRaiseInfo();

        HESingleton<AudioManager>.Instance.PlaySound(NormalSoundType.LevelUp);
    }

    protected override void AfterShowUI(params object[] args)
    {
        m_LevelAnimator.enabled = true;
        m_LevelAnimator.SetTime(0);
        // The swap runs only when the two levels' configured main ships differ, and it starts
        // halfway through the current clip on layer 0; with a 2 s clip, ShowShipChangeAnimation
        // runs at 1 s.
        if (m_BeforeMainShipId != m_AfterMainShipId)
        {
            var clipInfo = m_LevelAnimator.GetCurrentAnimatorClipInfo(0);
            float time = clipInfo[0].clip.length;
            Invoke("ShowShipChangeAnimation", time / 2f);
        }

        // Areas fade in 0.5 s apart over 0.25 s each: income at 0 s, crit at 0.5 s, port at 1.0 s
        // and ship at 1.5 s. The two pop-in callbacks fire at 0.25 s and 0.75 s, as their fades
        // finish.
        float delay = 0.5f;
        StartCoroutine(DataFadeIn(m_IncomeRaiseArea, 0.25f, 0f, IncomeRaiseTextAnimation));
        StartCoroutine(DataFadeIn(m_TapCritArea, 0.25f, delay, TapCritRaiseTextAnimation));
        StartCoroutine(DataFadeIn(m_NewPortUnlockArea, 0.25f, delay * 2));
        StartCoroutine(DataFadeIn(m_NewShipUnlockArea, 0.25f, delay * 3));

        // Level-layer stars begin 0.75 s after the window is shown.
        StartCoroutine(PlayStarParticle(m_LevelLayer, m_LevelLayerStarList, 0.75f));
    }

    protected override void BeforeHideUI(params object[] args)
    {
        base.BeforeHideUI(args);
        // Coroutines are stopped before ClearStarList, so no PlayStarParticle can add a star after
        // the lists are destroyed and emptied; CancelInvoke drops any pending ship-swap, glow or
        // new-ship call.
        KillTween();
        CancelInvoke();
        StopAllCoroutines();
        ClearStarList();
    }

    protected override void AfterHideUI(params object[] args)
    {
        // Chains windows one level at a time. Example: the window shows 3 to 4 while the ship is
        // at level 5; closing it reopens with arguments 4 and 5, and ParseParams reads only the 4,
        // so it shows 4 to 5. Closing that window finds 5 not above 5 and notifies the tutorial.
        int currentLevel = MainShipModel.Instance.MainShipInfo.Level;
        if (currentLevel > m_AfterLevel)
        {
            UIManager.Instance.ShowUI(EUIType.LEVEL_UP_UI, m_AfterLevel, currentLevel);
        }
        else
        {
            TutorialManager.OnLevelUpWindowClose();
        }
    }

    private void IncomeRaiseTextAnimation()
    {
        // An unchanged value was left at full scale by ShowMainShipSailProfitRaiseInfo, so there
        // is nothing to pop in.
        if (!m_EarnSpeedChanged)
        {
            return;
        }

        // Scales the after-value from zero to full size over 0.5 s with an overshooting ease.
        m_TweenList.Add(m_TextAfterEarnSpeed.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.InOutBack));
    }

    private void TapCritRaiseTextAnimation()
    {
        if (!m_TapCritChanged)
        {
            return;
        }

        m_TweenList.Add(m_TextAfterTapCritChange.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.InOutBack));
    }

    /// <summary>
    /// kill all tween.
    /// </summary>
    private void KillTween()
    {
        foreach (var tween in m_TweenList)
        {
            tween.Kill();
        }
        m_TweenList.Clear();
    }

    /// <summary>
    /// ship change with shader.
    /// </summary>
    private void ShowShipChangeAnimation()
    {
        // The swap takes 2 s: the shader's _Threshold tweens from 0 to 1 over 1 s on the old
        // sprite, the glow starts at 0.5 s, and at 1 s NewShipAppear swaps the sprite and tweens
        // the threshold back to 0.
        m_ImgShipIcon.material = m_ShipMaterialAsset;
        m_ImgShipIcon.material.SetFloat("_Threshold", 0f);
        m_TweenList.Add(DOTween.To(this.ThresholdGetter, this.ThresholdSetter, 1, 1));
        Invoke("PlayGlowAnimation", 0.5f);
        Invoke("NewShipAppear", 1f);
    }

    /// <summary>
    /// replace old icon with new icon and show animation.
    /// </summary>
    private void NewShipAppear()
    {
        m_ImgShipIcon.sprite = ConfigLoader.Instance.ShipConfig.GetShipSprite(m_AfterMainShipId);
        m_ImgShipIcon.SetNativeSize();
        // Setting the threshold to 1 starts the reverse tween from the first tween's end value,
        // whatever that tween has reached when this call fires.
        m_ImgShipIcon.material.SetFloat("_Threshold", 1f);
        m_TweenList.Add(DOTween.To(this.ThresholdGetter, this.ThresholdSetter, 0, 1));
        // Ship-layer stars start 0.5 s after the new sprite appears.
        StartCoroutine(PlayStarParticle(m_ShipLayer, m_ShipChangeStarList, 0.5f));
    }

    /// <summary>
    /// This getter and ThresholdSetter let DOTween.To drive the _Threshold float on whatever
    /// material the icon currently holds.
    /// </summary>
    private float ThresholdGetter()
    {
        return m_ImgShipIcon.material.GetFloat("_Threshold");
    }

    private void ThresholdSetter(float val)
    {
        m_ImgShipIcon.material.SetFloat("_Threshold", val);
    }

    /// <summary>
    /// play golw animation on ship area.
    /// </summary>
    private void PlayGlowAnimation()
    {
        ShowHideGlow(true);
        m_ShipChangeAnimator.enabled = true;
        m_ShipChangeAnimator.SetTime(0);
    }

    /// <summary>
    /// show or hide glow animation objects.
    /// </summary>
    /// <param name="active">If set to <c>true</c> active.</param>
    private void ShowHideGlow(bool active = true)
    {
        // Called with false on every showing and with true only at the glow step.
        foreach (var glow in m_GlowList)
        {
            VoyageTools.SetGameObjectActive(glow, active);
        }
    }

    // below for info show.
    //-----------------------------------------------------------------------------
    private void ShowLevelUpRaiseInfo()
    {
        ShowMainShipSailProfitRaiseInfo();
        ShowTapCriticalHitRateRaiseInfo();
        ShowNewPortUnlockInfo();
        ShowNewShipUnlockInfo();
    }

    /// <summary>
    /// show main ship sail profit raise info.
    /// </summary>
    private void ShowMainShipSailProfitRaiseInfo()
    {
        // Income speeds are longs compared by value. Equal speeds leave the after text white at
        // full scale; different speeds colour it and shrink it to zero so IncomeRaiseTextAnimation
        // can pop it in.
        long beforeEarnSpeed = ConfigLoader.Instance.UserLevelConfig.GetMainShipEarnSpeedByLevel(m_BeforeLevel);
        long afterEarnSpeed = ConfigLoader.Instance.UserLevelConfig.GetMainShipEarnSpeedByLevel(m_AfterLevel);
        m_TextBeforeEarnSpeed.text = string.Format("{0}/s", beforeEarnSpeed);
        m_TextAfterEarnSpeed.text = string.Format("{0}/s", afterEarnSpeed);

        m_EarnSpeedChanged = !beforeEarnSpeed.Equals(afterEarnSpeed);
        m_TextAfterEarnSpeed.color = m_EarnSpeedChanged ? VoyageTools.HexToColor(m_WhenValueChangedTextColor) : Color.white;
        m_TextAfterEarnSpeed.transform.localScale = m_EarnSpeedChanged ? Vector3.zero : Vector3.one;
        // Uses the same helper as DataFadeIn with the from and to values swapped and zero time, so
        // the area starts faded out until its scheduled fade-in.
        VoyageTools.ObjectFadeInOut(m_IncomeRaiseArea, 1f, 0f, 0f);
    }

    /// <summary>
    /// show tap critical hit rate raise info.
    /// </summary>
    private void ShowTapCriticalHitRateRaiseInfo()
    {
        UserLevelConfig config = ConfigLoader.Instance.UserLevelConfig;
        // Exact float equality decides whether the crit rate changed; each rate is printed as is
        // with a percent sign, so 5 shows as "5%".
        float beforeCriticalRate = config.GetLevelConfig(m_BeforeLevel).critical;
        float afterCriticalRate = config.GetLevelConfig(m_AfterLevel).critical;
        m_TextBeforeTapCritChange.text = string.Format("{0}%", beforeCriticalRate);
        m_TextAfterTapCritChange.text = string.Format("{0}%", afterCriticalRate);

        m_TapCritChanged = !beforeCriticalRate.Equals(afterCriticalRate);
        m_TextAfterTapCritChange.color = m_TapCritChanged ? VoyageTools.HexToColor(m_WhenValueChangedTextColor) : Color.white;
        m_TextAfterTapCritChange.transform.localScale = m_TapCritChanged ? Vector3.zero : Vector3.one;
        VoyageTools.ObjectFadeInOut(m_TapCritArea, 1f, 0f, 0f);
    }

    /// <summary>
    /// show new port unlocked info.
    /// only show one port info.
    /// </summary>
    private void ShowNewPortUnlockInfo()
    {
        var list = ConfigLoader.Instance.PortConfig.ItemList;
        var unlockPorts = new List<SinglePortConfig>();
        // Collects every port whose limitLevel equals the new level, but only the first in config
        // order is shown, and "----" appears when none unlocks.
        for (int i = 0; i < list.Count; ++i)
        {
            var item = list[i];
            if (item.limitLevel != m_AfterLevel)
            {
                continue;
            }

            unlockPorts.Add(item);
        }

        m_TextNewUnlockPort.text = unlockPorts.Count == 0 ? "----" : unlockPorts[0].Name;
        VoyageTools.ObjectFadeInOut(m_NewPortUnlockArea, 1f, 0f, 0f);
    }

    /// <summary>
    /// show new ship unlocked info.
    /// only show one ship info.
    /// </summary>
    private void ShowNewShipUnlockInfo()
    {
        // Same search over ships by needLevel; with no match the placeholder text replaces the
        // name and thumbnail, otherwise the first match in config order is shown.
        var list = ConfigLoader.Instance.ShipConfig.ItemList;
        var unlockShips = new List<SingleShipConfig>();
        for (int i = 0; i < list.Count; ++i)
        {
            var item = list[i];
            if (item.needLevel != m_AfterLevel)
            {
                continue;
            }

            unlockShips.Add(item);
        }

        if (unlockShips.Count == 0)
        {
            m_TextNoShipUnlock.gameObject.SetActive(true);
            m_TextNewUnlockShip.gameObject.SetActive(false);
            m_ImgNewUnlockShip.gameObject.SetActive(false);
        }
        else
        {
            m_TextNoShipUnlock.gameObject.SetActive(false);
            m_TextNewUnlockShip.gameObject.SetActive(true);
            m_ImgNewUnlockShip.gameObject.SetActive(true);
            m_TextNewUnlockShip.text = unlockShips[0].Name;
            m_ImgNewUnlockShip.sprite = unlockShips[0].ThumbnailSprite;
        }

        VoyageTools.ObjectFadeInOut(m_NewShipUnlockArea, 1f, 0f, 0f);
    }
    //-------------------------------------------------------------------------------------

    private void ParseParams(params object[] args)
    {
        // With no arguments, both levels keep the values from the previous showing.
        if (args == null || args.Length == 0)
        {
            return;
        }
        try
        {
            // A non-numeric argument leaves m_BeforeLevel at 0, so the after level becomes 1. A
            // null first argument throws in ToString, which is only logged, and both levels keep
            // their previous values.
            int.TryParse(args[0].ToString(), out m_BeforeLevel);
            m_AfterLevel = m_BeforeLevel + 1;
        }
        catch (System.Exception e)
        {
            Debug.Log("params parse error. msg:" + e.Message);
        }
    }

    /// <summary>
    /// fade in UI's transform.
    /// </summary>
    private IEnumerator DataFadeIn(Transform target, float time, float delay, System.Action callback = null)
    {
        // Even a zero delay yields at least one frame before the fade starts.
        yield return new WaitForSeconds(delay);
        VoyageTools.ObjectFadeInOut(target, 0f, 1f, time);
        // The callback fires only after the fade's full duration, so pop-in tweens start once the
        // area is visible.
        yield return new WaitForSeconds(time);
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// star particle.
    /// </summary>
    private IEnumerator PlayStarParticle(RectTransform content, List<RectTransform> starList, float delay = 0)
    {
        // Each call adds at most one star, then waits m_StarIntervalTime; the follow-up call has
        // no delay. With a maximum of 5, an interval of 0.5 and a 0.75 s start delay, stars appear
        // at 0.75, 1.25, 1.75, 2.25 and 2.75 s, then the chain stops.
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        if (starList.Count < m_MaxStarNum)
        {
            // Random.Range with int bounds excludes the upper bound, so the index always falls
            // within the prefab array.
            Transform prefab = m_StarParticlePrefabs[Random.Range(0, m_StarParticlePrefabs.Length)];
            RectTransform item = Instantiate(prefab) as RectTransform;
            item.SetParent(content, false);
            var rect = content.rect;
            // x spans the content width, and y runs from 0 down to minus the content height in
            // anchored coordinates.
            float x = Random.Range(0f, rect.width);
            float y = Random.Range(0, -rect.height);
            item.anchoredPosition = new Vector2(x, y);
            starList.Add(item);
        }

        yield return new WaitForSeconds(m_StarIntervalTime);
        if (starList.Count < m_MaxStarNum)
        {
            StartCoroutine(PlayStarParticle(content, starList));
        }
    }

    private void ClearStarList()
    {
        // Star instances are destroyed before the lists are cleared, so they do not stay in the
        // scene.
        foreach (var item in m_LevelLayerStarList)
        {
            Destroy(item.gameObject);
        }
        foreach (var item in m_ShipChangeStarList)
        {
            Destroy(item.gameObject);
        }
        m_LevelLayerStarList.Clear();
        m_ShipChangeStarList.Clear();
    }
}
