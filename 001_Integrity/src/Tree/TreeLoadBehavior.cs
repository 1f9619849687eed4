/*
 * Places one tree at a random spot inside a terrain cluster and decides whether it may enter the
 * map. AddChildren draws scale, position, rotation and species from the description's Random, sets
 * up the leaves and trunk, and checks that the trunk's bounding sphere lies inside the cluster
 * box. A tree that fits is registered through the transform batcher, and RegisterComplete then
 * initializes the TreeBehavior. A tree that doesn't fit finishes at once with Success false, and
 * either way the parent is flagged.
 */
namespace Integrity.Tree
{
   using System;
   using Integrity.AI;
   using Integrity.Cluster;
   using Integrity.Collision;
   using Integrity.Screen;
   using Integrity.Screen.Play;
   using Integrity.Utils;
   using Integrity.Work;
   using LibNoise.Xna;
   using LTreesLibrary.Trees;
   using Microsoft.Xna.Framework;
   using Microsoft.Xna.Framework.Graphics;

   public class TreeLoadBehavior : LoadBehavior
   {
      TreeLoadBehaviorDescription description
      {
         get { return (TreeLoadBehaviorDescription)Description; }
      }
      StateChange registerComplete;
      WorkEventRegister registerEvent;
      TreeLeavesDescription treeLeavesDescription = new TreeLeavesDescription();
      TreeTrunkDescription treeTrunkDescription = new TreeTrunkDescription();
      TreeBehaviorDescription treeBehaviorDescription;
      BoundingBox clusterBounds = new BoundingBox();
      public TreeLoadBehavior()
      {
         registerComplete = new StateChange(RegisterComplete);
         registerEvent = new WorkEventRegister();
         Register(registerEvent, registerComplete);
         // One description, trunk and leaves per loader; each AddChildren reinitializes them, and
         // the TreeBehavior created here receives them on success.
         treeBehaviorDescription = new TreeBehaviorDescription();
         treeBehaviorDescription.TreeLeaves = new TreeLeaves();
         treeBehaviorDescription.TreeTrunk = new TreeTrunk();
         treeBehaviorDescription.LoadBehavior = this;
         Behavior = new TreeBehavior();
         Description = new TreeLoadBehaviorDescription();
      }
      public override void Initialize(BehaviorDescription bd)
      {
         base.Initialize(bd);
      }

