/*
 * Shows a ship sprite that fades in while sliding 50 units in from the right, and fades out while
 * sliding 50 units to the left when hidden. Awake records the starting local position, which Show
 * and Hide use as their base. SetSpeed tweens the ship horizontally according to speed, and also
 * sets the move animator's flags and the speed level of a particle child created on demand.
 */
using UnityEngine;
using UnityEngine.UI;


using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

using UnityEngine.Events;
using UnityEngine.EventSystems;

public class Ship : MonoBehaviour
{
	public enum SpeedLevel : int
	{
		Zero = 0,
		Normal = 1,
		Fast = 2
	}

	[SerializeField]
	protected Image m_ShipIcon;

	[SerializeField]
	protected Animator m_ShipMoveAnimator;

	[SerializeField]
	protected GameObject m_ShipParticlePrefab;


	protected ShipParticle m_ShipParticle;
    protected RectTransform m_RectTransform;
    
    protected Vector3 m_OrgPos;
	protected float m_OrgPosX;
    protected bool m_InHiding;

	protected int m_CurrentShipId;

	/// <summary>
	/// Instantiates the particle prefab as a child with zero offset on first access. It stays null
	/// when no prefab is assigned.
	/// </summary>
	public ShipParticle ShipParticle
	{
		get
		{
            if (m_ShipParticle == null && m_ShipParticlePrefab != null)
            {
                GameObject go = Instantiate(m_ShipParticlePrefab);
                go.name = m_ShipParticlePrefab.name;
                go.transform.SetParent(transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                m_ShipParticle = go.GetComponent<ShipParticle>();
            }

            return m_ShipParticle;
		}
	}

    public virtual void Awake()
	{
        m_OrgPos = transform.localPosition;
        m_RectTransform = GetComponent<RectTransform>();

		m_OrgPosX = m_OrgPos.x;        
	}

	public void SetShipId(int shipId)
	{

		// Does nothing for the same id. Otherwise the icon takes its sprite's native size and the
		// parent is resized to match it.
		if (m_CurrentShipId != shipId)
		{
			m_ShipIcon.sprite = ConfigLoader.Instance.ShipConfig.GetShipConfig(shipId).Sprite;
			m_ShipIcon.SetNativeSize();
			Rect rect = m_ShipIcon.GetComponent<RectTransform>().rect;
			RectTransform rt = m_ShipIcon.GetComponent<RectTransform>().parent as RectTransform;
			rt.sizeDelta = new Vector2(rect.width, rect.height);
			
			m_CurrentShipId = shipId;
		}
	}

    public void SetSpeed(float speed, bool dash = false, bool autoOffset = true)
    {
        if (gameObject.activeSelf == false)
            return;

		if(autoOffset)
		{
			// With the automatic offset, a moving ship rests at x 50 and a stopped one at x 0.
			SetOrgPosX(speed > 0 ? 50 : 0);
		}
		

        m_RectTransform.DOKill(false);
		// Only a speed above 1 pushes the ship left. For example, speed 2 from a base of 50
		// targets 50 - 300 = -250, while any speed up to 1 targets the base itself.
		float toX = m_OrgPosX - 300 * Mathf.Max(speed - 1, 0);
		m_RectTransform.DOLocalMoveX(toX, 4).SetEase(Ease.OutQuad);
        
        m_ShipMoveAnimator.SetBool("Moving", speed > 0);
        
        if (dash)
            m_ShipMoveAnimator.SetTrigger("Dash");

		// Speed 0 maps to Zero, any other speed up to 1 (including negative speeds) maps to
		// Normal, and anything above 1 maps to Fast.
		if(speed == 0)
		{
			ShipParticle.SetSpeedLevel(SpeedLevel.Zero);
		}
		else if(speed <= 1)
		{
			ShipParticle.SetSpeedLevel(SpeedLevel.Normal);
		}
		else
		{
			ShipParticle.SetSpeedLevel(SpeedLevel.Fast);
		}
    }

	public void SetOrgPosX(float posX)
	{
		m_OrgPosX = posX;
	}
    
	public virtual void Show(bool animation)
	{
        if (gameObject.activeSelf == true)
            return;

        gameObject.SetActive(true);
        ShipParticle.gameObject.SetActive(true);

		if (animation)
		{
            Color c = m_ShipIcon.color;
            c.a = 0;
            m_ShipIcon.color = c;
            m_ShipIcon.DOFade(1f, 1f);

            transform.localPosition = m_OrgPos + Vector3.right * 50;
            transform.DOLocalMove(m_OrgPos, 1).SetEase(Ease.OutQuad);
        }
		else
		{
			transform.localPosition = m_OrgPos;
        }
	}
    
	public virtual void Hide(bool animation)
	{
        if (m_InHiding)
            return;

        if (animation)
		{
            m_InHiding = true;
            ShipParticle.gameObject.SetActive(false);

            Color c = m_ShipIcon.color;
            c.a = 1;
            m_ShipIcon.color = c;
            m_ShipIcon.DOFade(0f, 1f);
            
            transform.localPosition = m_OrgPos;
			// When the tween completes, the flag is cleared and Hide(false) deactivates the
			// object. Because Hide is virtual, this call also runs any override.
			transform.DOLocalMove(m_OrgPos - Vector3.right * 50, 1).SetEase(Ease.InQuad).OnComplete(() => 
            {
                m_InHiding = false;
                Hide(false);
            });
        }
		else
		{
			gameObject.SetActive(false);
        }
    }
}
