using System;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Integrity.Audio;
using Integrity.Work;
using Integrity.Sleep;
using Integrity.AI;
using IntegrityQuest;

namespace Integrity.Screen
{
    /// <summary>
    /// Container that loads, stores, and draws screens.
    /// WHO:
    ///     ScreenManager: stores
    ///     Screen: stores, draws
    ///     
    /// HOW: Data structures
    ///     Screen: list (sortable)
    ///     ScreenManager: list of lists (Global[0], Single[1])
    ///     
    /// EDITABLE PROPERTIES:
    ///     None
    /// USER INTERACTIONS
    ///     None
    /// DEPENDENCY PROPERTIES (read from outside this object)
    ///     None
    ///  NOTES
    ///     This object is somewhat of a Singleton in that I define the Instance as being in a static variable.
    ///     However, it is not a complete singleton as you can create multiple instances of it and game may
    ///     choose not to use it. This is a design of convenience.    
    /// 
    /// </summary>
    public class ScreenManager
    {
        #region PRIVATE PROPERTIES

        /// <summary>
        /// Set by the constructor, so the latest ScreenManager created is the one Instance returns.
        /// </summary>
        private static ScreenManager instance;

        private Screen globalScreen;
        private Screen nextUpdateScreen;
        private Screen updateScreen;
        private GameTime updateTime;
        private Cue backgroundMusic;

        #endregion PRIVATE PROPERTIES

        #region PUBLIC PROPERTIES

        /// <summary>
        /// Responsible for egg timer, musics
        /// </summary>
        public Screen GlobalScreen { get { return globalScreen; } }

        public Screen NextUpdateScreen
        {
            get
            {
                return nextUpdateScreen;
            }
            set
            {
                nextUpdateScreen = value;
                // The first screen assigned also becomes the current screen straight away, so
                // Update can use it on the first frame. Later screens take over in Update.
                if (updateScreen == null) updateScreen = nextUpdateScreen;
                // A forced full collection runs on every screen switch, which may stall the frame
                // where it happens.
                System.GC.Collect(); //yuck - but it works and I'm lazy
            }
        }
        public Screen UpdateScreen { get { return updateScreen; } }
        public GameTime UpdateTime { get { return updateTime; } }

        public Cue BackgroundMusic { get { return backgroundMusic; } set { backgroundMusic = value; } }

        #endregion PUBLIC PROPERTIES
        public double PreferredRefreshRate = REFRESH_RATE_60;

        public string FoundationSoundBankName = "Foundation";

        public StorageDevice StorageDevice;
        public StorageContainer StorageContainer;

        /// <summary>
        /// These are frame lengths in milliseconds (1000 / rate), not rates. For example, 60 Hz
        /// gives 16.67 ms.
        /// </summary>
        public static double REFRESH_RATE_60 = 1000.0 / 60;
        public static double REFRESH_RATE_30 = 1000.0 / 30;
        public static double REFRESH_RATE_15 = 1000.0 / 15;
        public static double REFRESH_RATE_5 = 200;
        public static double REFRESH_RATE_1 = 1000;

        Integrity.Audio.AudioEngine audioEngine;
        public IAudioEngineService AudioEngineService { get { return audioEngine; } }
        public Game Game;
        Game game;

        /// <summary>
        /// Starts at PlayerIndex.Four until a game sets it. Sign-out only sends you to the title
        /// for this index.
        /// </summary>
        private PlayerIndex primaryPlayerIndex = PlayerIndex.Four;
        public PlayerIndex PrimaryPlayerIndex
        {
            get { return primaryPlayerIndex; }
            set
            {
                primaryPlayerIndex = value;
                if (this.GameDescription != null)
                    this.GameDescription.SetDefault();
            }
        }
        Viewport primaryViewport;
        public Viewport PrimaryViewport { get { return primaryViewport; } }

        public GameSave GameSave = null;

        GameDescription gameDescription;
        public GameDescription GameDescription
        {
            get { return gameDescription; }
            set
            {
                gameDescription = value;
                if (AudioEngineService != null)
                {
                    // Needs the "Music", "Effects" and "Voice" categories to exist in the audio
                    // engine. A null value throws here whenever an audio engine is present.
                    this.AudioEngineService.GetCategory("Music").SetVolume(gameDescription.MusicVolume);
                    this.AudioEngineService.GetCategory("Effects").SetVolume(gameDescription.EffectsVolume);
                    this.AudioEngineService.GetCategory("Voice").SetVolume(gameDescription.VoiceVolume);
                }
            }
        }

