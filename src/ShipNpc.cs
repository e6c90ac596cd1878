/*
 * Shows one sailor slot, captain or first mate by m_Role, inside a ship's detail view. It reads
 * the ship id from its parent ShipDetailInfoView, looks up the matching NPC config, and lays out
 * the unlock conditions as goods icons plus an optional invite-friend item. LockAndBtnDisplay
 * decides whether the lock, the employ button or the effect description is shown. The conditions
 * and the button state are refreshed whenever the object is re-enabled and whenever SailorModel
 * reports that a friend accepted an unlock request.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShipNpc : MonoBehaviour
{

    [SerializeField]
    private ESailorRole m_Role;

    [SerializeField]
    private Image m_ImgNPCHead;

    [SerializeField]
    private Image m_ImgLock;

    [SerializeField]
    private Button m_BtnEmploy;

    [SerializeField]
    private GameObject m_NPCEffectDesc;

    [SerializeField]
    private RectTransform m_UnlockConditionListContent;

    [SerializeField]
    private RectTransform m_ConditionTreasurePrefab;

    [SerializeField]
    private RectTransform m_ConditionInviteFriendPrefab;

    /// <summary>
    /// Created the first time it is needed and reused by later refreshes.
    /// </summary>
    private RectTransform m_UnlockConditionRequestFriendItem;

    /// <summary>
    /// Keyed by goods id, so repeated SetConditionList calls reinitialise the existing icons
    /// instead of adding new ones.
    /// </summary>
    private Dictionary<int, RectTransform> m_UnlockConditionObjectList = new Dictionary<int, RectTransform>();

    private NPC m_Config;

    private bool m_Initialized = false;

    // Use this for initialization
    void Start()
    {
        InitInfo();
        m_BtnEmploy.onClick.AddListener(Employ);
        AbstractModel.RegisterEventListener<SailorModel, ESailorModelEvent>(ESailorModelEvent.FRIEND_ACCEPT_UNLOCK_REQUEST,
            new PixelVoyageModelEventHandle(NewFriendAcceptUnlockRequest));
    }

    void OnDestroy()
    {
        AbstractModel.UnRegisterEventListener<SailorModel, ESailorModelEvent>(ESailorModelEvent.FRIEND_ACCEPT_UNLOCK_REQUEST,
            new PixelVoyageModelEventHandle(NewFriendAcceptUnlockRequest));
    }

    void OnEnable()
    {
        // On first activation OnEnable runs before Start, so m_Config is still null here and
        // InitInfo does the first build.
        if (m_Config == null)
        {
            return;
        }
        // update condition list in case some unlock condition has changed
        SetConditionList();
        LockAndBtnDisplay();
    }

    private void InitInfo()
    {
        if (m_Initialized)
        {
            return;
        }
        // The direct parent must carry ShipDetailInfoView; its ShipId together with m_Role selects
        // the NPC.
        int shipId = transform.parent.GetComponent<ShipDetailInfoView>().ShipId;
        m_Config = ConfigLoader.Instance.NpcConfig.GetShipCaptainOrFirstmate(shipId, m_Role);
        // The content is cleared only here; later refreshes reuse the cached condition items.
        VoyageTools.ClearChildren(m_UnlockConditionListContent);
        SetNpcHead();
        LockAndBtnDisplay();
        SetConditionList();
        m_Initialized = true;
    }

    private void SetNpcHead()
    {
        m_ImgNPCHead.sprite = m_Config.Sprite;
        m_ImgNPCHead.SetNativeSize();
    }

    private void SetConditionList()
    {
        NPC npc = ConfigLoader.Instance.NpcConfig.GetNPCConfig(m_Config.id);
        List<int> requiredGoodsIDList = npc.AfterParseDependentGoods;
        int index = 0;
        foreach (int goodsId in requiredGoodsIDList)
        {
            RectTransform conditionIcon = CreateConditionItem(goodsId);
            // Icons sit 88 units apart along x, so three goods land at 0, 88 and 176.
            conditionIcon.anchoredPosition = new Vector2((index++) * 88, 0);
        }

        // A value of 1 adds the invite-friend condition; any other value adds none.
        int inviteFriend = ConfigLoader.Instance.NpcConfig.GetNPCConfig(m_Config.id).inviteFriend;
        if (inviteFriend == 1)
        {
            CreateRequestFriendItem();
            // The invite item takes the next free slot, which is x = 264 after three goods.
            m_UnlockConditionRequestFriendItem.anchoredPosition = new Vector2(index * 88, 0);
        }
    }

    private RectTransform CreateConditionItem(int goodsId)
    {
        RectTransform rect = null;
        if (!m_UnlockConditionObjectList.ContainsKey(goodsId))
        {
            rect = Instantiate(m_ConditionTreasurePrefab);
            rect.SetParent(m_UnlockConditionListContent, false);
            m_UnlockConditionObjectList.Add(goodsId, rect);
        }
        else
        {
            rect = m_UnlockConditionObjectList[goodsId];
        }
        ConditionTreasureItem treasureItem = rect.GetComponent<ConditionTreasureItem>();
        treasureItem.Initialize(goodsId);
        return rect;
    }

    private void CreateRequestFriendItem()
    {
        if (m_UnlockConditionRequestFriendItem == null)
        {
            m_UnlockConditionRequestFriendItem = Instantiate(m_ConditionInviteFriendPrefab);
            m_UnlockConditionRequestFriendItem.SetParent(m_UnlockConditionListContent, false);
        }
        ConditionInviteFriendItem inviteFriendItem = m_UnlockConditionRequestFriendItem.GetComponent<ConditionInviteFriendItem>();
        inviteFriendItem.Initialize(m_Config.id);
    }

    private void LockAndBtnDisplay()
    {
        bool isEmployed = SailorModel.Instance.SailorEmployed(m_Config.id);
        if (isEmployed)
        {
            // Once the sailor is employed, the effect description replaces both the lock and the
            // button.
            m_NPCEffectDesc.SetActive(true);
            m_ImgLock.gameObject.SetActive(false);
            m_BtnEmploy.gameObject.SetActive(false);
            return;
        }
        m_NPCEffectDesc.SetActive(false);

        bool conditionReached = SailorModel.SailorUnlockConditionReached(m_Config.id);
        m_ImgLock.gameObject.SetActive(!conditionReached);
        // The button stays visible, but it can only be clicked when the unlock conditions are met
        // and the player owns the ship this NPC belongs to.
        m_BtnEmploy.interactable = conditionReached && ShipModel.Instance.ShipExist(m_Config.ownerShip);
    }

    private void Employ()
    {
        // Both models record the hire before the sound plays, and LockAndBtnDisplay then switches
        // the slot to its employed state.
        ShipModel.Instance.EmploySailor(m_Config.id);
        SailorModel.Instance.Employ(m_Config.id);
        HESingleton<AudioManager>.Instance.PlaySound(m_Config.IsMale ? NormalSoundType.MaleEmploySailor : NormalSoundType.FemaleEmploySailor);
        LockAndBtnDisplay();
    }

    private void NewFriendAcceptUnlockRequest()
    {
        Debug.Log("NewFriendAcceptUnlockRequest.......");
        SetConditionList();
        LockAndBtnDisplay();
    }

    public RectTransform GetEmployBtnRectTransform()
    {
        if (m_BtnEmploy == null)
        {
            return null;
        }
        return m_BtnEmploy.GetComponent<RectTransform>();
    }

    public ESailorRole GetSailorRole()
    {
        return m_Role;
    }
}
