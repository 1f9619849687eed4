/*
 * Checks that loaded terrain clusters hold stones placed at terrain height and registered in the
 * map, and that those map cells drop them once the camera moves away. The helpers reach
 * ClusterManagerBehavior's private loadedClusters dictionary, and each load's private cbd field,
 * by reflection. TreeTests reuses Loaded, At and OnTheMap.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Integrity.Camera;
using Integrity.Cluster;
using Integrity.Component;
using Integrity.GameMap;
using Integrity.Screen.Play;
using Integrity.Stone;
using Microsoft.Xna.Framework;
using Xunit;

namespace Integrity.Tests
{
    /// <summary>Stones in the terrain clusters.</summary>
    public class StoneTests
    {
        /// <summary>The descriptions of the clusters the manager has loaded.</summary>
        internal static List<ClusterBehaviorDescription> Loaded(PlayScreen play)
        {
            object manager = play.Services.GetService(typeof(IClusterManagerService));
            // The values of this non-generic dictionary are ClusterBehaviorLoad objects, each
            // holding its description in cbd.
            IDictionary loaded = (IDictionary)typeof(ClusterManagerBehavior).GetField("loadedClusters", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
            FieldInfo cbd = typeof(ClusterBehaviorLoad).GetField("cbd", BindingFlags.Instance | BindingFlags.NonPublic);
            // Cast<object> is needed because IDictionary.Values is untyped.
            return loaded.Values.Cast<object>().ToList().ConvertAll(load => (ClusterBehaviorDescription)cbd.GetValue(load));
        }

        /// <summary>The stones of the clusters the manager has loaded.</summary>
        internal static List<TexturedComponent> Stones(PlayScreen play)
        {
            // Stones are the StoneBehavior entries among each loaded cluster's FirstBehaviors.
            return Loaded(play).SelectMany(c => c.FirstBehaviors.OfType<StoneBehavior>())
                .Select(b => ((StoneBehaviorDescription)b.Description).Stone).ToList();
        }

        static MapComponentDescription Placed(MapComponent c)
        {
            return (MapComponentDescription)c.DescriptionContainer.UpdateDescription;
        }

        /// <summary>Where a component stands: the centre of its bounding sphere.</summary>
        internal static Vector3 At(MapComponent c)
        {
            return ((MapComponentDescription)c.DescriptionContainer.UpdateDescription).ModelBoundingSphere.Bounds.Center;
        }

        /// <summary>Whether the map's cell at a place holds the component.</summary>
        internal static bool OnTheMap(PlayScreen play, MapComponent c, Vector3 at)
        {
            MapCell cell = new MapCell();
            // GetCell fills the given cell and returns whether the place lies on the map. The
            // component must also be among that cell's registered components.
            return play.Map.GetCell(at, cell) && cell.RegisteredComponents.Contains(c);
        }

        [Fact]
        public void LoadedClustersHoldStonesOnTheTerrainAndOnTheMapThatGoWithTheirCluster()
        {
            GameDriver.Run(() =>
            {
                PlayScreen play = PlayTests.NewGame();
                IClusterManagerService clusters = (IClusterManagerService)play.Services.GetService(typeof(IClusterManagerService));
                // Waits, with a limit of 1500, until at least one stone exists and every stone is
                // registered at the centre of its bounding sphere.
                GameDriver.Until(() => Stones(play).Count > 0 && Stones(play).All(s => OnTheMap(play, s, At(s))), 1500);

                List<TexturedComponent> stones = Stones(play);
                // Places are captured now, before the camera moves, because the membership check
                // below must use these old positions.
                List<Vector3> places = stones.ConvertAll(At);
                foreach (TexturedComponent stone in stones)
                {
                    MapComponentDescription placed = Placed(stone);
                    Vector3 at = placed.World.Translation;
                    // The world translation's height matches the cluster manager's terrain height
                    // to two decimal places.
                    Assert.Equal(clusters.GetHeight(at), at.Y, 2);
                    // The bounding sphere is the model's own, moved by the stone's world transform.
                    BoundingSphere model = ((MapComponentDescription)stone.DescriptionContainer.WorkDescription).OriginBoundingSphere.Bounds;
                    Assert.True(model.Radius > 0);
                    // The placed centre equals the model centre transformed by the stone's world
                    // matrix.
                    Assert.Equal(Vector3.Transform(model.Center, placed.World), placed.ModelBoundingSphere.Bounds.Center);
                }

                ICameraService camera = (ICameraService)play.Services.GetService(typeof(ICameraService));
                // Both the update and the draw copies of the camera are moved 620 along x from the
                // game's start, so nothing reads the old position.
                Vector3 away = new PlayScreenFactory().Start + new Vector3(620, 0, 0);
                camera.UpdateDescription.Position = away;
                camera.DrawDescription.Position = away;
                // Stones are pooled and may stand elsewhere later: their old places are checked.
                GameDriver.Until(() => Enumerable.Range(0, stones.Count).All(i => !OnTheMap(play, stones[i], places[i])), 3000);
            });
        }
    }
}
