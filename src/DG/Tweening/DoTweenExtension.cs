using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>
    /// DOTween扩展
    /// </summary>
    public static class DoTweenExtension
    {
        #region ParticleSystem

        /// <summary>
        /// 设置ParticleSystem 的起始速度移动效果
        /// </summary>
        /// <param name="target"></param>
        /// <param name="endValue"></param>
        /// <param name="duration"></param>
        /// <returns></returns>
        public static Tweener DOStartSpeed(this ParticleSystem target, float endValue, float duration)
        {

            // The getter is read when the tween starts, so the start value is whatever startSpeed
            // holds then; each update writes the interpolated value back.
            return DOTween.To(delegate () { return target.startSpeed; }, delegate (float value) { target.startSpeed = value; }, endValue, duration);
        }

        /// <summary>
        /// 设置ParticleSystem 的最大粒子数量效果
        /// </summary>
        /// <param name="target"></param>
        /// <param name="endValue"></param>
        /// <param name="duration"></param>
        /// <returns></returns>
        public static Tweener DOMaxParticles(this ParticleSystem target, int endValue, float duration)
        {
            // Same pattern for the particle cap, using the int overload so only whole values are
            // written.
            return DOTween.To(delegate () { return target.maxParticles; }, delegate (int value) { target.maxParticles = value; }, endValue, duration);
        }

        #endregion

    }
}