        bool exitFlag = false;
        public void Exit() { exitFlag = true; }

        public ContentManager TempContentManager;
        public Random Random = new Random();

        public System.Type GameSaveType;

        /// <summary>
        /// Turns off fixed time steps, because Update does its own pacing. It starts fifteen worker
        /// threads (five priorities by three indices) before the screens and audio exist.
        /// </summary>
        private ScreenManager(Game g, AudioEngineDescription aed, string gameName)
        {
            Game = g;
            TempContentManager = new ContentManager(g.Content.ServiceProvider);
            TempContentManager.RootDirectory = g.Content.RootDirectory;
            g.IsFixedTimeStep = false;
            primaryViewport = g.GraphicsDevice.Viewport;
            g.Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(g));
            // The default description is set before the threads start, so the audio categories
            // pick up its volumes once audio exists.
            this.GameDescription = new GameDescription(); //if the Title Screen is still there, this will get overwritten with the settings
            this.GameDescription.GameName = gameName;

            #region "INITIALIZE THREADS"
            //Create worker thread Highest
            workerHighest_3 = new Worker(Integrity.Header.THREAD_PRORITY_HIGHEST, Header.THREAD_INDEX_3);
            workerHighestThread_3 = new Thread(new ThreadStart(workerHighest_3.ThreadRun));
            workerHighestThread_3.Start();
            workerHighest_4 = new Worker(Integrity.Header.THREAD_PRORITY_HIGHEST, Header.THREAD_INDEX_4);
            workerHighestThread_4 = new Thread(new ThreadStart(workerHighest_4.ThreadRun));
            workerHighestThread_4.Start();
            workerHighest_5 = new Worker(Integrity.Header.THREAD_PRORITY_HIGHEST, Header.THREAD_INDEX_5);
            workerHighestThread_5 = new Thread(new ThreadStart(workerHighest_5.ThreadRun));
            workerHighestThread_5.Start();

            //Create worker thread AboveNormal
            workerAboveNormal_3 = new Worker(Integrity.Header.THREAD_PRORITY_ABOVE_NORMAL, Header.THREAD_INDEX_3);
            workerAboveNormalThread_3 = new Thread(new ThreadStart(workerAboveNormal_3.ThreadRun));
            workerAboveNormalThread_3.Start();
            workerAboveNormal_4 = new Worker(Integrity.Header.THREAD_PRORITY_ABOVE_NORMAL, Header.THREAD_INDEX_4);
            workerAboveNormalThread_4 = new Thread(new ThreadStart(workerAboveNormal_4.ThreadRun));
            workerAboveNormalThread_4.Start();
            workerAboveNormal_5 = new Worker(Integrity.Header.THREAD_PRORITY_ABOVE_NORMAL, Header.THREAD_INDEX_5);
            workerAboveNormalThread_5 = new Thread(new ThreadStart(workerAboveNormal_5.ThreadRun));
            workerAboveNormalThread_5.Start();

            //Create worker thread Normal
            workerNormal_3 = new Worker(Integrity.Header.THREAD_PRORITY_NORMAL, Header.THREAD_INDEX_3);
            workerNormalThread_3 = new Thread(new ThreadStart(workerNormal_3.ThreadRun));
            workerNormalThread_3.Start();
            workerNormal_4 = new Worker(Integrity.Header.THREAD_PRORITY_NORMAL, Header.THREAD_INDEX_4);
            workerNormalThread_4 = new Thread(new ThreadStart(workerNormal_4.ThreadRun));
            workerNormalThread_4.Start();
            workerNormal_5 = new Worker(Integrity.Header.THREAD_PRORITY_NORMAL, Header.THREAD_INDEX_5);
            workerNormalThread_5 = new Thread(new ThreadStart(workerNormal_5.ThreadRun));
            workerNormalThread_5.Start();

            //Create worker thread BelowNormal
            workerBelowNormal_3 = new Worker(Integrity.Header.THREAD_PRORITY_BELOW_NORMAL, Header.THREAD_INDEX_3);
            workerBelowNormalThread_3 = new Thread(new ThreadStart(workerBelowNormal_3.ThreadRun));
            workerBelowNormalThread_3.Start();
            workerBelowNormal_4 = new Worker(Integrity.Header.THREAD_PRORITY_BELOW_NORMAL, Header.THREAD_INDEX_4);
            workerBelowNormalThread_4 = new Thread(new ThreadStart(workerBelowNormal_4.ThreadRun));
            workerBelowNormalThread_4.Start();
            workerBelowNormal_5 = new Worker(Integrity.Header.THREAD_PRORITY_BELOW_NORMAL, Header.THREAD_INDEX_5);
            workerBelowNormalThread_5 = new Thread(new ThreadStart(workerBelowNormal_5.ThreadRun));
            workerBelowNormalThread_5.Start();

