/*
 * Passes a ship speed level to the particle animator as its integer Status parameter: 0 for Zero,
 * 1 for Normal and 2 for Fast. Any other value leaves the parameter unchanged.
 */
using UnityEngine;


public class ShipParticle : MonoBehaviour
{

    [SerializeField]
    private Animator m_ParticleAnimator;

    public void SetSpeedLevel(Ship.SpeedLevel speedLevel)
    {
        switch (speedLevel)
        {
            case Ship.SpeedLevel.Zero:
                m_ParticleAnimator.SetInteger("Status", 0);
                break;
            case Ship.SpeedLevel.Normal:
                m_ParticleAnimator.SetInteger("Status", 1);
                break;
            case Ship.SpeedLevel.Fast:
                m_ParticleAnimator.SetInteger("Status", 2);
                break;
        }
    }
}
