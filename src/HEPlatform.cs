using System;

/// <summary>
/// Bridge to the phone's platform: the native dialog.
/// </summary>
public static class HEPlatform
{
    /// <summary>
    /// Shows a native dialog with up to three buttons (an empty one is left out); the callback gets
    /// the index of the button picked, 0 to 2.
    /// </summary>
    public static void ShowDialog(Action<int> callback, string title, string message, string button1, string button2, string button3)
    {
        NativeDialog.Show(title, message, new string[] { button1, button2, button3 }, callback);
    }
}
