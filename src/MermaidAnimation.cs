/*
 * Drives the mermaid's Animator on two named layers, one for the bubble and one for swimming, and
 * switches its bubble image and particle objects to match. Each public move (swim left, swim
 * right, stop, sit on a rock) goes through Play, which does nothing when the layer is already in
 * the requested state. Sitting on the rock is the only move that shows the particles. SinkIntoSea
 * uses the current swim state to decide whether to fire the exit trigger, let an exit that is
 * already running finish, or deactivate the object at once.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class MermaidAnimation : MonoBehaviour
{
    private Animator m_Animator;

	[SerializeField]
	private GameObject[] m_MermaidParticleGroup;

	[SerializeField]
	private RectTransform m_MermaidIcon;
   
    private static string BUBBLE_LAYER_NAME = "Bubble";
    private static string MERMAID_LAYER_NAME = "Mermaid";
    
	/// <summary>
	/// Each access fetches the Animator if it is not cached yet, rebinds it if it has not
	/// initialized, and forces it enabled. This lets state queries and Play calls work even on an
	/// object that was just reactivated.
	/// </summary>
	public Animator MermaidAnimator
	{
        get 
        {
            if (m_Animator == null)
                m_Animator = gameObject.GetComponent<Animator>();

            if (!m_Animator.isInitialized)
                m_Animator.Rebind();

            m_Animator.enabled = true;
            return m_Animator;

        }
	}

    public void ShowBubble()
    {
        GameObject bubble = transform.Find("ImgBubble").gameObject;
        VoyageTools.SetGameObjectActive(bubble, true);

        Play("MermaidBubble", BUBBLE_LAYER_NAME);
    }

    public void HideBubble()
    {
        GameObject bubble = transform.Find("ImgBubble").gameObject;
        VoyageTools.SetGameObjectActive(bubble, false);
    }

    public void SwimToRight(bool onRock)
    {
        if (onRock)
            MermaidOnRock();
        else
            SwimToRight();
    }

    public void SwimStop()
    {
        Play("MermaidNormal", MERMAID_LAYER_NAME);
        ShowParticleGroup(false);
    }

    public void SwimToLeft()
    {
        Play("Mermaid_Left", MERMAID_LAYER_NAME);
        ShowParticleGroup(false);
    }

    public void SwimToRight()
    {
        Play("Mermaid_Right", MERMAID_LAYER_NAME);
        ShowParticleGroup(false);
    }

    public void MermaidOnRock()
    {
        Play("MermaidOnRock", MERMAID_LAYER_NAME);
        ShowParticleGroup(true);
    }


	public void FlowMainShip()
	{
		bool onEvent = SailingIncidentManager.Instance.IsInIncidentProgress(EEvent.PIRATE_ATTACK_EVENT)
		    || SailingIncidentManager.Instance.IsInIncidentProgress(EEvent.STORM_EVENT);

		if(onEvent)
		{
            SwimStop();
        }
		else
		{
            SwimToLeft();
	    }
    }

    public void SinkIntoSea()
    {
        // The wave handling is released before the active check, so it is released even when the
        // mermaid is already hidden.
        HESingleton<BackgroundController>.Instance.UnManagerTransformWithWave(gameObject.GetComponent<RectTransform>());

        if (!gameObject.activeSelf)
            return;

        var currentState = StateInfo(MERMAID_LAYER_NAME);

        if (currentState.IsName("Mermaid_Left_Out") || currentState.IsName("Mermaid_Right_Out"))
        {
            return;
        }

        // Only the left and right swim states get the Out trigger. Any other state that is not
        // already exiting hides the object immediately.
        if (!(currentState.IsName("Mermaid_Left") || currentState.IsName("Mermaid_Right")))
        {
            VoyageTools.SetGameObjectActive(gameObject, false);
            return;
        }
        else
        {
            MermaidAnimator.SetTrigger("Out");
        }

        ShowParticleGroup(false);
    }

    private AnimatorStateInfo StateInfo(string layerName)
    {
        var layerIndex = GetLayerIndex(layerName);
        return MermaidAnimator.GetCurrentAnimatorStateInfo(layerIndex);
    }

	#region Animator Control

    private bool Play(string stateName, string layerName)
    {
        var layerIndex = GetLayerIndex(layerName);
        var currentState = MermaidAnimator.GetCurrentAnimatorStateInfo(layerIndex);

        // Returning false when the layer is already in this state stops a repeated call from
        // restarting the clip from its beginning.
        if (currentState.IsName(stateName))
            return false;
        else
            MermaidAnimator.Play(stateName, layerIndex);

        return true;
    }

	private int GetLayerIndex(string layerName)
	{
		return MermaidAnimator.GetLayerIndex(layerName);
	}

	#endregion

	#region Mermaid Particle

	private void ShowParticleGroup(bool show = true)
	{
		if (m_MermaidParticleGroup == null || m_MermaidParticleGroup.Length == 0)
			return;

		for (int i = 0; i < m_MermaidParticleGroup.Length; i++)
		{
            VoyageTools.SetGameObjectActive(m_MermaidParticleGroup[i], show);
        }
	}

	#endregion

}
