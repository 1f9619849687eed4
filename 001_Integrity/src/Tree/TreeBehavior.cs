/*
 * Keeps a placed tree's trunk and leaves on screen and takes the trunk out of the map before
 * finishing. AddChildren wires the unregister event to the trunk, the play screen's map and the
 * transform batcher. It then adds the trunk, and the leaves if enabled, to the screen and the
 * leaves to the leaf sorter. RemoveRequest queues the unregister event, and Complete is called
 * only when that event reports back.
 */
namespace Integrity.Tree
{
   using Integrity.AI;
   using Integrity.Cluster;
   using Integrity.Collision;
   using Integrity.Component;
   using Integrity.Screen;
   using Integrity.Utils;
   using Integrity.Work;
   using Integrity.Screen.Play;
   public class TreeBehavior : ClusterItemBehavior
   {
      protected TreeBehaviorDescription description
      {
         get { return (TreeBehaviorDescription)Description; }
      }
      /// <summary>
      /// Turning this off removes the leaves from the update screen at once; turning it back on
      /// adds nothing until AddLeaves next runs.
      /// </summary>
      protected bool DrawLeaves
      {
         get { return drawLeaves; }
         set 
         { 
            drawLeaves = value;
            if (!drawLeaves)
            {
               RemoveLeaves(ScreenManager.Instance.UpdateScreen);
            }
         }
      }
      bool drawLeaves = true;
      StateChange unRegisterComplete;
      WorkEventUnregister unregisterEvent;
      ILeafSorterService leafSorterService;
      public TreeBehavior()
      {
         Description = new TreeBehaviorDescription();
         unRegisterComplete = new StateChange(UnRegisterComplete);
         unregisterEvent = new WorkEventUnregister();
         Register(unregisterEvent, unRegisterComplete);
      }
      public override void Dispose()
      {
         base.Dispose();
         description.TreeTrunk.Dispose();
      }

      public override void Initialize(BehaviorDescription bd)
      {
         base.Initialize(bd);
      }

      public override void AddChildren(IScreenService screenService)
      {
         base.AddChildren(screenService);
         IPlayScreenService pss = (IPlayScreenService)screenService.Services.GetService(typeof(IPlayScreenService));
         ITransformBatcherService tbs = (ITransformBatcherService)screenService.Services.GetService(typeof(ITransformBatcherService));
         // The leaf sorter is looked up only here, so AddLeaves and RemoveLeaves need AddChildren
         // to have run first.
         leafSorterService = (ILeafSorterService)screenService.Services.GetService(typeof(ILeafSorterService));
         unregisterEvent.Component = description.TreeTrunk;
         unregisterEvent.AddToWorkQueueMethod = tbs.TransformBatch.AddWorkRequest;
         unregisterEvent.Map = pss.Map;
         screenService.Add(description.TreeTrunk);
         AddLeaves(screenService);
      }
      public override void RemoveChildren(IScreenService screenService)
      {
         base.RemoveChildren(screenService);
         screenService.Remove(description.TreeTrunk);
         RemoveLeaves(screenService);
      }
      protected virtual void AddLeaves(IScreenService screenService)
      {
         if (drawLeaves)
         {
            screenService.Add(description.TreeLeaves);
            leafSorterService.AddTreeLeaves(description.TreeLeaves);
         }
      }
      protected virtual void RemoveLeaves(IScreenService screenService)
      {
         // Runs regardless of drawLeaves, so removal is requested even for leaves that were never
         // added.
         screenService.Remove(description.TreeLeaves);
         leafSorterService.RemoveTreeLeaves(description.TreeLeaves);
      }
      public override void RemoveRequest()
      {
         base.RemoveRequest();
         unregisterEvent.AddToQueue();
      }
      void UnRegisterComplete(IBehaviorChild child)
      {
         Complete();
      }
   }
}
