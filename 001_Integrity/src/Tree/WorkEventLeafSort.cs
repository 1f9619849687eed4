/*
 * A work event that reorders a shared list of tree leaves from farthest to nearest the camera,
 * calling yield throughout. It copies Leaves into a private list and sorts that copy with a
 * comparer that reads each leaf's world position from its work description. It rewrites Leaves
 * only when the count or order differs, and Changed reports whether that happened. Leaves and
 * CameraService must be set before Execute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibNoise.Xna;
using Integrity.Work;
using Integrity.Camera;
using Integrity.Component;
using Integrity.Utils;
using Microsoft.Xna.Framework;

namespace Integrity.Tree
{
    public class WorkEventLeafSort : WorkEvent
    {
        #region Public Properties

        public List<TreeLeaves> Leaves;

        public ICameraService CameraService;

        public bool Changed;

        #endregion //Public Properties

        #region Private Properties

        private LeafCompare leafCompare;

        /// <summary>
        /// A working copy kept between runs, so its count from the last run can be compared with
        /// Leaves to spot added or removed leaves.
        /// </summary>
        private List<TreeLeaves> temp;

        #endregion //Private Properties

        #region Constructors

        public WorkEventLeafSort()
        {
            leafCompare = new LeafCompare();
            temp = new List<TreeLeaves>();
        }

        #endregion //Constructors

        #region Public Methods

        public override void Execute(Yield yield)
        {
            Changed = false;

            // Example: 10 leaves last run and 11 now sets Changed and skips the element-by-element
            // check.
            if (temp.Count != Leaves.Count)
            {
                Changed = true;
            }

            temp.Clear();

            foreach (TreeLeaves tl in Leaves)
            {
                temp.Add(tl);
            }

            // The comparer keeps the camera and yield in fields, so both are refreshed before
            // every sort.
            leafCompare.CameraService = this.CameraService;
            leafCompare.Yield = yield;
            temp.Sort(leafCompare);

            if (!Changed)
            {
                // Compares by reference and stops at the first position where the sorted copy
                // differs.
                for (int i = 0; i < temp.Count; i++)
                {
                    yield();
                    if (temp[i] != Leaves[i])
                    {
                        Changed = true;
                        break;
                    }
                }
            }

            if (Changed)
            {
                // Leaves is refilled in place, so every holder of this list object sees the new
                // order.
                Leaves.Clear();

                foreach (TreeLeaves tl in temp)
                {
                    yield();
                    Leaves.Add(tl);
                }
            }

            base.Execute(yield);
        }

        #endregion //Public Methods

        #region Private Classes

        /// <summary>
        /// Orders by descending distance so farther leaves sort first, and calls Yield on every
        /// comparison.
        /// </summary>
        private class LeafCompare : Comparer<TreeLeaves>
        {
        #region Public Properties
        
            public ICameraService CameraService;

            public Yield Yield;

        #endregion //Public Properties

        #region Public Methods

            public override int Compare(TreeLeaves x, TreeLeaves y)
            {
                Yield();

                DrawComponent3DDescription xdd = (DrawComponent3DDescription)x.DescriptionContainer.WorkDescription;

                Vector3 xPosition = xdd.World.Translation;

                float xDistance = GeometryHelper.Distance(ref CameraService.DrawDescription.Position,
                    ref xPosition);

                DrawComponent3DDescription ydd = (DrawComponent3DDescription)y.DescriptionContainer.WorkDescription;

                Vector3 yPosition = ydd.World.Translation;

                float yDistance = GeometryHelper.Distance(ref CameraService.DrawDescription.Position,
                    ref yPosition);

                if (xDistance < yDistance)
                {
                    // When x is nearer it sorts later; for example, distances 5 and 9 return 1, so
                    // the leaf at 9 comes first.
                    return 1;
                }
                else if (xDistance > yDistance)
                {
                    return -1;
                }
                else
                {
                    // List.Sort is not stable, so leaves at equal distances can swap between runs,
                    // which then counts as a change.
                    return 0;
                }
            }

        #endregion //Public Methods
        }

        #endregion //Private Classes
    }
}
