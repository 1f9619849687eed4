using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Integrity;
using Integrity.Component;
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
            return Start(Path.Combine(Path.GetTempPath(), "integrity-tests-" + Guid.NewGuid().ToString("N")));
        }

        /// <summary>
        /// Starts a new game whose saves are in storage, as a fresh start of the program: nobody
        /// signed in, in trial.
        /// </summary>
        public static IntegrityGame Start(string storage)
        {
            if (ScreenManager.Instance != null) ScreenManager.Instance.Dispose();
            Environment.SetEnvironmentVariable("INTEGRITY_STORAGE_ROOT", storage);
            Storage = Path.Combine(storage, "Integrity");
            ClearSignedInGamers();
            Guide.SimulateTrialMode = true;
            EachFrame = null;
            game = new IntegrityGame();
            keys.Clear();
            Frame();
            return game;
        }

        /// <summary>Nobody is signed in any more, without the sign-out the stand-in would announce.</summary>
        public static void ClearSignedInGamers()
        {
            object gamers = typeof(SignedInGamerCollection).GetField("gamers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Gamer.SignedInGamers);
            ((System.Collections.IDictionary)gamers).Clear();
        }

        /// <summary>Called after every frame the driver runs (Start clears it).</summary>
        public static Action EachFrame;

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        static void Frame()
        {
            game.RunOneFrame();
            // What MonoGame's own run loop does after each frame: the graphics work the workers queued.
            Screen.Screen.RunQueuedGraphicsWork();
            if (EachFrame != null) EachFrame();
        }

        /// <summary>Runs frames until the condition holds; fails after maxFrames.</summary>
        public static void Until(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return;
                Frame();
            }
            Assert.True(condition(), "condition not reached in " + maxFrames + " frames; the screen is " + Current.GetType().Name);
        }

        /// <summary>Holds a key down for a number of frames, then lets it go.</summary>
        public static void Hold(Keys key, int frames)
        {
            keys.Add(key);
            Frames(frames);
            keys.Remove(key);
            Frames(10);
        }

        /// <summary>Holds a key for a few frames, then lets it go.</summary>
        public static void Press(Keys key)
        {
            keys.Add(key);
            Frames(6);
            keys.Remove(key);
            Frames(40);
        }

        /// <summary>The game's save folder (its storage container).</summary>
        public static string Storage;

        public static Screen.Screen Current { get { return ScreenManager.Instance.UpdateScreen; } }

        /// <summary>Presses the key, then runs frames until the screen of type T is current.</summary>
        public static T PressUntil<T>(Keys key) where T : Screen.Screen
        {
            Press(key);
            Until(() => Current is T);
            Frames(45);                 // the new screen fades in before it takes input
            return (T)Current;
        }

        /// <summary>Title, Start, No to signing in, storage: the main menu.</summary>
        public static Screen.MainMenu.MainMenuScreen ToMainMenu(bool signIn)
        {
            Until(() => Current is Screen.Title.TitleScreen);
            PressUntil<Screen.Dialog.YNDialog>(Keys.Enter);
            if (!signIn) Press(Keys.S);
            return PressUntil<Screen.MainMenu.MainMenuScreen>(Keys.Enter);
        }

        /// <summary>The volume an audio category plays at (MonoGame keeps it to itself).</summary>
        public static float Volume(string category)
        {
            object cat = ScreenManager.Instance.AudioEngineService.GetCategory(category);
            return ((float[])cat.GetType().GetField("_volume", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cat))[0];
        }

        /// <summary>The labels of a menu, in order.</summary>
        public static List<string> Labels(List<ComponentDescriptionContainer> labels)
        {
            return labels.ConvertAll(c => ((StringDescription)c.WorkDescription).Text.ToString());
        }
    }
}
