/*
 * Holds a tree profile and its name for a tree-creating behavior; Copy casts to this type and
 * takes over both fields by reference.
 */
namespace Integrity.Tree
{
   using LTreesLibrary.Trees;
   using Integrity.AI;
   public class TreeCreatorBehaviorDescription : BehaviorDescription
   {
      public string ProfileName;
      public TreeProfile TreeProfile;
      public override void Copy(BehaviorDescription bd)
      {
         base.Copy(bd);
         TreeCreatorBehaviorDescription tcbd = (TreeCreatorBehaviorDescription)bd;
         ProfileName = tcbd.ProfileName;
         TreeProfile = tcbd.TreeProfile;
      }
   }
}
