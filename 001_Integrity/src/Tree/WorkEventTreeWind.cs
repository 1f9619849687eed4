/*
 * Advances a sine-based wind strength with the event's GameTime, then animates the tree skeleton
 * into the given animation state. The animator reads that same wind instance, so the update must
 * come before the animation. GameTime, Tree and TreeAnimationState have to be set before Execute
 * runs.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using LibNoise.Xna;
using LTreesLibrary.Trees;
using LTreesLibrary.Trees.Wind;
using Integrity.AI;
using Integrity.Work;

namespace Integrity.Tree
{
    public class WorkEventTreeWind : WorkEvent
    {
      public GameTime GameTime;
      public SimpleTree Tree;
      public TreeAnimationState TreeAnimationState;

      private TreeWindAnimator animator;
      private WindStrengthSin wind;

      public WorkEventTreeWind() 
      {
        this.wind = new WindStrengthSin();
        this.animator = new TreeWindAnimator(wind);
      }
      public override void Execute(Yield yield)
      {
        wind.Update(GameTime);
        animator.Animate(this.Tree.Skeleton, this.TreeAnimationState, GameTime);
        base.Execute(yield);
      }
    }
}
