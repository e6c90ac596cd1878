/*
 * Plays the new-port banner and a firework show. PlayEnterNewPortAnimation first resets everything
 * through StopPlayFireworks, then activates the object, enables the Animator and stretches both
 * labels from zero width over 0.3 seconds with DOTween. PlayFireworks starts a chain of Invoke
 * calls, each spawning one random firework at a random spot, until StopPlayFireworks cancels
 * pending invokes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening;

public class NewPortAni : MonoBehaviour {

    [SerializeField]
    private Text m_TextArea;
	
	[SerializeField]
	private Text m_TextPort;
	
	[SerializeField]
	private RectTransform m_FireworksContent;
	
	[SerializeField]
	private Transform[] m_FireworkPrefab;
	
	[SerializeField]
	private Animator m_Animator;
	
	private int m_FireTimes;

    private const string FIREWORK_TAG = "Firework";

	public void PlayEnterNewPortAnimation()
	{
        StopPlayFireworks();

		m_Animator.enabled = true;
		gameObject.SetActive(true);
		m_TextArea.transform.localScale = new Vector3(0,1,1);
		m_TextPort.transform.localScale = new Vector3(0,1,1);
		m_TextArea.transform.DOScaleX(1,0.3f);
		m_TextPort.transform.DOScaleX(1,0.3f);
	}
	
	public void StopPlayFireworks()
	{
        // CancelInvoke without arguments drops every pending Invoke on this component, which ends
        // a running firework chain.
        CancelInvoke();
		m_Animator.enabled = false;
        ClearFireworks();
		gameObject.SetActive(false);
	}

	public void ClearFireworks()
	{
		VoyageTools.ClearChildren(m_FireworksContent);
	}
	
	public void AnimationComplete()
	{
		m_Animator.enabled = false;
	}

	private void PlayFireworks()
	{
		ClearFireworks();
        m_FireTimes = 0;
        this.Invoke("PlayFirework", 0);
	}
	
	private void PlayFirework()
	{
		// The integer Range excludes its upper bound, so the index stays inside a non-empty array.
		int index = UnityEngine.Random.Range(0,m_FireworkPrefab.Length);
		Transform fireworkPrefab = m_FireworkPrefab[index];
		RectTransform fireworkRect = GameObject.Instantiate<Transform>(fireworkPrefab) as RectTransform;
		fireworkRect.SetParent(m_FireworksContent,false);
		ParticleSystem particleSys = fireworkRect.GetComponent<ParticleSystem>();
		particleSys.GetComponent<Renderer>().sortingOrder = 1;
		particleSys.playOnAwake = false;
		particleSys.Play();
		Rect rect = m_FireworksContent.rect;
		float x = UnityEngine.Random.Range(-rect.width/2,rect.width/2);
		float y = UnityEngine.Random.Range(-rect.height/2,rect.height/2);
		fireworkRect.anchoredPosition = new Vector2(x,y);
        m_FireTimes ++;
        // Caps the chain at 50 fireworks; with delays averaging 0.125 seconds the show lasts about
        // six seconds.
        if (m_FireTimes >= 50)
        {
            return;
        }
        float delay = UnityEngine.Random.Range(0f, 0.25f);
        // Invoke finds the method by name, so renaming PlayFirework silently breaks the chain.
        this.Invoke("PlayFirework", delay);
	}
}
