using Integrity.Input;
using Integrity.AI;

namespace Integrity.Screen
{
    public class GameScreen 
        : Screen
    {
        protected GameScreenDescription Description;

        //During the transition of screens we want to ignore input.
        //Adding the inputBehavior will provide this functionality
        private InputBehavior input;

        public GameScreen()
            : base()
        {
        }

        /// <summary>
        /// A subclass must set Description before Initialize, since it is copied into. Each call
        /// adds a new input behavior that blocks input during screen transitions.
        /// </summary>
        public virtual void Initialize(GameScreenDescription gsd)
        {
            this.Description.Copy(gsd);
            input = new InputBehavior();
            input.Initialize(new BehaviorDescription());
            this.Add(input);
        }

        public override void Dispose()
        {
            // The screen is disposed before its input behavior.
            base.Dispose();
            input.Dispose();
        }
    }
}
