/*
 * Advances a skinned animation player each time the work event runs. It moves the bounding spheres
 * of chosen bones to their new world positions and fires the frame events whose times were just
 * passed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Integrity.Component;
using Integrity.Work;

using SkinnedModel;
using Microsoft.Xna.Framework.Graphics;
using IntegrityModelBS;
using LibNoise.Xna;
using Integrity.Screen;

namespace Integrity.Skinned
{
    public class WorkEventAnimationUpdate : WorkEvent
    {
        public AnimationPlayer AnimationPlayer;
        /// <summary>
        /// 800000 ticks of 100 ns each, so 80 ms is added to every step's game time.
        /// </summary>
        public TimeSpan AdditiveElapsedTime = new TimeSpan(800000);
        public TimeSpan StartOffset = new TimeSpan(0);
        public ModelBoundingSphere OriginModelBoundingSphere;
        public List<int> BoundingBones;
        public TimeSpan PrevTime;

        public List<WorkEventAnimationFrame> FrameEvents;

        public WorkEventAnimationUpdate()
        {
            FrameEvents = new List<WorkEventAnimationFrame>();
        }

        public override void Execute(Yield yield)
        {
            TimeSpan et = ScreenManager.Instance.UpdateTime.ElapsedGameTime.Add(AdditiveElapsedTime);
            AnimationPlayer.Update(et, StartOffset, true, Matrix.Identity);
            Matrix[] m = AnimationPlayer.GetWorldTransforms();
            MeshBoundingSphere nmb = OriginModelBoundingSphere.MeshBounds[0];
            int index = 0;
            BoundingSphere bs;
            // BoundingBones[i] pairs with SubMeshBounds[i] of the first mesh; the sphere is a
            // struct, so it is read, moved and written back.
            foreach (int j in BoundingBones)
            {
                bs = nmb.SubMeshBounds[index];
                bs.Center = m[j].Translation;
                nmb.SubMeshBounds[index] = bs;
                index++;
            }

            // The bounds are strict, so an event exactly at PrevTime or CurrentTime does not fire,
            // and none fires on a step where CurrentTime drops below PrevTime.
            foreach (WorkEventAnimationFrame wal in FrameEvents)
            {
                // An event fires when the animation moved forward past its time: strictly after
                // the previous time and before the new one.
                if (wal.FrameTime > PrevTime && wal.FrameTime < AnimationPlayer.CurrentTime)
                {
                    wal.Execute(yield);
                    wal.Complete();
                }
            }
            PrevTime = AnimationPlayer.CurrentTime;
            base.Execute(yield);           
        }
    }
}
