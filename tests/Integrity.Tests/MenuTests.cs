/*
 * Drives the front end with the keys a player uses: S moves down, Enter chooses, Escape backs out,
 * and A and D change an option's value. The title, sign-in and storage steps lead to a main menu
 * whose items depend on sign-in, trial mode and an autosave file. Accepted options are written to
 * Integrity_Options.xml in the storage folder and read back when GameDriver.Start is given that
 * folder again, while backing out writes nothing. The credits, the marketplace unlock, the menu
 * flash and dialog text wrapping are also covered.
 */
using System.Collections.Generic;
using System.IO;
using Integrity.Component;
using Integrity.Screen;
using Integrity.Screen.Credits;
using Integrity.Screen.Dialog;
using Integrity.Screen.MainMenu;
using Integrity.Screen.Options;
using Integrity.Screen.Title;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Integrity.Tests
{
    /// <summary>The menu paths, driven with the keys a player presses.</summary>
    public class MenuTests
    {
        [Fact]
        public void SigningInAtTheTitleLeadsThroughStorageToTheTrialMainMenu()
        {
            GameDriver.Run(() =>
            {
                GameDriver.Start();
                MainMenuScreen menu = GameDriver.ToMainMenu(signIn: true);

                Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
                // In trial mode, a signed-in player gets Unlock as the second item and no
                // Continue.
                Assert.Equal(new List<string> { "New", "Unlock", "Options", "Credits", "Return to Game Library" },
                    GameDriver.Labels(menu.MenuLabels));
                // The storage container creates its folder when it is opened, so the folder shows
                // that storage was chosen and opened.
                Assert.True(Directory.Exists(GameDriver.Storage));
            });
        }

        [Fact]
        public void NotSigningInGoesToStorageAndAMainMenuWithoutUnlock()
        {
            GameDriver.Run(() =>
            {
                GameDriver.Start();
                MainMenuScreen menu = GameDriver.ToMainMenu(signIn: false);

                Assert.Null(Gamer.SignedInGamers[PlayerIndex.One]);
                Assert.Equal(new List<string> { "New", "Options", "Credits", "Return to Game Library" },
                    GameDriver.Labels(menu.MenuLabels));
                // No options file: the defaults stand.
                GameDescription gd = ScreenManager.Instance.GameDescription;
                Assert.False(gd.InvertedYAxis);
                Assert.Equal(1f, gd.MusicVolume);
                // The voice default of 1.4 is higher than music's 1.0; the options test below
                // starts from these values.
                Assert.Equal(1.4f, gd.VoiceVolume);
            });
        }

        [Fact]
        public void TheFocusedItemFlashesAndGoesOnFlashingAfterAMove()
        {
            GameDriver.Run(() =>
            {
                GameDriver.Start();
                MainMenuScreen menu = GameDriver.ToMainMenu(signIn: false);
                // Moves focus to the second item, which is the background index read below.
                GameDriver.Press(Keys.S);
                HashSet<byte> alphas = new HashSet<byte>();
                // The alpha of the focused item's background is collected every frame. More than
                // 10 distinct values over 150 frames means the color keeps changing after the move
                // rather than settling.
                GameDriver.EachFrame = () => alphas.Add(((ImageDescription)menu.MenuBackgrounds[1].UpdateDescription).Color.A);
                GameDriver.Frames(150);
                Assert.True(alphas.Count > 10, "the focused item does not flash");
            });
        }

        [Fact]
        public void EscapeFromTheMainMenuReturnsToTheTitle()
        {
            GameDriver.Run(() =>
            {
                GameDriver.Start();
                GameDriver.ToMainMenu(signIn: false);
                // Passes once the title screen is current again.
                GameDriver.PressUntil<TitleScreen>(Keys.Escape);
            });
        }

        [Fact]
        public void OptionsAcceptedAreSavedAndReadBackAtTheNextStart()
        {
            GameDriver.Run(() =>
            {
                GameDriver.Start();
                // Keeps the folder above the container folder, so the second Start reuses the same
                // files.
                string storage = Path.GetDirectoryName(GameDriver.Storage);
                GameDriver.ToMainMenu(signIn: false);
                GameDriver.Press(Keys.S);
                // New, then Options one item down, in the menu without Unlock.
                GameDriver.PressUntil<OptionsScreen>(Keys.Enter);
                GameDriver.Press(Keys.A);            // Inverted Y: Yes
                GameDriver.Press(Keys.S);
                GameDriver.Press(Keys.D);            // Look sensitivity: High
                GameDriver.Press(Keys.S);
                // A and D move a volume by 0.2: music goes from 1.0 to 0.8, and voice goes from
                // its 1.4 default down to 1.2.
                GameDriver.Press(Keys.A);            // Music 0.8
                GameDriver.Press(Keys.S);
                GameDriver.Press(Keys.D);            // Effects 1.2
                GameDriver.Press(Keys.S);
                GameDriver.Press(Keys.A);            // Voice 1.2
                // Enter accepts the options, which writes the file before the main menu returns.
                GameDriver.PressUntil<MainMenuScreen>(Keys.Enter);
                Assert.True(File.Exists(Path.Combine(GameDriver.Storage, "Integrity_Options.xml")));

                // A fresh start on the same storage must load the saved file rather than the
                // defaults.
                GameDriver.Start(storage);
                GameDriver.ToMainMenu(signIn: false);
                GameDescription gd = ScreenManager.Instance.GameDescription;
                Assert.True(gd.InvertedYAxis);
                Assert.Equal(2, gd.LookSensitivity);
                Assert.Equal(0.8f, gd.MusicVolume, 3);
                Assert.Equal(1.2f, gd.EffectsVolume, 3);
                Assert.Equal(1.2f, gd.VoiceVolume, 3);
                // The loaded music volume must also reach the engine's Music category, not just
                // the GameDescription.
                Assert.Equal(0.8f, GameDriver.Volume("Music"), 3);
            });
        }

        [Fact]
        public void BackFromOptionsKeepsTheSettingsAndWritesNothing()
        {
            GameDriver.Run(() =>
            {
                GameDriver.Start();
                GameDriver.ToMainMenu(signIn: false);
                GameDriver.Press(Keys.S);
                GameDriver.PressUntil<OptionsScreen>(Keys.Enter);
                // Two presses pass Inverted Y and look sensitivity to reach music.
                GameDriver.Press(Keys.S);
                GameDriver.Press(Keys.S);
                GameDriver.Press(Keys.D);            // Music 1.2, previewed
                GameDriver.PressUntil<MainMenuScreen>(Keys.Escape);

                // Escape discards the previewed change: no file is written, and the music volume
                // is back at its 1.0 default.
                Assert.False(File.Exists(Path.Combine(GameDriver.Storage, "Integrity_Options.xml")));
                Assert.Equal(1f, ScreenManager.Instance.GameDescription.MusicVolume);
            });
        }

        [Fact]
        public void ContinueIsOfferedOnlyWithAnAutoSaveAndNotInTrial()
        {
            GameDriver.Run(() =>
            {
                GameDriver.Start();
                string storage = Path.GetDirectoryName(GameDriver.Storage);
                Directory.CreateDirectory(GameDriver.Storage);
                // A minimal autosave file is enough for the menu to treat a save as present.
                File.WriteAllText(Path.Combine(GameDriver.Storage, "Integrity_AutoSave.xml"), "<GameSave />");
                // The first start is in trial mode, so Continue is absent even with the file.
                Assert.DoesNotContain("Continue", GameDriver.Labels(GameDriver.ToMainMenu(signIn: false).MenuLabels));

                GameDriver.Start(storage);
                Guide.SimulateTrialMode = false;     // bought: only a test may say so
                // Once bought, Continue sits second, right after New.
                Assert.Equal("Continue", GameDriver.Labels(GameDriver.ToMainMenu(signIn: false).MenuLabels)[1]);
            });
        }

        [Fact]
        public void TheMainMenuCreatorFindsTheAutoSaveAndShowsTheMainMenu()
        {
            GameDriver.Run(() =>
            {
                GameDriver.Start();
                Directory.CreateDirectory(GameDriver.Storage);
                File.WriteAllText(Path.Combine(GameDriver.Storage, "Integrity_AutoSave.xml"), "<GameSave />");
                MainMenuScreen menu = GameDriver.ToMainMenu(signIn: false);
                // The creator behavior is added to the current menu, and it must replace that menu
                // with a new main menu.
                MainMenuCreatorBehavior creator = new MainMenuCreatorBehavior();
                creator.Initialize(new MainMenuCreatorBehaviorDescription());
                menu.Add(creator);
                GameDriver.Until(() => GameDriver.Current is MainMenuScreen && GameDriver.Current != menu);
                // NewGame false shows the creator found and used the autosave.
                Assert.False(ScreenManager.Instance.GameSave.NewGame);
            });
        }

        /// <summary>
        /// Subclass that lets the test set the dialog's font field and call FormatMessage directly,
        /// with the same Font14 the test measures with.
        /// </summary>
        class WrappingDialog : DialogBox
        {
            public string Wrap(string message)
            {
                font = ScreenManager.Instance.Game.Content.Load<SpriteFont>("Fonts/Font14");
                return FormatMessage(message);
            }
        }

        [Fact]
        public void DialogMessagesWrapWithinTheBox()
        {
            GameDriver.Run(() =>
            {
                GameDriver.Start();
                const string message = "Error reading storage device. Game progress will not be saved. Would you like to select a different storage device?";
                string wrapped = new WrappingDialog().Wrap(message);
                SpriteFont font = ScreenManager.Instance.Game.Content.Load<SpriteFont>("Fonts/Font14");
                // Turning line breaks back into spaces must restore the message exactly, so
                // wrapping may only break at spaces and never splits or drops a word.
                Assert.Equal(message, wrapped.Replace("\n", " ").Trim());
                // Each wrapped line must measure at most 425 pixels wide in Font14.
                Assert.All(wrapped.Split('\n'), line => Assert.True(font.MeasureString(line).X <= 425, "too wide: " + line));
            });
        }

        [Fact]
        public void CreditsAndBack()
        {
            GameDriver.Run(() =>
            {
                GameDriver.Start();
                GameDriver.ToMainMenu(signIn: false);
                GameDriver.Press(Keys.S);
                // Two steps down from New reach Credits (New, Options, Credits) when not signed
                // in.
                GameDriver.Press(Keys.S);
                GameDriver.PressUntil<CreditsScreen>(Keys.Enter);
                GameDriver.PressUntil<MainMenuScreen>(Keys.Escape);
            });
        }

        [Fact]
        public void UnlockOpensAndClosesTheMarketplaceAndTheGameStaysInTrial()
        {
            GameDriver.Run(() =>
            {
                GameDriver.Start();
                MainMenuScreen menu = GameDriver.ToMainMenu(signIn: true);
                bool opened = false;
                // Guide.IsVisible is sampled every frame, since the marketplace opens and closes
                // again before the test could check it once.
                GameDriver.EachFrame = () => opened |= Guide.IsVisible;
                GameDriver.Press(Keys.S);
                // Signed in, the second item is Unlock.
                GameDriver.Press(Keys.Enter);
                GameDriver.Until(() => GameDriver.Current is MainMenuScreen && GameDriver.Current != menu);
                Assert.True(opened);
                // Opening and closing the marketplace buys nothing, so the game is still in trial
                // mode.
                Assert.True(Guide.IsTrialMode);
            });
        }

        [Fact]
        public void UnlockWithNobodySignedInAnyMoreReturnsToTheMainMenu()
        {
            GameDriver.Run(() =>
            {
                GameDriver.Start();
                MainMenuScreen menu = GameDriver.ToMainMenu(signIn: true);
                // The player is signed out after the menu was built, so Unlock is still listed and
                // chosen with nobody signed in.
                GameDriver.ClearSignedInGamers();
                GameDriver.Press(Keys.S);
                GameDriver.Press(Keys.Enter);
                GameDriver.Until(() => GameDriver.Current is MainMenuScreen && GameDriver.Current != menu);
                Assert.True(Guide.IsTrialMode);
            });
        }
    }
}
