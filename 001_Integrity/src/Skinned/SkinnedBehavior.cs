/*
 * Runs a skinned model's animation through a repeating work event and publishes the bone
 * transforms to a shared description container. Initialize loads the model named in the update
 * description, starts a clip and queues WorkEventAnimationUpdate. Each time that event completes,
 * AnimationUpdateComplete copies the current skin transforms and bounding sphere into the update
 * description. It then flags the change and queues the event again.
 */
using System;
using Integrity.AI;
using Integrity.Utils;
using Integrity.Work;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;
using Microsoft.Xna.Framework;
using Integrity.Screen.Play;
using Integrity.Component;

namespace Integrity.Skinned
{
    public class SkinnedBehavior : Behavior
    {
        private AnimationPlayer animationPlayer;
        private WorkEventAnimationUpdate animationUpdate;
        private StateChange animationUpdateComplete;
        private SkinnedBehaviorDescription description { get { return (SkinnedBehaviorDescription)Description; } }
        
        public SkinnedBehavior()
        {
            Description = new SkinnedBehaviorDescription();
            animationUpdateComplete = AnimationUpdateComplete;
            animationUpdate = new WorkEventAnimationUpdate();
            animationUpdate.Parent = this;
            Register(animationUpdate, animationUpdateComplete);
        }

        public override void Initialize(BehaviorDescription bd)
        {            
            base.Initialize(bd);
            SkinnedComponentDescription d = (SkinnedComponentDescription)description.SkinnedContainer.UpdateDescription;

            Model model = Game.Content.Load<Model>(d.ModelName);

            // Look up our custom skinning information.
            SkinningData skinningData = model.Tag as SkinningData;

            // A model without SkinningData in its Tag cannot be animated, so Initialize stops with
            // an exception instead of building a player from null.
            if (skinningData == null)
                throw new InvalidOperationException
                    ("This model does not contain a SkinningData tag.");

            // Animate the model
            animationPlayer = new AnimationPlayer(skinningData);
            // Plays the clip stored under this name, so the model must contain one.
            AnimationClip clip = skinningData.AnimationClips["Take 001"];
            animationPlayer.StartClip(clip);

            SkinnedComponentDescription dw = (SkinnedComponentDescription)description.SkinnedContainer.WorkDescription;

            animationUpdate.AnimationPlayer = animationPlayer;
            // The event gets the work copy's origin sphere; after each run, that sphere is copied
            // into the update copy below.
            animationUpdate.OriginModelBoundingSphere = dw.OriginBoundingSphere;
            animationUpdate.BoundingBones = skinningData.BoundingBones;
            animationUpdate.AddToQueue();
        }

        private void AnimationUpdateComplete(IBehaviorChild child)
        {
            SkinnedComponentDescription d = (SkinnedComponentDescription)description.SkinnedContainer.UpdateDescription;
            // Both bone arrays receive the same skin transforms, and each must hold at least as
            // many entries as GetSkinTransforms returns, or indexing throws.
            for (int i = 0; i < animationPlayer.GetSkinTransforms().Length; i++)
            {
                d.BindPoseBones[i] = animationPlayer.GetSkinTransforms()[i];
                d.WorldBones[i] = animationPlayer.GetSkinTransforms()[i];
            }            

            SkinnedComponentDescription dw = (SkinnedComponentDescription)description.SkinnedContainer.WorkDescription;
            d.OriginBoundingSphere.Copy(dw.OriginBoundingSphere);
            // The model sphere is rebuilt from the fresh origin sphere and the update copy's World
            // matrix.
            d.ModelBoundingSphere.Update(d.OriginBoundingSphere, ref d.World);

            description.SkinnedContainer.UpdateChange = true;

            // Re-queuing makes the animation a loop: every completion schedules the next update.
            animationUpdate.AddToQueue();
        }
    }
}
