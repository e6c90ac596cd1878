/*
 * Ship variant for a friend. Setting a profile sets the sprite, shows the ship and loads the
 * friend's head picture. A click, or a timed call, pops a speech bubble with a random localized
 * line that names the current port and the friend. The head container is shown only while a
 * profile is set.
 */
using UnityEngine;
using UnityEngine.UI;


using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SingleFriendShip : Ship
{
	[SerializeField]
	private GameObject m_HeadContainer;

	[SerializeField]
	private Image m_ImageHead;

	private App42UserProfile m_FriendProfile;

	private readonly Vector3 m_BubbleSmall = new Vector3(0.1f, 0.1f, 1);

	[SerializeField]
	private RectTransform m_Bubble;

	public override void Awake()
	{
		base.Awake();
        if (m_HeadContainer)
            m_HeadContainer.SetActive(false);

		GetComponent<Button>().onClick.AddListener(PopBubble);
	}

	private void PopBubble()
	{
		// While a bubble is on screen, no new one can pop until its sequence hides it.
		if (m_Bubble.gameObject.activeSelf) return;

		m_Bubble.gameObject.SetActive(true);

		var mainShipInfo = MainShipModel.Instance.MainShipInfo;
		var portConfig = ConfigLoader.Instance.PortConfig.GetPortConfig(mainShipInfo.CurrentPort);
		var textBubble = m_Bubble.GetComponentInChildren<Text>();
		// Range with int bounds excludes the upper bound, so the key suffixes run from 0 to 22.
		var contentKey = "friend_ship_bubble_" + UnityEngine.Random.Range(0, 23);

		textBubble.text = HESingleton<Localizatron>.Instance.Translate(contentKey,
			new[] { "portName", "friendName" },
			new[] { portConfig == null ? string.Empty : portConfig.Name, m_FriendProfile == null ? string.Empty : m_FriendProfile.name }
		);

		// The scale must be reset here because the previous pop ends at the small scale.
		m_Bubble.localScale = Vector3.one;

		PopBubbleAnimation();
	}

	private void PopBubbleAnimation()
	{
		// Shakes for 0.3 s, holds for 1.5 s, shrinks to 0.1 over 0.3 s, then hides, about 2.1 s in
		// total.
		DOTween.Sequence()
			.Append(m_Bubble.DOShakeScale(0.3f, 0.5f, 10, 20f))
			.AppendInterval(1.5f)
			.Append(m_Bubble.DOScale(m_BubbleSmall, 0.3f))
			.OnComplete(() =>
			{
				m_Bubble.gameObject.SetActive(false);
			});
	}

	public void SetProfile(App42UserProfile profile, bool animation = false)
	{
		if(profile != null)
		{
			m_FriendProfile = profile;

			SingleShipConfig config = ConfigLoader.Instance.ShipConfig.GetShipConfig(profile.shipId);
			m_ShipIcon.sprite = config.Sprite;

			Show(animation);
            FBManager.Instance.LoadHeadImage(profile.picture, (isSuccess, texture) =>
			{
				if (!isSuccess)
				{
					m_ImageHead.sprite = null;
                    m_ImageHead.gameObject.SetActive(false);
					return;
				}

                m_ImageHead.gameObject.SetActive(true);
				m_ImageHead.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			});
            
            // About half the time, a bubble pops two seconds after the profile is set.
            if (Random.value > 0.5)
            {
                Invoke("PopBubble", 2);
            }
		}
		else
		{
			Hide(false);
		}
	}

    public override void Show(bool animation)
	{
		base.Show(animation);
        if (m_HeadContainer != null && m_FriendProfile != null)
        {
            m_HeadContainer.SetActive(true);
        }
	}

    public override void Hide(bool animation)
    {
        base.Hide(animation);

        // An animated hide reaches this branch later, when the base completion callback calls
        // Hide(false).
        if (!animation && m_HeadContainer)
            m_HeadContainer.SetActive(false);
    }
}
