using System;
using Integrity.Debug;

namespace Integrity
{
    public static class Program
    {
        /// <summary>
        /// Runs the game; an unhandled exception is shown by the crash screen.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            try
            {
                using (IntegrityGame game = new IntegrityGame())
                {
                    game.Run();
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                using (DebugGameCrash crash = new DebugGameCrash(e))
                {
                    crash.Run();
                }
                if (Integrity.Screen.ScreenManager.Instance != null) Integrity.Screen.ScreenManager.Instance.Dispose();
            }
        }
    }
}
