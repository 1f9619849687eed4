// Replacement for the SkinnedModel library (not served by any registry): skinning data read from
// a model's Tag, animation clips of bone keyframes, and a player that advances a clip and composes
// bone, world and skin transforms. Only the members the game calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    /// <summary>A bone's local transform from a point in a clip on.</summary>
    public class Keyframe
    {
        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }

        public int Bone;
        public TimeSpan Time;
        public Matrix Transform;
    }

    /// <summary>A clip: its length and its keyframes, sorted by time.</summary>
    public class AnimationClip
    {
        public AnimationClip(TimeSpan duration, List<Keyframe> keyframes)
        {
            Duration = duration;
            Keyframes = keyframes;
        }

        public TimeSpan Duration;
        public List<Keyframe> Keyframes;
    }

    /// <summary>
    /// What a skinned model carries: its clips by name, the bind pose, the inverse bind pose,
    /// each bone's parent (-1 for the root, parents before children), and the bones that carry
    /// bounding spheres.
    /// </summary>
    public class SkinningData
    {
        public SkinningData(Dictionary<string, AnimationClip> animationClips, List<Matrix> bindPose,
            List<Matrix> inverseBindPose, List<int> skeletonHierarchy, List<int> boundingBones)
        {
            AnimationClips = animationClips;
            BindPose = bindPose;
            InverseBindPose = inverseBindPose;
            SkeletonHierarchy = skeletonHierarchy;
            BoundingBones = boundingBones;
        }

        public Dictionary<string, AnimationClip> AnimationClips;
        public List<Matrix> BindPose;
        public List<Matrix> InverseBindPose;
        public List<int> SkeletonHierarchy;
        public List<int> BoundingBones;
    }

    /// <summary>
    /// Plays a clip: bone transforms from the keyframes reached, world transforms through the
    /// hierarchy, skin transforms against the inverse bind pose.
    /// </summary>
    public class AnimationPlayer
    {
        readonly SkinningData skinningData;
        readonly Matrix[] boneTransforms;
        readonly Matrix[] worldTransforms;
        readonly Matrix[] skinTransforms;
        AnimationClip currentClip;
        TimeSpan currentTime;
        int currentKeyframe;

        public AnimationPlayer(SkinningData skinningData)
        {
            if (skinningData == null) throw new ArgumentNullException("skinningData");
            this.skinningData = skinningData;
            int count = skinningData.BindPose.Count;
            boneTransforms = new Matrix[count];
            worldTransforms = new Matrix[count];
            skinTransforms = new Matrix[count];
        }

        public TimeSpan CurrentTime { get { return currentTime; } }

        /// <summary>Starts the clip from its beginning, with every transform at the start pose.</summary>
        public void StartClip(AnimationClip clip)
        {
            currentClip = clip ?? throw new ArgumentNullException("clip");
            currentTime = TimeSpan.Zero;
            currentKeyframe = 0;
            skinningData.BindPose.CopyTo(boneTransforms, 0);
            Update(TimeSpan.Zero, TimeSpan.Zero, false, Matrix.Identity);
        }

        /// <summary>
        /// Moves the clip on by time (or to time, when not relative), starting from startOffset
        /// into the clip, wrapping at its end, and recomputes every transform.
        /// </summary>
        public void Update(TimeSpan time, TimeSpan startOffset, bool relativeToCurrentTime, Matrix rootTransform)
        {
            UpdateBoneTransforms(time, startOffset, relativeToCurrentTime);
            for (int bone = 0; bone < worldTransforms.Length; bone++)
            {
                int parent = skinningData.SkeletonHierarchy[bone];
                worldTransforms[bone] = parent < 0 ? boneTransforms[bone] * rootTransform
                                                   : boneTransforms[bone] * worldTransforms[parent];
                skinTransforms[bone] = skinningData.InverseBindPose[bone] * worldTransforms[bone];
            }
        }

        void UpdateBoneTransforms(TimeSpan time, TimeSpan startOffset, bool relativeToCurrentTime)
        {
            if (currentClip == null) throw new InvalidOperationException("AnimationPlayer.Update was called before StartClip");

            if (relativeToCurrentTime)
            {
                time += currentTime;
                if (currentTime == TimeSpan.Zero) time += startOffset;
            }
            TimeSpan duration = currentClip.Duration;
            if (duration > TimeSpan.Zero)
            {
                while (time >= duration) time -= duration;
            }
            if (time < TimeSpan.Zero || (duration > TimeSpan.Zero && time >= duration))
                throw new ArgumentOutOfRangeException("time");

            // Going back in time (the clip wrapped) replays the keyframes from the start.
            if (time < currentTime)
            {
                currentKeyframe = 0;
                skinningData.BindPose.CopyTo(boneTransforms, 0);
            }
            currentTime = time;

            List<Keyframe> keyframes = currentClip.Keyframes;
            while (currentKeyframe < keyframes.Count && keyframes[currentKeyframe].Time <= currentTime)
            {
                Keyframe k = keyframes[currentKeyframe];
                boneTransforms[k.Bone] = k.Transform;
                currentKeyframe++;
            }
        }

        public Matrix[] GetWorldTransforms() { return worldTransforms; }
        public Matrix[] GetSkinTransforms() { return skinTransforms; }
    }
}
