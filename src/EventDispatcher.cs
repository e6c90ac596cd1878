/*
 * Keeps one multicast PixelVoyageModelEventHandle per int event key; listeners are combined in or
 * taken out, and Dispatch calls the whole chain.
 */
using System.Collections.Generic;

/// <summary>
/// A model's listeners by event key.
/// </summary>
public class EventDispatcher
{
    private Dictionary<int, PixelVoyageModelEventHandle> m_Listeners = new Dictionary<int, PixelVoyageModelEventHandle>();

    public void AddEventListener(int eventType, PixelVoyageModelEventHandle listener)
    {
        PixelVoyageModelEventHandle handle;
        m_Listeners.TryGetValue(eventType, out handle);
        // A new key leaves handle null, and null plus a listener gives just that listener.
        m_Listeners[eventType] = handle + listener;
    }

    public void RemoveEventListener(int eventType, PixelVoyageModelEventHandle listener)
    {
        PixelVoyageModelEventHandle handle;
        if (m_Listeners.TryGetValue(eventType, out handle))
        {
            // Taking out the last listener stores null, which Dispatch's null check then skips.
            m_Listeners[eventType] = handle - listener;
        }
    }

    public void Dispatch(int eventType)
    {
        PixelVoyageModelEventHandle handle;
        if (m_Listeners.TryGetValue(eventType, out handle) && handle != null)
        {
            handle();
        }
    }
}
