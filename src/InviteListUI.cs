/*
 * Shows the incoming friend requests and lets the player reject or accept them one at a time or
 * all at once. Each time the screen opens, the request map is cleared and network status is polled
 * once per second. Once the status is past logging in, the list is requested through QueryHelper
 * with this object as the callback. OnSuccess then builds one row per returned storage document,
 * keyed by its document id. Each reject or accept deletes the remote document, updates
 * LocalFriendInviteManager and m_RequestList, and shows the no-request tip once the map is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;

public class InviteListUI : BaseUI
{
    [SerializeField] private Button m_BtnClose;
    [SerializeField] private Button m_BtnLoginFB;
    [SerializeField] private Button m_BtnIngoreAllRequest;
    [SerializeField] private Button m_BtnAcceptAllRequest;

    [SerializeField] private GameObject m_LoginFrame;
    [SerializeField] private GameObject m_RequestListFrame;

    [SerializeField] private RectTransform m_RequestItemPrefab;
    [SerializeField] private RectTransform m_RequestListContent;
    [SerializeField] private GameObject m_NoRequestTip;
    [SerializeField] private GameObject m_Loading;

    /// <summary>
    /// Maps a storage document id to its parsed request and mirrors the rows on screen. It is
    /// filled only in OnSuccess, and its Count decides when the empty tip replaces the list.
    /// Dictionary.Add throws if the same docId is added twice.
    /// </summary>
    private Dictionary<string, FriendRequestInfo> m_RequestList = new Dictionary<string, FriendRequestInfo>();

    void Start()
    {
        m_BtnClose.onClick.AddListener(() =>
        {
            HideUI();
        });

        m_BtnLoginFB.onClick.AddListener(() =>
        {
            NetStatusManager.Instance.LoginFacebook();
        });

        m_BtnIngoreAllRequest.onClick.AddListener(() =>
        {
            IngoreAllFriendRequest();
        });

        m_BtnAcceptAllRequest.onClick.AddListener(() =>
        {
            AcceptAllFriendRequest();
        });


    }

    /// <summary>
    /// The guard keeps a second repeating invoke from stacking when the screen is shown again while
    /// the earlier poll is still waiting for login.
    /// </summary>
    protected override void BeforeShowUI(params object []args)
    {
        m_RequestList.Clear();

        if(!IsInvoking("FrameShowControl"))
        {
            InvokeRepeating("FrameShowControl", 0, 1);
        }
    }

    /// <summary>
    /// Runs every second from time 0 and depends on the ordering of ENetStatus. Values up to
    /// LOGIN_FB_FAILED mean not logged in, values up to LOGINING mean login is in progress, and
    /// anything higher means ready. For example, at LOGINING only the spinner shows and the poll
    /// runs again a second later.
    /// </summary>
    private void FrameShowControl()
    {
        ENetStatus status = NetStatusManager.Instance.NetStatus;

        //not login
        if(status <= ENetStatus.LOGIN_FB_FAILED)
        {
            m_LoginFrame.SetActive(true);
            m_RequestListFrame.SetActive(false);
            m_NoRequestTip.SetActive(false);
            m_Loading.SetActive(false);
        }
        //logining
        else if(status <= ENetStatus.LOGINING)
        {
            m_LoginFrame.SetActive(false);
            m_RequestListFrame.SetActive(false);
            m_NoRequestTip.SetActive(false);
            m_Loading.SetActive(true);
        }
        else
        {
            m_LoginFrame.SetActive(false);
            m_RequestListFrame.SetActive(false);
            m_NoRequestTip.SetActive(false);
            DisplayRequestList();
            // Stopping here makes the list load once per show. Without it, a new fetch would start
            // every second.
            CancelInvoke("FrameShowControl");
        }
    }

    private void DisplayRequestList()
    {
        // The fetch is asynchronous, so the spinner stays on until OnSuccess or OnException turns
        // it off.
        QueryHelper.GetFriendRequestList(this);
        m_Loading.SetActive(true);
    }

    /// <summary>
    /// 拒绝请求
    /// </summary>
    /// <param name="item"></param>
    private void IngoreFriendRequest(string docId, RectTransform item)
    {
        // Without an App42 link the click does nothing, and the row, the cache and the map are
        // left untouched.
        if (!NetStatusManager.Instance.App42Linked())
            return;

        //声网域上删除
        QueryHelper.DeleteDocumentById(docId);

        //从列表里删除
        GameObject.Destroy(item.gameObject);

        //缓存起来
        LocalFriendInviteManager.Instance.RemoveRequest(docId);

        // Keeps the map matched to the remaining rows so the Count check below shows the tip only
        // after the last row goes.
        m_RequestList.Remove(docId);

        if(m_RequestList.Count == 0)
        {
            m_RequestListFrame.SetActive(false);
            m_NoRequestTip.SetActive(true);
        }
    }

    /// <summary>
    /// 全部拒绝
    /// </summary>
    private void IngoreAllFriendRequest()
    {
        // Uses the same link guard as the single actions. The rows are not destroyed here: the
        // frame is hidden, and its children stay until the next OnSuccess clears the content.
        if (!NetStatusManager.Instance.App42Linked())
            return;

        //声网域上删除
        QueryHelper.DeleteAllFriendRequest();

        //缓存起来
        LocalFriendInviteManager.Instance.ClearAllRequest();

        //从列表里删除
        m_RequestListFrame.SetActive(false);
        m_NoRequestTip.SetActive(true);

        m_RequestList.Clear();
    }

    /// <summary>
    /// 通过请求
    /// </summary>
    /// <param name="item"></param>
    private void AcceptFriendRequest(string docId, RectTransform item, string friendId, int npcId)
    {
        // friendId and npcId are the values captured when OnSuccess built this row.
        if (!NetStatusManager.Instance.App42Linked())
            return;

        //声网域上删除
        QueryHelper.DeleteDocumentById(docId);

        //从列表里删除
        GameObject.Destroy(item.gameObject);

        QueryHelper.AgreeFriendRequest(friendId, npcId);

        //缓存起来
        LocalFriendInviteManager.Instance.RemoveRequest(docId);
        m_RequestList.Remove(docId);

        //推送接受请求的消息给好友
        App42Manager.Instance.PushMessageToUser(PushMessageType.ACCEPT_FRIEND_REQUEST, friendId);

        if (m_RequestList.Count == 0)
        {
            m_RequestListFrame.SetActive(false);
            m_NoRequestTip.SetActive(true);
        }
    }
    /// <summary>
    /// 全部通过
    /// </summary>
    private void AcceptAllFriendRequest()
    {
        if (!NetStatusManager.Instance.App42Linked())
            return;

        // Collects the sender ids so that one push call covers them all. Only requests loaded into
        // m_RequestList are agreed, while DeleteAllFriendRequest below takes no ids. With an empty
        // map nothing is agreed and the push gets an empty list.
        List<string> sendTarget = new List<string>();
        foreach (var info in m_RequestList.Values)
        {
            //发给对方确认的消息
            QueryHelper.AgreeFriendRequest(info.fId, info.npcId);
            sendTarget.Add(info.fId);
        }
        //推送接受请求的消息给好友
        App42Manager.Instance.PushMessageToUser(PushMessageType.ACCEPT_FRIEND_REQUEST, sendTarget);

        //声网域上删除
        QueryHelper.DeleteAllFriendRequest();

        //缓存起来
        LocalFriendInviteManager.Instance.ClearAllRequest();

        //从列表里删除
        m_RequestListFrame.SetActive(false);
        m_NoRequestTip.SetActive(true);

        m_RequestList.Clear();

    }

    public override void OnSuccess(System.Object response)
    {
        m_Loading.SetActive(false);
        // Old rows are removed before new ones are built. The map itself is emptied in
        // BeforeShowUI and OnException.
        VoyageTools.ClearChildrenImmediate(m_RequestListContent);

        Storage storage = (Storage)response;
        IList<Storage.JSONDocument> jsonList = storage.GetJsonDocList();

        if (jsonList.Count > 0)
        {
            m_RequestListFrame.SetActive(true);
            m_NoRequestTip.SetActive(false);

            for(int i = 0; i < jsonList.Count; ++i)
            {
                string docId = jsonList[i].GetDocId();
                string jsonDoc = jsonList[i].GetJsonDoc();
                // Each document's JSON is parsed by JsonUtility, which fills only
                // FriendRequestInfo fields whose names match the JSON keys.
                FriendRequestInfo info = JsonUtility.FromJson<FriendRequestInfo>(jsonDoc);

                string infoFId = info.fId;
                int infoNPCId = info.npcId;

                RectTransform item = Instantiate(m_RequestItemPrefab);

                item.Find("TextName").GetComponent<Text>().text = info.fName;

                // The picture arrives later; on failure the prefab's default image stays, and the
                // sprite is cached under the sender's id for reuse, also when the row is gone by then.
                FBManager.Instance.LoadHeadImage(info.headUrl, (isSuccess, texture) =>
                {
                    if (isSuccess)
                    {
                        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                        HeadPictureCache.Instance.HeadSpriteCache(info.fId, sprite);
                        // Unity's overloaded null check is true once the row has been destroyed by
                        // an accept or reject, so a late picture only fills a live row.
                        if (item != null)
                        {
                            item.Find("ImageHead").GetComponent<Image>().sprite = sprite;
                        }
                    }
                });

                // Both lookups use the npcId from the request. The name and role description then
                // fill the "name" and "role" placeholders of the localized text.
                string npcName = ConfigLoader.Instance.NpcConfig.GetNPCConfig(infoNPCId).Name;
                string npcDesc = ConfigLoader.Instance.NpcConfig.GetNPCConfig(infoNPCId).RoleDescription;

                item.Find("TextDesc").GetComponent<Text>().text = Localizatron.Instance.Translate("friendrequestui_request_desc", new string[] { "role", "name" }, new string[] { npcDesc, npcName });

                // docId and item are declared inside the loop, so each row's buttons act on their
                // own document.
                item.Find("Btns").Find("BtnCancel").GetComponent<Button>().onClick.AddListener(() =>
                {
                    IngoreFriendRequest(docId, item);
                });

                item.Find("Btns").Find("BtnAgree").GetComponent<Button>().onClick.AddListener(() =>
                {
                    AcceptFriendRequest(docId, item, infoFId, infoNPCId);
                });

                // SetParent with worldPositionStays false makes the row take the content's layout
                // instead of keeping the prefab's world transform.
                m_RequestList.Add(docId, info);

                item.SetParent(m_RequestListContent, false);
            }
        }
        else
        {
            m_RequestListFrame.SetActive(false);
            m_NoRequestTip.SetActive(true);
        }
    }

    /// <summary>
    /// Treats a failed query like an empty list: the rows and map are cleared and the no-request
    /// tip shows.
    /// </summary>
    public override void OnException(System.Exception e)
    {
        m_Loading.SetActive(false);
        VoyageTools.ClearChildrenImmediate(m_RequestListContent);
        m_RequestList.Clear();

        m_RequestListFrame.SetActive(false);
        m_NoRequestTip.SetActive(true);
    }
}
