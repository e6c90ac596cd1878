// Stands in for the phone's native dialog (the device side of src HEPlatform.ShowDialog): it prints
// the dialog to standard output, and the host's command `answer N` picks button N.
using System;

public static class NativeDialog
{
    private static string[] m_Buttons;

    private static Action<int> m_Callback;

    public static void Show(string title, string message, string[] buttons, Action<int> callback)
    {
        m_Buttons = buttons;
        m_Callback = callback;
        Console.WriteLine("dialog: " + title + (string.IsNullOrEmpty(title) ? "" : " - ") + message);
        for (int i = 0; i < buttons.Length; i++)
        {
            if (!string.IsNullOrEmpty(buttons[i]))
            {
                Console.WriteLine("  " + i + ": " + buttons[i]);
            }
        }
    }

    /// <summary>
    /// Picks button N of the open dialog; false when no dialog is open or it has no button N.
    /// </summary>
    public static bool Answer(int button)
    {
        if (m_Callback == null || button < 0 || button >= m_Buttons.Length || string.IsNullOrEmpty(m_Buttons[button]))
        {
            return false;
        }
        Action<int> callback = m_Callback;
        m_Callback = null;
        callback(button);
        return true;
    }
}
