/*
 * Checks the terrain pipeline. Heights builds a cluster's 32×32 height map from the factory's
 * TerrainId, through a noise planar, to a height map, so clusters can be compared directly. Other
 * tests check height queries on a scaled map, dropping and rebuilding noise in
 * NoiseContentManager, and the repeatability and range of heights.
 */
using System;
using Integrity.AI;
using Integrity.Cluster;
using Integrity.Noise;
using Integrity.Screen;
using Integrity.Terrain;
using LibNoise.Xna;
using Microsoft.Xna.Framework;
using Xunit;

namespace Integrity.Tests
{
    /// <summary>
    /// The terrain pipeline: the cluster factory's noise ids, the noise planar, the height map.
    /// </summary>
    public class TerrainNoiseTests
    {
        /// <summary>A cluster's height map, made the way the game makes it.</summary>
        static TerrainHeightMap Heights(int x, int z)
        {
            // The cluster id decides the TerrainId, which carries the noise id, scale and
            // bumpiness used below.
            ClusterBehaviorLoad load = new ClusterBehaviorLoadFactory().New(new ClusterId { X = x, Z = z });
            TerrainId terrain = ((ClusterBehaviorLoadDescription)load.Description).TerrainId;
            WorkEventCreateNoisePlanar planar = new WorkEventCreateNoisePlanar();
            planar.NoiseId = terrain.NoiseId;
            planar.Noise = new Noise2D(terrain.NoiseId.Width, terrain.NoiseId.Height, new LibNoise.Xna.Samples.PerlinSample().CreateNoise(), null);
            // The planar must execute before its noise is handed to the height map.
            planar.Execute(null);
            WorkEventCreateHeightMap heightMap = new WorkEventCreateHeightMap(32, 32);
            heightMap.Noise = planar.Noise;
            heightMap.Scale = terrain.Scale;
            // The terrain data needs ScreenManager.Instance.Game, so GameDriver.Start must already
            // have run.
            heightMap.TerrainData = new TerrainData(ScreenManager.Instance.Game, 32, 32, terrain.Scale, terrain.Bumpiness);
            heightMap.Execute(null);
            return heightMap.TerrainData.HeightMap;
        }

        [Fact]
        public void NeighbouringClustersAgreeOnTheirSharedEdges()
        {
            GameDriver.Run(() =>
            {
                GameDriver.Start();
                // East is X + 1 and south is Z + 1 from cluster (3, 5).
                TerrainHeightMap a = Heights(3, 5), east = Heights(4, 5), south = Heights(3, 6);
                for (int i = 0; i < 32; i++)
                {
                    // Column 31 of a equals column 0 of east, and row 0 of a equals row 31 of
                    // south.
                    Assert.Equal(a.GetHeight(31, i), east.GetHeight(0, i));
                    Assert.Equal(a.GetHeight(i, 0), south.GetHeight(i, 31));
                }
                // Points one step inside the edge differ, showing that the edges agree without the
                // map being constant.
                Assert.NotEqual(a.GetHeight(30, 4), east.GetHeight(1, 4));
            });
        }

        [Fact]
        public void AHeightQueryBeyondAScaledMapStaysInItsLastCell()
        {
            float[,] heights = new float[33, 33];
            for (int x = 0; x < 33; x++)
                for (int z = 0; z < 33; z++) heights[x, z] = x + 100 * z;
            TerrainHeightMap map = new TerrainHeightMap(heights, 2);
            // With scale 2, world (2, 0, 4) falls in cell (1, 2), giving 1 + 200 = 201.
            Assert.Equal(1 + 100 * 2, map.GetHeight(new Vector3(2, 0, 4)));
            // World (80, 0, 70) is past the edge, so both indices stop at the last cell, 31,
            // giving 3131.
            Assert.Equal(31 + 100 * 31, map.GetHeight(new Vector3(80, 0, 70)));    // the map spans 64
        }

        /// <summary>
        /// A load counts as done once the waiting behaviour reaches COMPLETE_STATE.
        /// </summary>
        static bool Ready(Behavior b) { return b.StateEntity.State == BehaviorState.COMPLETE_STATE; }

        [Fact]
        public void NoiseReleasedWhileBeingMadeIsDroppedAndMadeAgainOnTheNextLoad()
        {
            GameDriver.Run(() =>
            {
                PlayTests.NewGame();
                NoiseContentManager noise = NoiseContentManager.Instance;
                TerrainId terrain = ((ClusterBehaviorLoadDescription)new ClusterBehaviorLoadFactory().New(new ClusterId { X = 60, Z = 60 }).Description).TerrainId;
                TerrainReadyBehavior dropped = new TerrainReadyBehavior { Parent = new Behavior() };
                noise.LoadTerrainData(terrain, dropped);
                // Each unload comes right after its load, while the noise is still being made.
                noise.UnloadTerrainData(terrain);
                NoiseId sand = new NoiseId(64, 64, -1, 1, -1, 1, typeof(LibNoise.Xna.Samples.PerlinSample), false);
                TextureReadyBehavior droppedTexture = new TextureReadyBehavior { Parent = new Behavior() };
                noise.LoadTexturePlanar(sand, droppedTexture);
                noise.UnloadTexturePlanar(sand);
                GameDriver.Frames(300);
                // After 300 frames neither dropped request has completed.
                Assert.False(Ready(dropped) || Ready(droppedTexture));

                TerrainReadyBehavior again = new TerrainReadyBehavior { Parent = new Behavior() };
                noise.LoadTerrainData(terrain, again);
                TextureReadyBehavior textureAgain = new TextureReadyBehavior { Parent = new Behavior() };
                noise.LoadTexturePlanar(sand, textureAgain);
                // A fresh load after the drop builds the data and completes both behaviours.
                GameDriver.Until(() => Ready(again) && Ready(textureAgain));
                Assert.NotNull(again.NoiseTerrain.TerrainData);
                Assert.NotNull(textureAgain.NoiseTexture.Texture);

                // The texture's last holder lets go: the next load makes it anew.
                noise.UnloadTexturePlanar(sand);
                TextureReadyBehavior third = new TextureReadyBehavior { Parent = new Behavior() };
                noise.LoadTexturePlanar(sand, third);
                GameDriver.Until(() => Ready(third));
                Assert.NotNull(third.NoiseTexture.Texture);
            });
        }

        [Fact]
        public void AClustersHeightsRepeatVaryAndStayInTheTerrainsRange()
        {
            GameDriver.Run(() =>
            {
                GameDriver.Start();
                // The same cluster built twice gives identical heights at every point.
                TerrainHeightMap first = Heights(7, 2), again = Heights(7, 2);
                float min = float.MaxValue, max = float.MinValue;
                for (int x = 0; x < 32; x++)
                {
                    for (int z = 0; z < 32; z++)
                    {
                        float h = first.GetHeight(x, z);
                        Assert.Equal(h, again.GetHeight(x, z));
                        min = Math.Min(min, h);
                        max = Math.Max(max, h);
                    }
                }
                // A spread of more than 1 shows the tile is not flat.
                Assert.True(max - min > 1, "the tile is flat");
                // The blend weights need heights within -63..318; the tree bands stop at 256.
                Assert.InRange(min, 0f, 256f);
                Assert.InRange(max, 0f, 256f);
            });
        }
    }
}
