using System;
using Microsoft.Xna.Framework;
using LibNoise.Xna;
using LTreesLibrary.Trees;
using Integrity.Work;

namespace Integrity.Tree
{
	/// <summary>
	/// This work event creates a tree description and a leaf
	/// description.
	/// </summary>
	public class WorkEventTreeCreator : Integrity.Work.WorkEvent
	{
        /// <summary>
        /// The profile name.
        /// </summary>
        public string ProfileName;

        /// <summary>
        /// The tree profile useful in generating random trees.
        /// </summary>
		public TreeProfile TreeProfile;

        /// <summary>
        /// The newly generated tree.
        /// </summary>
        public SimpleTree Tree;

        /// <summary>
        /// Generate a new random tree based upon the input profile.
        /// </summary>
        /// <param name="yield">Callback on completion.</param>
		public override void Execute (Yield yield)
		{
            //Generate a new tree.
            Tree = TreeProfile.GenerateSimpleTree(new Random());
            // A new unseeded Random is used each time, so repeated runs produce different trees.
            base.Execute(yield);
		}
	}
}
