/*
 * Holds a static map from each Button to its chosen click sound; SetClickSound overwrites any
 * earlier choice and GetClickSound falls back to NormalSoundType.ButtonClick for buttons never
 * set.
 */
using System.Collections.Generic;

/// <summary>
/// UI扩展类
/// </summary>
namespace UnityEngine.UI
{
    public static class UIExtension
    {
        //Button按钮播放音效
        private static Dictionary<Button, NormalSoundType> m_ButtonSoundDic = new Dictionary<Button, NormalSoundType>();

        /// <summary>
        /// 设定按钮点击播放的音效
        /// </summary>
        /// <param name="target">目标按钮</param>
        /// <param name="sound">目标音效</param>
        public static void SetClickSound(this Button target, NormalSoundType sound)
        {
            m_ButtonSoundDic[target] = sound;
        }

        /// <summary>
        /// 获得按钮点击时播放的音效
        /// </summary>
        /// <param name="target">目标按钮</param>
        /// <returns>目标音效</returns>
        public static NormalSoundType GetClickSound(this Button target)
        {
            // Entries are keyed by the Button instance, and this class never removes them.
            return m_ButtonSoundDic.ContainsKey(target) ? m_ButtonSoundDic[target] : NormalSoundType.ButtonClick;
        }
    }
}
