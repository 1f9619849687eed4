/*
 * Plays a new game through GameDriver and checks the world it builds. Terrain clusters 31 units
 * square load in a five-by-five block around the camera and unload once the camera leaves them.
 * The player walks 1.5 units above the ground and turns with a clamped pitch, a fog transition
 * moves its start and end separately, and the pause menu's items lead back to play, options, the
 * controller view and the main menu. Two tests run a component directly, without the game: the
 * camera's starting matrices and the cluster manager's scan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integrity.AI.Draw3D;
using Integrity.Camera;
using Integrity.Cluster;
using Integrity.Player;
using Integrity.Screen.Dialog;
using Integrity.Screen.MainMenu;
using Integrity.Screen.Options;
using Integrity.Screen.Pause;
using Integrity.Screen.Play;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Integrity.Tests
{
    /// <summary>The new game: the play world the main menu's New builds, and pause.</summary>
    public class PlayTests
    {
        /// <summary>
        /// The factory's start position, used by the tests to work out which clusters surround the
        /// player.
        /// </summary>
        static readonly Vector3 start = new PlayScreenFactory().Start;

        /// <summary>Main menu, New: the play screen with its player on the loaded ground.</summary>
        internal static PlayScreen NewGame(bool signIn = false)
        {
            GameDriver.Start();
            GameDriver.ToMainMenu(signIn);
            PlayScreen play = GameDriver.PressUntil<PlayScreen>(Keys.Enter);
            // The player service is registered only some frames after the play screen is current.
            // The 30 further frames let the world run before callers read it.
            GameDriver.Until(() => play.Services.GetService(typeof(IPlayerService)) != null);
            GameDriver.Frames(30);
            return play;
        }

        static IClusterManagerService Clusters(PlayScreen play)
        {
            return (IClusterManagerService)play.Services.GetService(typeof(IClusterManagerService));
        }

        static Vector3 PlayerPosition(PlayScreen play)
        {
            IPlayerService player = (IPlayerService)play.Services.GetService(typeof(IPlayerService));
            // The player's position is the translation of its component's update-side world
            // matrix.
            return ((Integrity.GameMap.MapComponentDescription)player.Component.DescriptionContainer.UpdateDescription).World.Translation;
        }

        static bool Loaded(IClusterManagerService clusters, int x, int z)
        {
            // Cluster (x, z) covers x * 31 to x * 31 + 31, so adding 16 gives a point inside it;
            // for example, cluster 2 gives 78, between 62 and 93.
            return clusters.IsOnHeightmap(new Vector3(x * 31 + 16, 0, z * 31 + 16));
        }

        [Fact]
        public void ANewGameLoadsTheTerrainClustersAroundThePlayer()
        {
            GameDriver.Run(() =>
            {
                PlayScreen play = NewGame();
                IClusterManagerService clusters = Clusters(play);
                // Integer division by 31 gives the cluster holding a point, which here is the
                // start.
                int cx = (int)start.X / 31, cz = (int)start.Z / 31;
                // Waits for the whole block from cx - 2 to cx + 2 on both axes, 25 clusters, to
                // load.
                GameDriver.Until(() => Enumerable.Range(-2, 5).All(dx => Enumerable.Range(-2, 5).All(dz => Loaded(clusters, cx + dx, cz + dz))), 1500);
                // cx + 3 lies just outside that block, so it must not load.
                Assert.False(Loaded(clusters, cx + 3, cz));
                Assert.False(clusters.IsOnHeightmap(new Vector3(-10, 0, start.Z)));     // west of cluster 0
                // GetHeight gives -1000 for a point on no loaded heightmap.
                Assert.Equal(-1000, clusters.GetHeight(new Vector3(-10, 0, start.Z)));
                Vector3 p = PlayerPosition(play);
                // The player stands 1.5 units above the terrain height under it.
                Assert.Equal(clusters.GetHeight(p) + 1.5f, p.Y, 2);
            });
        }

        [Fact]
        public void ThePlayerWalksOnTheTerrainAndTurnsWithThePitchClamped()
        {
            GameDriver.Run(() =>
            {
                PlayScreen play = NewGame();
                IClusterManagerService clusters = Clusters(play);
                Vector3 before = PlayerPosition(play);
                GameDriver.Hold(Keys.W, 90);
                Vector3 after = PlayerPosition(play);
                // Holding W must carry the player more than 3 units while still keeping it 1.5
                // above the ground.
                Assert.True(Vector3.Distance(before, after) > 3, "the player did not move");
                Assert.Equal(clusters.GetHeight(after) + 1.5f, after.Y, 2);
                IPlayerService player = (IPlayerService)play.Services.GetService(typeof(IPlayerService));
                // The player's model must stand where the player is.
                Assert.True(Vector3.Distance(after, player.ModelDescription.World.Translation) < 0.001f, "the model is not where the player is");

                ICameraService camera = (ICameraService)play.Services.GetService(typeof(ICameraService));
                Vector3 look = camera.UpdateDescription.Target - camera.UpdateDescription.Position;
                // Yaw is the angle of the look direction in the X-Z plane.
                float yaw = (float)Math.Atan2(look.Z, look.X);
                GameDriver.Hold(Keys.Left, 30);
                look = camera.UpdateDescription.Target - camera.UpdateDescription.Position;
                // Holding Left must change that angle, compared to two decimal places.
                Assert.NotEqual(yaw, (float)Math.Atan2(look.Z, look.X), 2);

                GameDriver.Hold(Keys.Up, 240);
                look = Vector3.Normalize(camera.UpdateDescription.Target - camera.UpdateDescription.Position);
                float pitch = (float)Math.Asin(look.Y);
                // After 240 held frames of Up, the pitch, the arcsine of the unit look vector's Y,
                // must stop between 0.5 and 0.9 radians, well short of straight up at about 1.57.
                Assert.InRange(pitch, 0.5f, 0.9f);
            });
        }

        [Fact]
        public void ClustersTheCameraHasLeftAreUnloadedAndNewOnesLoaded()
        {
            GameDriver.Run(() =>
            {
                PlayScreen play = NewGame();
                IClusterManagerService clusters = Clusters(play);
                ICameraService camera = (ICameraService)play.Services.GetService(typeof(ICameraService));
                Vector3 away = start + new Vector3(310, 0, 0);
                // The camera holds a position in both its update and its draw description, and
                // both are set so they agree.
                camera.UpdateDescription.Position = away;
                camera.DrawDescription.Position = away;
                // 310 units is ten clusters east, far outside the start block, so the start must
                // unload as the new area loads.
                GameDriver.Until(() => clusters.IsOnHeightmap(away) && !clusters.IsOnHeightmap(start), 3000);
            });
        }

        [Fact]
        public void AClusterUnloadedWhileNoLoadIsPendingLoadsAgainWhenTheCameraReturns()
        {
            GameDriver.Run(() =>
            {
                PlayScreen play = NewGame();
                IClusterManagerService clusters = Clusters(play);
                ICameraService camera = (ICameraService)play.Services.GetService(typeof(ICameraService));
                int cx = (int)start.X / 31, cz = (int)start.Z / 31;
                Action<Vector3> moveTo = p => { camera.UpdateDescription.Position = p; camera.DrawDescription.Position = p; };
                Vector3 east = start + new Vector3(62, 0, 0);
                // Out east and back: the loaded clusters then span cx - 2 to cx + 4.
                moveTo(east);
                // At east, the camera's cluster is cx + 2 and its block runs from cx to cx + 4, so
                // cx + 4 must load and cx - 2 unload.
                GameDriver.Until(() => Loaded(clusters, cx + 4, cz) && !Loaded(clusters, cx - 2, cz), 3000);
                moveTo(start);
                GameDriver.Until(() => Loaded(clusters, cx - 2, cz), 3000);
                // These frames let pending loads finish, so the next trip east starts with no load
                // pending.
                GameDriver.Frames(120);
                // East again needs no load; cx - 2 is left behind and unloads.
                moveTo(east);
                GameDriver.Until(() => !Loaded(clusters, cx - 2, cz), 3000);
                moveTo(start);
                // cx - 2 must load again even though it was unloaded while nothing was pending.
                GameDriver.Until(() => Loaded(clusters, cx - 2, cz), 3000);
            });
        }

        [Fact]
        public void AFogTransitionMovesTheFogStartAndEndByTheirOwnAmounts()
        {
            GameDriver.Run(() =>
            {
                PlayScreen play = NewGame();
                float start0 = play.FogStart, end0 = play.FogEnd;
                FogTransitionBehavior fog = new FogTransitionBehavior();
                // Start and end are given different amounts, 30 and 60, over one second.
                fog.Initialize(new FogTransitionBehaviorDescription { FogStartTransition = 30, FogEndTransition = 60, Duration = TimeSpan.FromSeconds(1) });
                play.Add(fog);
                GameDriver.Until(() => Math.Abs(play.FogEnd - (end0 + 60)) < 0.01f, 1500);
                // Once the end has moved its full 60, the start must have moved by its own 30, not
                // by the end's amount.
                Assert.Equal(start0 + 30, play.FogStart, 2);
            });
        }

        [Fact]
        public void TheCameraStartsWithTheViewAndProjectionOfItsDescription()
        {
            // NearPlainDistance and FarPlainDistance are the description's own field names.
            CameraComponentDescription d = new CameraComponentDescription
            {
                Position = start, Target = start + Vector3.UnitZ, UpVector = Vector3.Up,
                FieldOfView = MathHelper.PiOver4, AspectRatio = 16 / 9f, NearPlainDistance = 0.1f, FarPlainDistance = 500,
            };
            CameraComponent camera = new CameraComponent();
            camera.Initialize(d);
            Matrix view = Matrix.CreateLookAt(start, start + Vector3.UnitZ, Vector3.Up);
            Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 16 / 9f, 0.1f, 500);
            // Initialize alone must fill both the update and the draw description with the same
            // matrices built from the description.
            Assert.Equal(view, camera.UpdateDescription.View);
            Assert.Equal(projection, camera.UpdateDescription.Projection);
            Assert.Equal(view, camera.DrawDescription.View);
            Assert.Equal(projection, camera.DrawDescription.Projection);
        }

        [Fact]
        public void TheClusterManagerAsksForTheFiveByFiveClustersAroundTheCameraNotYetLoaded()
        {
            WorkEventClusterManager scan = new WorkEventClusterManager();
            ClusterId loaded = new ClusterId { X = 2, Z = 3 };
            scan.LoadedClusters = new Dictionary<ClusterId, ClusterId> { { loaded, loaded } };
            // 80 / 31 and 100 / 31 give cluster (2, 3), whose block runs X 0 to 4 and Z 1 to 5: 25
            // clusters minus the one already loaded leaves 24.
            scan.CameraPosition = new Vector3(80, 0, 100);          // cluster (2, 3)
            scan.Execute(null);
            Assert.Equal(24, scan.ClustersToCreate.Count);
            Assert.All(scan.ClustersToCreate, c => { Assert.InRange(c.X, 0, 4); Assert.InRange(c.Z, 1, 5); });
            Assert.DoesNotContain(scan.ClustersToCreate, c => c.X == 2 && c.Z == 3);

            // Cluster (0, 0): the block from -2 to 2 is cut to 0 to 2 on each axis, giving 9, none
            // of them loaded.
            scan.CameraPosition = new Vector3(10, 0, 10);           // at the world's edge
            scan.Execute(null);
            // The result is 9, not 24 + 9, so each Execute rebuilds ClustersToCreate.
            Assert.Equal(9, scan.ClustersToCreate.Count);
        }

        [Fact]
        public void PauseReturnsToTheSameWorldAndItsItemsLeadWhereTheySay()
        {
            GameDriver.Run(() =>
            {
                PlayScreen play = NewGame(signIn: true);
                // Enter during play opens the pause screen, and Return is its first item.
                GameDriver.PressUntil<PauseScreen>(Keys.Enter);
                GameDriver.Press(Keys.Enter);                              // Return
                GameDriver.Until(() => GameDriver.Current == play);

                GameDriver.PressUntil<PauseScreen>(Keys.Enter);
                GameDriver.Press(Keys.S);
                GameDriver.Press(Keys.S);                                  // Options
                GameDriver.PressUntil<OptionsScreen>(Keys.Enter);
                // Escape from Options returns to the pause screen with focus back on the first
                // item, which is why three presses follow to reach Controller View.
                GameDriver.PressUntil<PauseScreen>(Keys.Escape);
                GameDriver.Press(Keys.S);
                GameDriver.Press(Keys.S);
                GameDriver.Press(Keys.S);                                  // Controller View
                GameDriver.Press(Keys.Enter);
                // The controller screen is recognized by its type name.
                GameDriver.Until(() => GameDriver.Current.GetType().Name == "ControllerScreen");
                GameDriver.Frames(45);
                GameDriver.PressUntil<PauseScreen>(Keys.Escape);
                GameDriver.Press(Keys.S);
                GameDriver.Press(Keys.S);
                GameDriver.Press(Keys.S);
                GameDriver.Press(Keys.S);                                  // Exit to Main Menu
                GameDriver.PressUntil<YNDialog>(Keys.Enter);
                // Enter on the confirmation dialog leads out to the main menu.
                GameDriver.PressUntil<MainMenuScreen>(Keys.Enter);
            });
        }
    }
}
