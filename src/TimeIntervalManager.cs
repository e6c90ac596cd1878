/*
 * Runs one-shot delayed callbacks by polling every frame. StartTimeInterval stamps the current
 * time and computes a due time, adds the item to a list, and returns its id for
 * CancelTimeInterval. Update checks each item against the current timestamp, fires those that are
 * due once, and marks them disposed. Disposed items stay in the list until ClearDisposedInterval
 * runs, either on enable or after more than 30 seconds of accumulated frame time.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeIntervalManager : HESingleton<TimeIntervalManager>
{
	public delegate void IntervalAction(long intervalId);

	/// <summary>
	/// Base for list entries: an id, a callback, a start timestamp and a due timestamp.
	/// </summary>
	private abstract class BaseIntervalItem
	{
		public long m_IntervalId;

		public IntervalAction m_Callback;

		public long m_StartTimestamp;

		public long m_NextTimestamp;

		public abstract bool IsDisposed();

		public abstract void AlertCheck(long currentTimeStamp);

		protected void Alert()
		{
			if (m_Callback != null)
			{
				m_Callback(m_IntervalId);
			}
		}
	}

	private class DisposableIntervalItem : BaseIntervalItem
	{
		private bool m_isDisposed;

		public DisposableIntervalItem(IntervalAction callback, long startTimestamp, float delay)
		{
			m_IntervalId = HESingleton<TimeIntervalManager>.Instance.IdGenerator();
			m_Callback = callback;
			m_StartTimestamp = startTimestamp;
			// The delay is scaled by 1000 before being added to the start timestamp, e.g. a delay
			// of 1.5 gives a due time 1500 later.
			m_NextTimestamp = startTimestamp + (long)(delay * 1000f);
		}

		public override void AlertCheck(long currentTimeStamp)
		{
			// The disposed flag ensures the callback fires at most once, even though the item
			// stays in the list until the next sweep.
			if (!m_isDisposed && currentTimeStamp >= m_NextTimestamp)
			{
				Alert();
				m_isDisposed = true;
			}
		}

		public override bool IsDisposed()
		{
			return m_isDisposed;
		}
	}

	private static float GC_TIME = 30f;

	private float m_gctick;

	private List<BaseIntervalItem> m_Intervals = new List<BaseIntervalItem>();

	private long m_id;

	/// <summary>
	/// The pre-increment means the first id is 1, so 0 is never issued; CancelTimeInterval treats 0
	/// as no interval.
	/// </summary>
	private long IdGenerator()
	{
		return ++m_id;
	}

	public long StartTimeInterval(IntervalAction callback, float delay)
	{
		long timeStamp = HEUtils.GetTimeStamp(false);
		DisposableIntervalItem disposableIntervalItem = new DisposableIntervalItem(callback, timeStamp, delay);
		m_Intervals.Add(disposableIntervalItem);
		return disposableIntervalItem.m_IntervalId;
	}

	public void CancelTimeInterval(long intervalId)
	{
		if (intervalId != 0L)
		{
			for (int i = 0; i < m_Intervals.Count; i++)
			{
				if (m_Intervals[i].m_IntervalId == intervalId)
				{
					m_Intervals.Remove(m_Intervals[i]);
					break;
				}
			}
		}
	}

	private new void OnEnable()
	{
		ClearDisposedInterval();
		m_gctick = 0f;
	}

	private void ClearDisposedInterval()
	{
		// Iterating backwards keeps removals from shifting items the loop has not yet visited.
		for (int i = m_Intervals.Count - 1; i >= 0; i--)
		{
			if (m_Intervals[i].IsDisposed())
			{
				m_Intervals.Remove(m_Intervals[i]);
			}
		}
	}

	private void Update()
	{
		// Frame time accumulates until it passes GC_TIME, then resets, so the sweep runs roughly
		// every 30 seconds.
		m_gctick += Time.deltaTime;
		if (m_gctick > GC_TIME)
		{
			m_gctick = 0f;
			ClearDisposedInterval();
		}
		if (m_Intervals.Count > 0)
		{
			long timeStamp = HEUtils.GetTimeStamp(false);
			// Items are checked in the order they were added, so due callbacks that share a frame
			// fire in start order.
			for (int i = 0; i < m_Intervals.Count; i++)
			{
				m_Intervals[i].AlertCheck(timeStamp);
			}
		}
	}
}
