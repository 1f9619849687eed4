/*
 * Names the trunk and leaves of one tree; Copy casts to this type and shares those two objects
 * with the source rather than cloning them.
 */
namespace Integrity.Tree
{
   using Integrity.AI;
   using Integrity.Cluster;
   public class TreeBehaviorDescription : ClusterItemBehaviorDescription
   {
      public TreeTrunk TreeTrunk;
      public TreeLeaves TreeLeaves;
      public override void Copy(BehaviorDescription bd)
      {
         base.Copy(bd);
         TreeBehaviorDescription tbd = (TreeBehaviorDescription)bd;
         TreeTrunk = tbd.TreeTrunk;
         TreeLeaves = tbd.TreeLeaves;
      }
   }
}
