using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Integrity.Tests
{
    /// <summary>The game run as its own process, played with xdotool on the test display.</summary>
    public class ExitTests
    {
        static void Key(string key, int waitMs)
        {
            foreach (string action in new[] { "keydown", "keyup" })
            {
                using (Process p = Process.Start("xdotool", action + " " + key)) p.WaitForExit();
                Thread.Sleep(150);
            }
            Thread.Sleep(waitMs);
        }

        [Fact]
        public void ReturnToGameLibraryEndsTheProcessCleanly()
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Integrity.dll"));
            start.Environment["INTEGRITY_STORAGE_ROOT"] = Path.Combine(Path.GetTempPath(), "integrity-exit-" + Guid.NewGuid().ToString("N"));
            using (Process game = Process.Start(start))
            {
                Thread.Sleep(6000);
                Key("Return", 2500);        // title: Start
                Key("s", 1000);             // No to signing in
                Key("Return", 4000);        // storage, then the main menu
                for (int i = 0; i < 3; i++) Key("s", 1000);
                Key("Return", 0);           // Return to Game Library
                Assert.True(game.WaitForExit(20000), "the game did not end");
                Assert.Equal(0, game.ExitCode);
            }
        }
    }
}
