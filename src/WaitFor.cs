using System.Collections;

public static class WaitFor
{
    /// <summary>
    /// A coroutine that ends after the given number of frames.
    /// </summary>
    public static IEnumerator Frames(int frameCount)
    {
        for (int i = 0; i < frameCount; i++)
        {
            yield return null;
        }
    }
}
