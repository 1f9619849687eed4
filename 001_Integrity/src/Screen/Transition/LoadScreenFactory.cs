using System.Linq;
using Integrity.AI;
using Integrity.Utils;
using Integrity.Screen.Credits;

namespace Integrity.Screen.Transition
{
    /// <summary>
    /// Builds a load screen and attaches the behavior that runs the load and then moves on to
    /// NextScreen.
    /// </summary>
    public class LoadScreenFactory : ScreenFactory
    {
        /// <summary>
        /// The behavior to use to actually load things.
        /// </summary>
        public Behavior LoadBehavior;

        /// <summary>
        /// The behavior description to use in loading.
        /// </summary>
        public BehaviorDescription LoadBehaviorDescription;

        /// <summary>
        /// The screen to stamp as the background.
        /// </summary>
        public string BackgroundImage;

        /// <summary>
        /// The string image to show for loading.
        /// </summary>
        public string LoadingName;

        /// <summary>
        /// The spinner image to show a status.
        /// </summary>
        public string SpinnerImage;

        /// <summary>
        /// The next screen to appear after loading is done.
        /// </summary>
        public string NextScreen;

        /// <summary>
        /// Song to play while loading.
        /// </summary>
        public string BackgoundSound;

        /// <summary>
        /// Sound to play while loading.
        /// </summary>
        public string LoadSound;
 
        /// <summary>
        /// Wrap the processing of constructing a load screen both
        /// from the view and interactivity concerns.
        /// </summary>
        /// <returns></returns>
        protected override Screen ConstructScreen()
        {
            LoadScreenDescription lsd = new LoadScreenDescription();
            lsd.BackgroundImage = BackgroundImage;
            lsd.LoadingName = LoadingName;
            lsd.SpinnerImage = SpinnerImage;

            LoadScreen ls = new LoadScreen();
            // The screen is set as the next update screen before Initialize runs, so anything that
            // looks up NextUpdateScreen during initialization finds this screen.
            ScreenManager.Instance.NextUpdateScreen = ls;
            ls.Initialize(lsd);


            LoadScreenBehaviorDescription lsbd = new LoadScreenBehaviorDescription();
            lsbd.NextScreen = NextScreen;
            lsbd.LoadBehavior = LoadBehavior;
            lsbd.LoadBehaviorDescription = LoadBehaviorDescription;
            // The behavior needs the spinner component, so the screen has to be initialized before
            // the behavior description is filled in.
            lsbd.Spinner = ls.Spinner;
            lsbd.BackgroundSound = BackgoundSound;
            lsbd.LoadSound = LoadSound;
            LoadScreenBehavior lsb = new LoadScreenBehavior();
            lsb.Initialize(lsbd);
            ls.Add(lsb);


            return ls;
        }
    }
}
