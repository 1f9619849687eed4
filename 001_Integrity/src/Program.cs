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
                // Not disposed: MonoGame's DesktopGL crashes starting a second game (the crash
                // screen) after the first one's GL context was disposed.
                new IntegrityGame().Run();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                new DebugGameCrash(e).Run();
                if (Integrity.Screen.ScreenManager.Instance != null) Integrity.Screen.ScreenManager.Instance.Dispose();
            }
        }
    }
}