            //Create worker thread Lowest
            workerLowest_3 = new Worker(Integrity.Header.THREAD_PRORITY_LOWEST, Header.THREAD_INDEX_3);
            workerLowestThread_3 = new Thread(new ThreadStart(workerLowest_3.ThreadRun));
            workerLowestThread_3.Start();
            workerLowest_4 = new Worker(Integrity.Header.THREAD_PRORITY_LOWEST, Header.THREAD_INDEX_4);
            workerLowestThread_4 = new Thread(new ThreadStart(workerLowest_4.ThreadRun));
            workerLowestThread_4.Start();
            workerLowest_5 = new Worker(Integrity.Header.THREAD_PRORITY_LOWEST, Header.THREAD_INDEX_5);
            workerLowestThread_5 = new Thread(new ThreadStart(workerLowest_5.ThreadRun));
            workerLowestThread_5.Start();
            #endregion


            this.game = g;
            //Set up static instance
            instance = this;
            updateTime = new GameTime();
            Microsoft.Xna.Framework.GamerServices.SignedInGamer.SignedIn += new EventHandler<Microsoft.Xna.Framework.GamerServices.SignedInEventArgs>(SignedInGamer_SignedIn);
            Microsoft.Xna.Framework.GamerServices.SignedInGamer.SignedOut += new EventHandler<Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs>(SignedInGamer_SignedOut);

            globalScreen = new Screen();
            if (aed != null)
            {
                audioEngine = new Integrity.Audio.AudioEngine();
                audioEngine.Initialize(aed);
                globalScreen.Add(audioEngine);
            }
            SleepEventManager sem = new Integrity.Sleep.SleepEventManager();
            sem.Initialize(new BehaviorDescription());
            globalScreen.Add(sem);
        }

        void SignedInGamer_SignedIn(object sender, Microsoft.Xna.Framework.GamerServices.SignedInEventArgs e)
        {
        }

        void SignedInGamer_SignedOut(object sender, Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs e)
        {
            if (e.Gamer.PlayerIndex == primaryPlayerIndex)
            {
                Integrity.Screen.Transition.FadeBehavior.ApplyFadeBehavior("Title");
            }
        }

        /// <summary>
        /// A static method to create a ScreenManager object and bind it to a static variable that is accessible throuhout the game.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="aed"></param>
        public static void Initialize(Game g, AudioEngineDescription aed, string gameName)
        {
            instance = new ScreenManager(g, aed, gameName);
        }


        /// <summary>
        /// A static property that can be used to access the ScreenManager throughout the game.
        /// </summary>
        public static ScreenManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// The Update method controls how often the Draw method is called.  Lockstep indicates that Draw 
        /// will follow each Update cycle.  If we later add async Draw methods, we will need to create a separate
        /// timer at the bottom of this method that halts if the Draw takes too long.  We will also need to add
        /// another switch for the background image, as we may not always want to use lockstep with background transitions.
        /// </summary>
        /// <param name="gameTime"></param>
        /// 
        public void Update(GameTime gameTime)
        {
            updateTime = gameTime;
            //Once all the data is in we can process the animations
            globalScreen.UpdateWait();
            globalScreen.UpdateAdd();
            // An exception caught on a worker thread is thrown again here, on the game thread,
            // after each wait.
            if (Worker.ThreadException != null)
                throw Worker.ThreadException;
            // The old screen's pending work is waited for before NextUpdateScreen takes over, then
            // work for the new screen is added. This needs a screen to have been assigned before
            // the first Update.
            UpdateScreen.UpdateWait();
            updateScreen = NextUpdateScreen;
            UpdateScreen.UpdateAdd();

            if (Worker.ThreadException != null)
                throw Worker.ThreadException;

            // Shutdown runs inside Update, after this frame's work has been queued.
            if (exitFlag)
            {
                Dispose();
                game.Exit();
            }
            double totalMS = gameTime.ElapsedGameTime.TotalMilliseconds;
            // This pads short frames up to PreferredRefreshRate. For example, an 8 ms frame at 60
            // Hz sleeps for 8 ms. The flag is cleared for the sleep and set again after it.
            if (totalMS < PreferredRefreshRate)
            {
                Integrity.Work.Worker.HighPriorityThreadActive[1] = false;
                Thread.Sleep((int)(PreferredRefreshRate - totalMS));
                Integrity.Work.Worker.HighPriorityThreadActive[1] = true;
            }
        }

