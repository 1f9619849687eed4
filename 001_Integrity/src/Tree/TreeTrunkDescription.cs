/*
 * Describes a tree trunk map component by its tree model and a visible distance that defaults to
 * 40. Copy takes both from the source after copying the base fields.
 */
using Integrity.Component;
using Integrity.GameMap;
using LTreesLibrary.Trees;

namespace Integrity.Tree
{
    public class TreeTrunkDescription : MapComponentDescription
    {
        public SimpleTree Tree;
        public int VisibleDistance = 40;

        public override void Copy(IntegrityDescription id)
        {
            base.Copy(id);

            var ttd = (TreeTrunkDescription)id;
            Tree = ttd.Tree;
            VisibleDistance = ttd.VisibleDistance;
        }
    }
}
