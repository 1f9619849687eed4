/*
 * Behavior settings for a skinned model: a component container and a model name, both taken over
 * by Copy as references.
 */
using Integrity.Component;
using Integrity.AI;

namespace Integrity.Skinned
{
    public class SkinnedBehaviorDescription : BehaviorDescription
    {
        public ComponentDescriptionContainer SkinnedContainer;
        public string ModelName;

        public override void Copy(BehaviorDescription bd)
        {
            SkinnedBehaviorDescription sbd = (SkinnedBehaviorDescription)bd;
            SkinnedContainer = sbd.SkinnedContainer;
            ModelName = sbd.ModelName;
            // BehaviorDescription.Copy is empty, so running it after the fields here changes
            // nothing.
            base.Copy(bd);
        }
    }
}