        /// <summary>
        /// Draw all the visible screens.  Note: that the Update cycle calls the background image cycle.
        /// </summary>
        public void Draw()
        {
            // The global screen draws first and may leave a render target bound. The backbuffer is
            // then restored and cleared before the current screen draws over it.
            game.GraphicsDevice.Clear(Color.Black);
            globalScreen.Draw();
            game.GraphicsDevice.SetRenderTarget(null);
            game.GraphicsDevice.Clear(Color.Black);
            UpdateScreen.Draw();
        }

        /// <summary>
        /// All exit flags are set before any thread is stopped. Each thread is then woken and
        /// joined.
        /// </summary>
        public void Dispose()
        {
            #region "SHUTDOWN THREADS"
            workerHighest_3.ExitFlag = true;
            workerHighest_4.ExitFlag = true;
            workerHighest_5.ExitFlag = true;
            workerAboveNormal_3.ExitFlag = true;
            workerAboveNormal_4.ExitFlag = true;
            workerAboveNormal_5.ExitFlag = true;
            workerNormal_3.ExitFlag = true;
            workerNormal_5.ExitFlag = true;
            workerNormal_4.ExitFlag = true;
            workerBelowNormal_3.ExitFlag = true;
            workerBelowNormal_4.ExitFlag = true;
            workerBelowNormal_5.ExitFlag = true;
            workerLowest_3.ExitFlag = true;
            workerLowest_4.ExitFlag = true;
            workerLowest_5.ExitFlag = true;
            WaitUntilDone(workerHighest_3, workerHighestThread_3);
            WaitUntilDone(workerHighest_4, workerHighestThread_4);
            WaitUntilDone(workerHighest_5, workerHighestThread_5);
            WaitUntilDone(workerAboveNormal_3, workerAboveNormalThread_3);
            WaitUntilDone(workerAboveNormal_4, workerAboveNormalThread_4);
            WaitUntilDone(workerAboveNormal_5, workerAboveNormalThread_5);
            WaitUntilDone(workerNormal_3, workerNormalThread_3);
            WaitUntilDone(workerNormal_4, workerNormalThread_4);
            WaitUntilDone(workerNormal_5, workerNormalThread_5);
            WaitUntilDone(workerBelowNormal_3, workerBelowNormalThread_3);
            WaitUntilDone(workerBelowNormal_4, workerBelowNormalThread_4);
            WaitUntilDone(workerBelowNormal_5, workerBelowNormalThread_5);
            WaitUntilDone(workerLowest_3, workerLowestThread_3);
            WaitUntilDone(workerLowest_4, workerLowestThread_4);
            WaitUntilDone(workerLowest_5, workerLowestThread_5);
            #endregion
        }
        private void WaitUntilDone(Worker worker, Thread thread)
        {
            // Workers of one level share one wait handle, so it is set until this one has ended;
            // a worker may be waiting for graphics work it queued for this thread.
            while (!thread.Join(10))
            {
                worker.Wakeup();
                Screen.RunQueuedGraphicsWork();
            }
        }

      
        #region "THREAD VARIABLES"
        private Thread workerHighestThread_3;
        private Worker workerHighest_3;
        private Thread workerHighestThread_4;
        private Worker workerHighest_4;
        private Thread workerHighestThread_5;
        private Worker workerHighest_5;
        private Thread workerAboveNormalThread_3;
        private Worker workerAboveNormal_3;
        private Thread workerAboveNormalThread_4;
        private Worker workerAboveNormal_4;
        private Thread workerAboveNormalThread_5;
        private Worker workerAboveNormal_5;
        private Thread workerNormalThread_3;
        private Worker workerNormal_3;
        private Thread workerNormalThread_4;
        private Worker workerNormal_4;
        private Thread workerNormalThread_5;
        private Worker workerNormal_5;
        private Thread workerBelowNormalThread_3;
        private Worker workerBelowNormal_3;
        private Thread workerBelowNormalThread_4;
        private Worker workerBelowNormal_4;
        private Thread workerBelowNormalThread_5;
        private Worker workerBelowNormal_5;
        private Thread workerLowestThread_3;
        private Worker workerLowest_3;
        private Thread workerLowestThread_4;
        private Worker workerLowest_4;
        private Thread workerLowestThread_5;
        private Worker workerLowest_5;
        #endregion
    }
}
