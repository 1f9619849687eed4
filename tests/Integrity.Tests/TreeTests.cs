/*
 * Checks the trees of loaded clusters. Their trunks stand 0.75 below the terrain, their kind fits
 * the height band, they are registered in the map, and they leave their old cells once the camera
 * moves away. Also checks that WorkEventLeafSort orders leaves from far to near relative to the
 * camera and reports whether the order changed. The cluster helpers come from StoneTests.
 */
using System.Collections.Generic;
using System.Linq;
using Integrity.Camera;
using Integrity.Cluster;
using Integrity.Component;
using Integrity.GameMap;
using Integrity.Screen.Play;
using Integrity.Tree;
using LTreesLibrary.Trees;
using Microsoft.Xna.Framework;
using Xunit;

namespace Integrity.Tests
{
    /// <summary>Trees in the terrain clusters.</summary>
    public class TreeTests
    {
        static List<TreeBehaviorDescription> Trees(PlayScreen play)
        {
            // Trees are read from each cluster's LastBehaviors, whereas stones come from
            // FirstBehaviors.
            return StoneTests.Loaded(play).SelectMany(c => c.LastBehaviors.OfType<TreeBehavior>())
                .Select(b => (TreeBehaviorDescription)b.Description).ToList();
        }

        /// <summary>The kind of tree, found among the tree content manager's trees.</summary>
        static string Kind(SimpleTree tree)
        {
            foreach (string kind in new[] { "Gardenwood", "Rug", "Birch", "Graywood", "Pine" })
                for (int i = 0; i < TreeContentManager.Instance.CountPerProfile; i++)
                    if (TreeContentManager.Instance.GetTree(kind, i) == tree) return kind;
            return null;
        }

        /// <summary>The kinds TreeLoadBehavior may choose at a height (the tree's base).</summary>
        static string[] Band(float y)
        {
            // Bands are 42 high with exclusive upper bounds. For example, y = 100 allows
            // Gardenwood or Birch, and any y from 210 up allows only Pine.
            if (y < 42) return new[] { "Gardenwood" };
            if (y < 84) return new[] { "Rug", "Gardenwood" };
            if (y < 126) return new[] { "Gardenwood", "Birch" };
            if (y < 168) return new[] { "Birch", "Graywood" };
            if (y < 210) return new[] { "Graywood", "Pine" };
            return new[] { "Pine" };
        }

        [Fact]
        public void LoadedClustersHoldTreesOfTheirHeightBandsOnTheMapThatGoWithTheirCluster()
        {
            GameDriver.Run(() =>
            {
                PlayScreen play = PlayTests.NewGame();
                IClusterManagerService clusters = (IClusterManagerService)play.Services.GetService(typeof(IClusterManagerService));
                // Waits, with a limit of 1500, until more than ten trees exist and each trunk is
                // registered at its bounding centre.
                GameDriver.Until(() => Trees(play).Count > 10 && Trees(play).All(t => StoneTests.OnTheMap(play, t.TreeTrunk, StoneTests.At(t.TreeTrunk))), 1500);

                List<TreeBehaviorDescription> trees = Trees(play);
                List<Vector3> places = trees.ConvertAll(t => StoneTests.At(t.TreeTrunk));
                foreach (TreeBehaviorDescription tree in trees)
                {
                    TreeTrunkDescription trunk = (TreeTrunkDescription)tree.TreeTrunk.DescriptionContainer.UpdateDescription;
                    Vector3 at = trunk.World.Translation;
                    // Trunks are sunk 0.75 below the terrain height.
                    Assert.Equal(clusters.GetHeight(at) - 0.75f, at.Y, 2);
                    // The band is looked up from the trunk's own base height, after the 0.75 drop.
                    Assert.Contains(Kind(trunk.Tree), Band(at.Y));
                    BoundingSphere model = trunk.Tree.ModelBoundingSphere.Bounds;
                    Assert.Equal(Vector3.Transform(model.Center, trunk.World), trunk.ModelBoundingSphere.Bounds.Center);
                }

                ICameraService camera = (ICameraService)play.Services.GetService(typeof(ICameraService));
                Vector3 away = new PlayScreenFactory().Start + new Vector3(620, 0, 0);
                camera.UpdateDescription.Position = away;
                camera.DrawDescription.Position = away;
                // Trees are pooled and may stand elsewhere later: their old places are checked.
                GameDriver.Until(() => Enumerable.Range(0, trees.Count).All(i => !StoneTests.OnTheMap(play, trees[i].TreeTrunk, places[i])), 3000);
            });
        }

        [Fact]
        public void TheLeafSorterOrdersLeavesFromFarToNear()
        {
            CameraComponent camera = new CameraComponent();
            CameraBehavior cameraBehavior = new CameraBehavior();
            cameraBehavior.Initialize(new CameraBehaviorDescription { Component = camera });
            // The draw position is what the sort measures from, and it is set at the origin.
            camera.DrawDescription.Position = Vector3.Zero;
            List<TreeLeaves> leaves = new List<TreeLeaves>();
            foreach (float distance in new[] { 10f, 30f, 20f })
            {
                TreeLeaves l = new TreeLeaves();
                ((DrawComponent3DDescription)l.DescriptionContainer.WorkDescription).World = Matrix.CreateTranslation(distance, 0, 0);
                leaves.Add(l);
            }
            List<TreeLeaves> near = new List<TreeLeaves>(leaves);
            WorkEventLeafSort sort = new WorkEventLeafSort { Leaves = leaves, CameraService = cameraBehavior };
            sort.Execute(() => { });
            Assert.True(sort.Changed);
            // The distances 10, 30 and 20 sorted far to near become 30, 20, 10, which are the
            // original second, third and first leaves.
            Assert.Equal(new[] { near[1], near[2], near[0] }, leaves);
            sort.Execute(() => { });
            // Sorting a list that is already in order reports no change.
            Assert.False(sort.Changed);
        }
    }
}
