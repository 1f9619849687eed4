/*
 * Builds a tree in the background. The constructor registers a tree-creation work event with a
 * completion callback. Initialize copies the profile name and tree profile into that event and
 * queues it at below-normal priority. When the event completes, the callback removes the behavior
 * from the global screen and hands the finished tree to TreeContentManager under the profile name.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using LibNoise.Xna;
using LTreesLibrary.Trees;
using LTreesLibrary.Trees.Wind;
using Integrity.Utils;
using Integrity.AI;
using Integrity.Work;
using Integrity.Screen;

namespace Integrity.Tree
{
    public class TreeCreatorBehavior : Behavior
    {
        private StateChange treeCreatorComplete;

        private WorkEventTreeCreator treeCreatorEvent;

        private TreeCreatorBehaviorDescription description
        {
            get
            {
                return (TreeCreatorBehaviorDescription)this.Description;
            }
        }

        public TreeCreatorBehavior()
        {
            this.treeCreatorComplete = new StateChange(TreeCreatorComplete);
            this.treeCreatorEvent = new WorkEventTreeCreator();
            this.treeCreatorEvent.Parent = this;
            this.treeCreatorEvent.AddToWorkQueueMethod = Worker.AddBelowNormal;
            this.Register(treeCreatorEvent, treeCreatorComplete);
            this.Description = new TreeCreatorBehaviorDescription();
        }

        public override void Initialize(BehaviorDescription bd)
        {
          base.Initialize(bd);

          this.treeCreatorEvent.ProfileName = this.description.ProfileName;
          this.treeCreatorEvent.TreeProfile = this.description.TreeProfile;
          // Queued last, so the event never runs without its profile name and tree profile.
          this.treeCreatorEvent.AddToQueue();
        }

        private void TreeCreatorComplete(IBehaviorChild child)
        {
          ScreenManager.Instance.GlobalScreen.Remove(this);
          TreeContentManager.Instance.SetTree(this.description.ProfileName, this.treeCreatorEvent.Tree, this);
        }
    }
}
