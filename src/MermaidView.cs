/*
 * Handles the visible mermaid. A click while sailing blocks the ship and opens the confirm panel,
 * at most once per route. The other methods make it surface with its bubble, or follow the main
 * ship at a fixed offset. All animation work is passed to the sibling MermaidAnimation component.
 */
using UnityEngine;
using UnityEngine.EventSystems;


[RequireComponent(typeof(MermaidAnimation))]
public class MermaidView : MonoBehaviour, IPointerClickHandler
{


	private MermaidAnimation m_Animation;
	public MermaidAnimation AnimationControl
	{
		get
		{
			if (m_Animation == null)
				m_Animation = gameObject.GetComponent<MermaidAnimation>();

			return m_Animation;
		}
	}

    private RectTransform m_MainShip;
	private RectTransform MainShip
	{
        get
        {
            if (m_MainShip == null)
                m_MainShip = UIManager.Instance.MainUI.MainShip.gameObject.GetComponent<RectTransform>();

            return m_MainShip;
        }
	}

    public void OnPointerClick(PointerEventData eventData)
    {
		MainShipInfo mainShipInfo = MainShipModel.Instance.MainShipInfo;
		if (mainShipInfo.Status != EShipStatus.SAILING)
		    return;

		// A route that has already recorded the mermaid event ignores further clicks, which limits
		// the blessing to one per route.
		if(mainShipInfo.CurrentRoute.TriggedEvents.Contains(EEvent.MERMAID_EVENT))
			return;
        
		MainShipModel.Instance.BlockSail(true);
		HESingleton<AudioManager>.Instance.PlaySound(NormalSoundType.MermaidClick);
		UIManager.Instance.ShowUI(EUIType.MERMAID_CONFIRM_UI);

        DCManager.HitMermaid();
    }

    public void SurfacedSea(bool sailStart = false)
	{
		if(sailStart)
		{
            ResetMermaidPosition();
        }

        VoyageTools.SetGameObjectActive(gameObject, true);

		AnimationControl.ShowBubble();
    }

	public void FlowMainShip( bool smooth = true)
	{
        VoyageTools.SetGameObjectActive(gameObject, true);

        AnimationControl.HideBubble();
        
        Vector3 mainShipPos = MainShip.position;

        if (smooth)
        {
            // Lerp with a factor of half the frame time closes only a small share of the gap on
            // each call, about 0.8% at 60 frames per second. Repeated calls therefore ease the
            // mermaid toward a point 1.5 to the right of and 1.2 below the main ship.
            transform.position = Vector3.Lerp(transform.position, new Vector3(mainShipPos.x + 1.5f, mainShipPos.y - 1.2f, mainShipPos.z), Time.deltaTime * 0.5f);
        }
        else
        {
            transform.position = new Vector3(mainShipPos.x + 1.5f, mainShipPos.y - 1.2f, mainShipPos.z);
        }
	}

    private float PathLength()
    {
        float parentWidth = (transform.parent as RectTransform).rect.width;
        float childWidth = (transform as RectTransform).rect.width;

        return parentWidth + childWidth;
    }


    private void ResetMermaidPosition()
    {
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        // Places the mermaid half of the combined parent-plus-own width to the left of its anchor.
        // For example, a 1000 wide parent and a 200 wide mermaid give x = -600; y is always 50.
        rectTransform.anchoredPosition = new Vector2(-PathLength() / 2, 50);
    }
}
