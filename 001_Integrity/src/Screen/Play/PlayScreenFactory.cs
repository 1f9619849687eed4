using Microsoft.Xna.Framework;
using Integrity.AI;
using Integrity.Camera;
using Integrity.Cluster;
using Integrity.GameMap;
using Integrity.Player;
using Integrity.Sky;
using Integrity.Stone;
using Integrity.Tree;
using Integrity.Work;
using LibNoise.Xna;

namespace Integrity.Screen.Play
{
    /// <summary>
    /// Builds the play world: the play screen, its camera, the cluster manager that streams the
    /// terrain in around the camera, the player who walks on it, and the sky.
    /// </summary>
    public class PlayScreenFactory : ScreenFactory
    {
        public Vector3 Start = new Vector3(80, 0, 80);

        protected override Screen ConstructScreen()
        {
            PlayScreen playScreen = new PlayScreen();
            ScreenManager.Instance.NextUpdateScreen = playScreen;
            playScreen.Initialize(new PlayScreenDescription());

            PlayScreenBehavior playScreenBehavior = new PlayScreenBehavior();
            playScreenBehavior.Initialize(new BehaviorDescription());
            playScreen.Add(playScreenBehavior);

            // The camera comes before the cluster manager, which looks it up.
            CameraComponentDescription ccd = new CameraComponentDescription();
            ccd.FieldOfView = MathHelper.PiOver4;
            ccd.AspectRatio = playScreen.Game.GraphicsDevice.Viewport.AspectRatio;
            ccd.NearPlainDistance = 0.5f;
            ccd.FarPlainDistance = 400f;
            ccd.Position = Start;
            ccd.Target = Start + Vector3.UnitZ;
            ccd.UpVector = Vector3.Up;
            ccd.RightVector = Vector3.Right;
            CameraComponent camera = new CameraComponent();
            camera.Initialize(ccd);
            playScreen.Add(camera);
            CameraBehaviorDescription cbd = new CameraBehaviorDescription();
            cbd.Component = camera;
            CameraBehavior cameraBehavior = new CameraBehavior();
            cameraBehavior.Initialize(cbd);
            playScreen.Add(cameraBehavior);

            // The cluster manager comes before the player, whose moves look it up.
            ClusterManagerBehavior clusterManager = new ClusterManagerBehavior();
            clusterManager.Initialize(new ClusterManagerBehaviorDescription());
            // As the cluster load factory counts them: none to two stones, none to six trees.
            clusterManager.RegisterFirstClusterLoadType(new ClusterLoadTypeFactory(
                new StoneLoadBehaviorFactory(), () => new StoneLoadBehaviorDescription(), d => d.Random.Next(3)));
            // Trees are placed once the tree content manager has made them all.
            TreeContentManager.Instance.AddDoneEvent(new RegisterTrees { ClusterManager = clusterManager });
            playScreen.Add(clusterManager);

            MapComponentDescription mcd = new MapComponentDescription();
            mcd.World = Matrix.CreateTranslation(Start);
            MapComponent playerComponent = new MapComponent();
            playerComponent.Initialize(mcd);
            PlayerStart playerStart = new PlayerStart();
            playerStart.PlayerDescription.MapComponent = playerComponent;
            playScreen.Add(playerStart);

            SkySphere sky = new SkySphere();
            sky.Initialize(new SkySphereDescription());
            playScreen.Add(sky);

            return playScreen;
        }

        private class RegisterTrees : WorkEvent
        {
            public IClusterManagerService ClusterManager;

            public override void Execute(Yield yield)
            {
                ClusterManager.RegisterLastClusterLoadType(new ClusterLoadTypeFactory(
                    new TreeLoadBehaviorFactory(), () => new TreeLoadBehaviorDescription(), d => d.Random.Next(7)));
                base.Execute(yield);
            }
        }

        /// <summary>
        /// Starts the player once the play screen is the update screen, where PlayerBehavior
        /// registers itself as the IPlayerService, and the ground under the start is loaded, so
        /// the player is placed on it.
        /// </summary>
        private class PlayerStart : Behavior
        {
            public PlayerBehaviorDescription PlayerDescription = new PlayerBehaviorDescription();
            IClusterManagerService clusterManager;

            public PlayerStart()
            {
                Description = new BehaviorDescription();
            }

            public override void AddChildren(IScreenService screenService)
            {
                base.AddChildren(screenService);
                clusterManager = (IClusterManagerService)screenService.Services.GetService(typeof(IClusterManagerService));
                UpdateFlag = true;
            }

            public override void Update()
            {
                base.Update();
                MapComponentDescription mcd = (MapComponentDescription)PlayerDescription.MapComponent.DescriptionContainer.WorkDescription;
                if (clusterManager.IsOnHeightmap(mcd.World.Translation))
                {
                    PlayerBehavior player = new PlayerBehavior();
                    player.Initialize(PlayerDescription);
                    screenService.Add(player);
                    screenService.Remove(this);
                }
                else
                {
                    UpdateFlag = true;
                }
            }
        }
    }
}
