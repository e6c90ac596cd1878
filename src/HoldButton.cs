/*
 * A button that repeats clicks while held: OnPointerDown records the press time and resets the
 * interval, and Update, while pressed, simulates a click once holdDelay has passed and the current
 * interval has elapsed since the last one, shortening the interval after each.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 支持长按响应的按钮
/// </summary>
public class HoldButton : MultiImageButton
{
    public int holdDelay = 100; //长按成功的按压时间
    public int holdClickInterval = 100; //长按成能生效后的点击间隔
    public int holdClickIntervalReduce = 10; //长按能生效后每次点击的间隔缩减
    public int holdClickMinInterval = 60; //长按能生效后最小点击间隔

    private long m_PressStartTime;
    private long m_LastClickSimulationTime;
    private int m_runtimeInterval;

    //Unity回调
    private void Update()
    {
        //是否长按
        if (IsPressed())
        {
            var nowTime = HEUtils.GetTimeStamp(false);
            if (nowTime >= m_PressStartTime + holdDelay &&
                nowTime >= m_LastClickSimulationTime + m_runtimeInterval)
            {
                OnPointerClick(new PointerEventData(EventSystem.current));
                m_LastClickSimulationTime = nowTime;

                // With defaults the first repeat comes 100 after the press, then gaps of 90, 80,
                // 70 and 60 from then on, in GetTimeStamp units.
                m_runtimeInterval -= holdClickIntervalReduce;
                if (m_runtimeInterval < holdClickMinInterval)
                {
                    m_runtimeInterval = holdClickMinInterval;
                }
            }
        }
    }

    /// <summary>
    /// 鼠标按下
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        m_PressStartTime = HEUtils.GetTimeStamp(false);
        m_runtimeInterval = holdClickInterval;
    }

    /// <summary>
    /// 鼠标抬起
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
    }
}
