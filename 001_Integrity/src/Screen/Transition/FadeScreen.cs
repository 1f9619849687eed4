/*
 * When drawn, builds the screen named by ToScreen through the screen factory, adds FadeBehavior to
 * it, and sets it as the next update screen.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Integrity.AI;

namespace Integrity.Screen.Transition
{
	public class FadeScreen : Screen
	{
		
		#region Exported Variables
		
		public FadeBehavior FadeBehavior;
		public string ToScreen;
		
		#endregion Exported Variables
		
		#region Constructor
		
		public FadeScreen()
		{
		}
		
		#endregion Constructor

		#region Methods
		
		public override void Draw()
		{
			base.Draw();
			// Each Draw call builds a new screen and overwrites NextUpdateScreen.
			ScreenManager.Instance.NextUpdateScreen = ScreenFactoryMgr.Instance.Get(this.ToScreen).CreateScreen();
			ScreenManager.Instance.NextUpdateScreen.Add(this.FadeBehavior);
		}
		#endregion
	}
}
