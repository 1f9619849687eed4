using System;
using System.Collections.Generic;
using Integrity.GameMap;
using Integrity.Work;
using Microsoft.Xna.Framework;
using Xunit;

namespace Integrity.Tests
{
    /// <summary>Finding a walking route over the map's cells, and following one.</summary>
    public class TrackTests
    {
        static MapComponent Walker(Vector3 at)
        {
            MapComponent walker = new MapComponent();
            walker.Initialize(new MapComponentDescription { World = Matrix.CreateTranslation(at) });
            return walker;
        }

        /// <summary>The route from the destination's cell back to the cell next to the start.</summary>
        static void AssertRoute(List<Vector3> track, Vector3 from, Vector3 to)
        {
            int steps = (int)(Math.Abs(Math.Floor(to.X) - Math.Floor(from.X)) + Math.Abs(Math.Floor(to.Z) - Math.Floor(from.Z)));
            Assert.Equal(steps, track.Count);
            Assert.Equal(new Vector2((float)Math.Floor(to.X) + 0.5f, (float)Math.Floor(to.Z) + 0.5f), new Vector2(track[0].X, track[0].Z));
            for (int i = 1; i < track.Count; i++)
                Assert.Equal(1, Math.Abs(track[i].X - track[i - 1].X) + Math.Abs(track[i].Z - track[i - 1].Z));
            Vector3 last = track[track.Count - 1];
            Assert.Equal(1, Math.Abs(last.X - from.X) + Math.Abs(last.Z - from.Z));
        }

        [Fact]
        public void TheFinderTakesAShortestRouteAndStartsAfreshEachRun()
        {
            Vector3 start = new Vector3(10.5f, 0, 10.5f), destination = new Vector3(24.5f, 0, 15.5f);
            MapComponent walker = Walker(start);
            WorkEventTrackFinder finder = new WorkEventTrackFinder { Component = walker, Map = new Map(), DestinationPosition = destination };
            finder.Execute(() => { });
            AssertRoute(finder.Track, start, destination);

            // The walker has moved and heads for the map's corner cell, the index a pooled cell
            // goes back to: nothing of the last search is taken for it.
            Vector3 moved = new Vector3(3.5f, 0, 2.5f), corner = new Vector3(0.5f, 0, 0.5f);
            ((MapComponentDescription)walker.DescriptionContainer.WorkDescription).World = Matrix.CreateTranslation(moved);
            finder.DestinationPosition = corner;
            finder.Execute(() => { });
            AssertRoute(finder.Track, moved, corner);
        }
    
        [Fact]
        public void AFollowerPassingAWayPointGoesOnFromItAndAnEmptyTrackStaysPut()
        {
            GameDriver.Run(() =>
            {
                GameDriver.Start();
                GameDriver.Until(() => Screen.ScreenManager.Instance.UpdateTime.ElapsedGameTime.TotalSeconds > 0, 10);
                double seconds = Screen.ScreenManager.Instance.UpdateTime.ElapsedGameTime.TotalSeconds;
                // Way points run from the end of the list: first (2, 0, 0), then (2, 0, 2).
                WorkEventTrackFollower follower = new WorkEventTrackFollower { Scale = 1, Speed = (float)(3 / seconds) };
                follower.Track = new List<Vector3> { new Vector3(2, 0, 2), new Vector3(2, 0, 0) };
                follower.Execute(null);                    // 3 units: 2 to the turn, 1 beyond it
                Assert.True(Vector3.Distance(new Vector3(2, 0, 1), follower.NewWorld.Translation) < 0.1f, "at " + follower.NewWorld.Translation);

                follower.Track = new List<Vector3>();
                follower.Execute(null);
                Assert.True(Vector3.Distance(new Vector3(2, 0, 1), follower.NewWorld.Translation) < 0.1f);
            });
        }
    }
}
