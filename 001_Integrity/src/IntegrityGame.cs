using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Integrity.Audio;
using Integrity.QuestSystem;
using Integrity.Tree;
using Integrity.Screen;
using Integrity.Screen.Title;
using Integrity.Screen.MainMenu;
using Integrity.Screen.Play;

namespace Integrity
{
    /// <summary>
    /// The game: a 1280x720 window whose update and draw are handed on to the ScreenManager,
    /// starting at the title screen.
    /// </summary>
    public class IntegrityGame : Game
    {
        GraphicsDeviceManager graphics;

        public IntegrityGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            // The terrain uses 32-bit indices.
            graphics.GraphicsProfile = Microsoft.Xna.Framework.Graphics.GraphicsProfile.HiDef;
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            base.Initialize();
            AudioEngineDescription audio = new AudioEngineDescription();
            audio.AudioEngineName = Content.RootDirectory + "/Audio/Integrity.xgs";
            audio.WaveBanks = new List<string> { Content.RootDirectory + "/Audio/Integrity.xwb" };
            audio.SoundBankMapping = new Dictionary<string, string> { { "Foundation", Content.RootDirectory + "/Audio/Foundation.xsb" } };
            ScreenManager.Initialize(this, audio, "Integrity");
            ScreenManager.Instance.GameSave = new GameSave();
            new QuestService("Quests/QuestFileNames");
            // The trees of every kind are made in the background while the menus run.
            TreeContentManager.Initialize(this, 3);
            foreach (string kind in new[] { "Gardenwood", "Rug", "Birch", "Graywood", "Pine" })
                TreeContentManager.Instance.LoadTree(kind);
            ScreenFactoryMgr.Initialize();
            ScreenFactoryMgr.Instance.Register("Title", new TitleScreenFactory());
            ScreenFactoryMgr.Instance.Register("Main Menu", new MainMenuFactory());
            ScreenFactoryMgr.Instance.Register("New", new PlayScreenFactory());
            ScreenFactoryMgr.Instance.Register("Continue", new PlayScreenFactory());
            ScreenFactoryMgr.Instance.Get("Title").CreateScreen();
        }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            ScreenManager.Instance.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            ScreenManager.Instance.Draw();
            base.Draw(gameTime);
        }

        protected override void OnExiting(object sender, ExitingEventArgs args)
        {
            // The workers are foreground threads: they are ended before the process can end.
            ScreenManager.Instance.Dispose();
            base.OnExiting(sender, args);
        }
    }
}
