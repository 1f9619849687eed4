/*
 * Checks that one Execute of WorkEventAnimationUpdate moves playback forward and completes only
 * those frame events whose times it has passed. The setup is a one-bone SkinningData, an empty
 * ten-second clip and one mesh bounding sphere. It is built after GameDriver.Start, inside
 * GameDriver.Run.
 */
using System;
using System.Collections.Generic;
using Integrity.Skinned;
using Integrity.Work;
using IntegrityModelBS;
using Microsoft.Xna.Framework;
using SkinnedModel;
using Xunit;

namespace Integrity.Tests
{
    /// <summary>The skinned animation's update step.</summary>
    public class SkinnedTests
    {
        [Fact]
        public void AFrameEventFiresWhenForwardPlaybackPassesItsTime()
        {
            GameDriver.Run(() =>
            {
                GameDriver.Start();
                SkinningData data = new SkinningData(new Dictionary<string, AnimationClip>(), new List<Matrix> { Matrix.Identity },
                    new List<Matrix> { Matrix.Identity }, new List<int> { -1 }, new List<int>());
                AnimationPlayer player = new AnimationPlayer(data);
                player.StartClip(new AnimationClip(TimeSpan.FromSeconds(10), new List<Keyframe>()));
                // The update needs a bone list and an origin bounding sphere with at least one
                // mesh bound, even though no bone is tracked here.
                WorkEventAnimationUpdate update = new WorkEventAnimationUpdate
                {
                    AnimationPlayer = player, BoundingBones = new List<int>(), OriginModelBoundingSphere = new ModelBoundingSphere(),
                };
                update.OriginModelBoundingSphere.MeshBounds.Add(new MeshBoundingSphere());
                WorkEventAnimationFrame late = new WorkEventAnimationFrame { FrameTime = TimeSpan.FromSeconds(5) };
                WorkEventAnimationFrame passed = new WorkEventAnimationFrame { FrameTime = TimeSpan.FromMilliseconds(50) };
                // The events are added late-first, so completion depends on each event's time and
                // not on its position in the list.
                update.FrameEvents.Add(late);
                update.FrameEvents.Add(passed);
                update.Execute(null);                  // moves on at least the 80 ms it always adds
                // The 50 ms event lies inside the step and reaches COMPLETE_STATE. The 5 s event
                // is still ahead and stays at IDLE_STATE.
                Assert.Equal(WorkState.COMPLETE_STATE, passed.StateEntity.State);
                Assert.Equal(WorkState.IDLE_STATE, late.StateEntity.State);
            });
        }
    }
}
