using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework.Input;
using Integrity;
using Integrity.Screen;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Integrity.Tests
{
    /// <summary>
    /// Runs the game as Main starts it, a frame at a time, on one thread for the whole test run
    /// (MonoGame binds its graphics to the first thread that uses them), and presses keys the
    /// way a player would: through the keyboard state MonoGame's window fills.
    /// </summary>
    public static class GameDriver
    {
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        // The pressed keys, as the game window's platform keeps them.
        static List<Keys> keys { get { return (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); } }
        static IntegrityGame game;

        static GameDriver()
        {
            Thread t = new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); });
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>Runs the test body on the game thread.</summary>
        public static void Run(Action body)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() => { try { body(); } catch (Exception e) { error = e; } finally { done.Set(); } });
                done.Wait();
            }
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Starts a new game (the last one's workers are stopped; games are not disposed, as in
        /// Main) with its saves in a fresh folder, and runs its first frame.
        /// </summary>
        public static IntegrityGame Start()
        {
            if (ScreenManager.Instance != null) ScreenManager.Instance.Dispose();
            string storage = Path.Combine(Path.GetTempPath(), "integrity-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("INTEGRITY_STORAGE_ROOT", storage);
            game = new IntegrityGame();
            keys.Clear();
            game.RunOneFrame();
            return game;
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) game.RunOneFrame();
        }

        /// <summary>Runs frames until the condition holds; fails after maxFrames.</summary>
        public static void Until(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return;
                game.RunOneFrame();
            }
            Assert.True(condition(), "condition not reached in " + maxFrames + " frames");
        }

        /// <summary>Holds a key for a few frames, then lets it go.</summary>
        public static void Press(Keys key)
        {
            keys.Add(key);
            Frames(4);
            keys.Remove(key);
            Frames(4);
        }

        public static Screen.Screen Current { get { return ScreenManager.Instance.UpdateScreen; } }
    }
}