      public override void AddChildren(IScreenService screenService)
      {
         base.AddChildren(screenService);

         Random rnd = description.Random;

         // Scale falls in [0.002, 0.009): NextDouble gives [0,1), times 0.007, plus 0.002.
         float scale = (float)rnd.NextDouble();
         scale *= .007f;
         scale += .002f;
         // cx, cz is the cluster corner, 16 units below its center on X and Z; gx, gz are offsets
         // from it in [0, ClusterSize-1).
         float cx = description.ClusterCenter.X - 16f;
         float cz = description.ClusterCenter.Z - 16f;
         float gx = ((float)rnd.NextDouble() * (description.ClusterSize - 1));
         float gz = ((float)rnd.NextDouble() * (description.ClusterSize - 1));

         Vector3 tv = Vector3.Zero;
         tv.X = gx;
         tv.Y = 0;
         // The height lookup takes local coordinates with Z flipped: with ClusterSize 32 and gz 5,
         // tv.Z is 26.
         tv.Z = (float)(description.ClusterSize - 1f) - gz;

         float sy = description.Terrain.TerrainHeightMap.GetHeight(tv);

         gx += cx;
         // Sets the tree base 0.75 units below the sampled ground height.
         sy = sy - .75f;
         gz += cz;

         // Scales first, then turns by a random 0 to 360 degrees around Y, then moves to the world
         // spot, in XNA's row-vector order.
         Matrix m = Matrix.CreateScale(scale) *
                    Matrix.CreateRotationY(
                        MathHelper.ToRadians((float)rnd.NextDouble() * 360)) *
                    Matrix.CreateTranslation(gx, sy, gz);

         // Height bands 42 units wide pick the species, mixing the two neighbouring ones half and
         // half in the middle bands; sy 100, for example, picks Gardenwood or Birch on a coin
         // flip. Each pick takes a variant from 0 to CountPerProfile-1. At 256 or above no branch
         // runs, and Tree keeps whatever value an earlier call left.
         if (sy < 42)
         {
            treeLeavesDescription.Tree = TreeContentManager.Instance.GetTree("Gardenwood", rnd.Next(TreeContentManager.Instance.CountPerProfile));
         }
         else if (sy < 84)
         {
            if (rnd.Next(2) == 0)
            {
               treeLeavesDescription.Tree = TreeContentManager.Instance.GetTree("Rug", rnd.Next(TreeContentManager.Instance.CountPerProfile));
            }
            else
            {
               treeLeavesDescription.Tree = TreeContentManager.Instance.GetTree("Gardenwood", rnd.Next(TreeContentManager.Instance.CountPerProfile));
            }
         }
         else if (sy < 126)
         {
            if (rnd.Next(2) == 0)
            {
               treeLeavesDescription.Tree = TreeContentManager.Instance.GetTree("Gardenwood", rnd.Next(TreeContentManager.Instance.CountPerProfile));
            }
            else
            {
               treeLeavesDescription.Tree = TreeContentManager.Instance.GetTree("Birch", rnd.Next(TreeContentManager.Instance.CountPerProfile));
            }
         }
         else if (sy < 168)
         {
            if (rnd.Next(2) == 0)
            {
               treeLeavesDescription.Tree = TreeContentManager.Instance.GetTree("Birch", rnd.Next(TreeContentManager.Instance.CountPerProfile));
            }
            else
            {
               treeLeavesDescription.Tree = TreeContentManager.Instance.GetTree("Graywood", rnd.Next(TreeContentManager.Instance.CountPerProfile));
            }
         }
         else if (sy < 210)
         {
            if (rnd.Next(2) == 0)
            {
               treeLeavesDescription.Tree = TreeContentManager.Instance.GetTree("Graywood", rnd.Next(TreeContentManager.Instance.CountPerProfile));
            }
            else
            {
               treeLeavesDescription.Tree = TreeContentManager.Instance.GetTree("Pine", rnd.Next(TreeContentManager.Instance.CountPerProfile));
            }
         }
         else if (sy < 256)
         {
            treeLeavesDescription.Tree = TreeContentManager.Instance.GetTree("Pine", rnd.Next(TreeContentManager.Instance.CountPerProfile));
         }
         treeLeavesDescription.VisibleDistance = 75;
         treeLeavesDescription.World = m;
         treeBehaviorDescription.TreeLeaves.Initialize(treeLeavesDescription);

         // The trunk reuses the leaves' tree, world matrix and visible distance, so both parts
         // line up.
         treeTrunkDescription.Tree = treeLeavesDescription.Tree;
         treeTrunkDescription.VisibleDistance = (int)treeLeavesDescription.VisibleDistance;
         treeTrunkDescription.Weight = 1000;
         treeTrunkDescription.World = treeLeavesDescription.World;
         treeBehaviorDescription.TreeTrunk.Initialize(treeTrunkDescription);

         // The box spans 31 units from the corner on X and Z and -300 to 300 on Y; with
         // ClusterCenter.X 48 it covers X 32 to 63.
         Vector3 tmin = Vector3.Zero;
         tmin.X = cx;
         tmin.Y = -300f;
         tmin.Z = cz;
         clusterBounds.Min = tmin;
         tmin.X = cx + 31f;
         tmin.Y = 300f;
         tmin.Z = cz + 31f;
         clusterBounds.Max = tmin;
         TreeTrunkDescription d = (TreeTrunkDescription)treeBehaviorDescription.TreeTrunk.DescriptionContainer.UpdateDescription;
         // Only a sphere wholly inside the box passes; one that crosses the box edge takes the
         // failure branch.
         if (clusterBounds.Contains(d.ModelBoundingSphere.Bounds) == ContainmentType.Contains)
         {
            IPlayScreenService pss = (IPlayScreenService)screenService.Services.GetService(typeof(IPlayScreenService));
            ITransformBatcherService tbs = (ITransformBatcherService)screenService.Services.GetService(typeof(ITransformBatcherService));
            registerEvent.Component = treeBehaviorDescription.TreeTrunk;
            registerEvent.AddToWorkQueueMethod = tbs.TransformBatch.AddWorkRequest;
            registerEvent.Map = pss.Map;
            registerEvent.AddToQueue();
         }
         else
         {
            // Ends without registering, and flags the parent so it sees the completed state.
            Success = false;
            Parent.UpdateFlag = true;
            StateEntity.State = BehaviorState.COMPLETE_STATE;
         }
      }
      void RegisterComplete(IBehaviorChild child)
      {
         // The TreeBehavior is initialized only when the registration event reports success.
         Success = registerEvent.Success;
         if (Success)
         {
            Behavior.Initialize(treeBehaviorDescription);
         }
         Parent.UpdateFlag = true;
         StateEntity.State = BehaviorState.COMPLETE_STATE;
      }
   }
}
