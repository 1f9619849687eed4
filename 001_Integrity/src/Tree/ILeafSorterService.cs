/*
 * Takes sets of tree leaves in and out through matching add and remove calls.
 */
namespace Integrity.Tree
{
    public interface ILeafSorterService
    {
        void AddTreeLeaves(TreeLeaves tl);
        void RemoveTreeLeaves(TreeLeaves tl);
    }
}
