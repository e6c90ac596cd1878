using System;

namespace Host
{
    /// <summary>
    /// Starts the game's scene and runs the player's commands from standard input, one a line,
    /// printing the answers; `quit` or the end of input closes the app.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Scene.Load();
            string line;
            while (!Scene.Ended && (line = Console.In.ReadLine()) != null)
            {
                Console.Out.Write(Scene.Run(line));
            }
            if (!Scene.Ended)
            {
                Scene.End();
            }
        }
    }
}
