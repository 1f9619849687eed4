/*
 * Draw description for tree leaves, adding the tree and a visible distance that defaults to 40.
 * Copy assigns the source's tree instead of copying it.
 */
namespace Integrity.Tree
{
    using Integrity.Component;
    using LTreesLibrary.Trees;

    public class TreeLeavesDescription : DrawComponent3DDescription
    {
        public SimpleTree Tree;
        public float VisibleDistance = 40.0f;

        public override void Copy(IntegrityDescription id)
        {
            base.Copy(id);
            TreeLeavesDescription tld = (TreeLeavesDescription)id;
            this.Tree = tld.Tree;
            this.VisibleDistance = tld.VisibleDistance;
        }
    }
}
