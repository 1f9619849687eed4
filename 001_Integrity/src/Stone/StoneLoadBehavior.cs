/*
 * Places one randomly scaled, rotated and textured stone inside a terrain cluster. AddChildren
 * picks the stone's shape and position from the description's Random, samples the terrain height
 * there and initializes a textured component. If the stone's update sphere fits fully inside the
 * cluster box, it queues a register request; otherwise it completes at once with Success false.
 * The register callback records the outcome and starts the stone behavior only on success. On
 * every path the parent is flagged for update and this behavior is marked complete.
 */
using System;
using System.Linq;
using Integrity.Cluster;
using Integrity.Utils;
using Integrity.AI;
using Integrity.Work;
using Microsoft.Xna.Framework;
using Integrity.Component;
using Integrity.Screen;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Collision;
using Integrity.Screen.Play;

namespace Integrity.Stone
{
    public class StoneLoadBehavior : LoadBehavior
    {
        private StateChange registerComplete;
        private WorkEventRegister registerEvent;
        private StoneBehaviorDescription stoneBehaviorDescription;
        private StoneLoadBehaviorDescription description
        {
            get { return (StoneLoadBehaviorDescription)Description; }
        }
        private TexturedComponentDescription stoneDescription = new TexturedComponentDescription();
        private BoundingBox clusterBounds = new BoundingBox();
        
        public StoneLoadBehavior()
            : base()
        {
            // RegisterComplete is attached to registerEvent once per instance, so it runs when the
            // queued registration finishes.
            registerComplete = new StateChange(RegisterComplete);
            registerEvent = new WorkEventRegister();
            this.Register(registerEvent, registerComplete);
            stoneBehaviorDescription = new StoneBehaviorDescription();
            stoneBehaviorDescription.Stone = new TexturedComponent();
            // The stone description points back at this loader and is handed to Behavior only
            // after a successful registration.
            stoneBehaviorDescription.LoadBehavior = this;
            Behavior = new StoneBehavior();
            Description = new StoneLoadBehaviorDescription();
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);
            Random rand = description.Random;

            Vector3 scale = Vector3.Zero;            
            // Scale X is uniform in 0 to 1, while Y and Z each differ from X by up to plus or
            // minus 0.1, giving slightly uneven stones.
            scale.X = (float)rand.NextDouble();
            float epsilon = (float)rand.NextDouble() * 0.1f;
            if (rand.Next(2) == 0)
            {
                epsilon *= -1;
            }
            scale.Y = scale.X + epsilon;
            epsilon = (float)rand.NextDouble() * 0.1f;
            if (rand.Next(2) == 0)
            {
                epsilon *= -1;
            }
            scale.Z = scale.X + epsilon;
            // After multiplying by 0.4 and adding 0.075, X lands in 0.075 to 0.475 and Y and Z in
            // about 0.035 to 0.515; for example, X 0.5 and Y 0.55 become 0.275 and 0.295.
            scale *= 0.4f;

            scale.X += 0.075f;
            scale.Y += 0.075f;
            scale.Z += 0.075f;

            /**
             * Compute a random position on the XZ plane in a random cluster
             */
            float minX = description.ClusterCenter.X - 16;
            // The cluster's lower corner sits 16 units below its center on X and Z, matching the
            // 31-unit span used for clusterBounds below.
            float minZ = description.ClusterCenter.Z - 16;
            // Offsets are uniform in 0 to ClusterSize-1 from the corner; with ClusterSize 32 they
            // span 0 to 31.
            float randomX = (float)rand.NextDouble() * (description.ClusterSize - 1);
            float randomZ = (float)rand.NextDouble() * (description.ClusterSize - 1);
            Vector3 rand3 = Vector3.Zero;
            rand3.X = randomX;
            rand3.Y = 0;
            // The height lookup uses cluster-local coordinates with Z mirrored; for example,
            // randomZ 5 with ClusterSize 32 samples the height map at Z 26.
            rand3.Z = ((description.ClusterSize - 1) - randomZ);
            float randomY = description.Terrain.TerrainHeightMap.GetHeight(rand3);
            // Offsets are shifted to world coordinates only after the height has been sampled in
            // local coordinates.
            randomX += minX;
            randomZ += minZ;
            /**
            * End 
            */

            Matrix ranMatrix =
                Matrix.CreateScale(scale) *
                Matrix.CreateRotationY(MathHelper.ToRadians((float)rand.NextDouble() * 360)) *
                Matrix.CreateTranslation(randomX, randomY, randomZ);

            // The world matrix applies scale first, then a random Y rotation of 0 to 360 degrees,
            // then translation to the sampled point.
            stoneDescription.World = ranMatrix;
            stoneDescription.ModelName = @"Models/Stone1";
            // Clearing is needed because stoneDescription is a field reused by every AddChildren
            // call on this instance.
            stoneDescription.Textures.Clear();

            Texture2D tex;
            // Next(3) yields 0, 1 or 2, picking one of three stone textures with equal chance.
            int texture = rand.Next(3);
            
            if (texture == 0)
            {
                tex = ScreenManager.Instance.Game.Content.Load<Texture2D>(@"Textures/Stone/Stone1");
            }
            else if (texture == 1)
            {
                tex = ScreenManager.Instance.Game.Content.Load<Texture2D>(@"Textures/Stone/Stone2");
            }
            else
            {
                tex = ScreenManager.Instance.Game.Content.Load<Texture2D>(@"Textures/Stone/Stone3");
            }

            stoneDescription.Textures.Add(tex);
            stoneDescription.Weight = 1000;
            stoneBehaviorDescription.Stone.Initialize(stoneDescription);

            // clusterBounds spans 31 units on X and Z from the corner and from -300 to 300 on Y,
            // so in practice only the horizontal extent decides containment.
            Vector3 min = Vector3.Zero;
            min.X = minX;
            min.Y = -300;
            min.Z = minZ;
            clusterBounds.Min = min;
            min.X = minX + 31;
            min.Y = 300;
            min.Z = minZ + 31;
            clusterBounds.Max = min;
            TexturedComponentDescription tcd = (TexturedComponentDescription)stoneBehaviorDescription.Stone.DescriptionContainer.UpdateDescription;
            // Only full containment passes; for example, a stone at offset 30.9 with radius 0.5
            // reaches 31.4, only intersects the box, and is rejected.
            ContainmentType contains = clusterBounds.Contains(tcd.ModelBoundingSphere.Bounds);
            if (contains == ContainmentType.Contains)
            {
                IPlayScreenService playScreenService = ((IPlayScreenService)screenService.Services.GetService(typeof(IPlayScreenService)));
                ITransformBatcherService transformBatcherService = ((ITransformBatcherService)screenService.Services.GetService(typeof(ITransformBatcherService)));
                registerEvent.Component = stoneBehaviorDescription.Stone;
                // Registration goes through the transform batcher's work queue onto the play
                // screen's map, and RegisterComplete runs when it is done.
                registerEvent.AddToWorkQueueMethod = transformBatcherService.TransformBatch.AddWorkRequest;
                registerEvent.Map = playScreenService.Map;
                registerEvent.AddToQueue();
            }
            else
            {
                // A rejected stone completes the behavior immediately without registering, leaving
                // Behavior uninitialized.
                Success = false;
                this.Parent.UpdateFlag = true;
                StateEntity.State = BehaviorState.COMPLETE_STATE;
            }
        }

        private void RegisterComplete(IBehaviorChild child)
        {
            // Success comes from the register event, so a failed registration still completes the
            // behavior, just without starting the stone behavior.
            this.Success = registerEvent.Success;
            if (Success)
            {
                Behavior.Initialize(stoneBehaviorDescription);
            }
            this.Parent.UpdateFlag = true;
            StateEntity.State = BehaviorState.COMPLETE_STATE;
        }        
    }
}
