/*
 * Settings for an info dialog: the select button's description container and the name of the
 * screen to open next.
 */
using Integrity.Component;
using Integrity.AI;
using Microsoft.Xna.Framework;
using Integrity.Work;
using Integrity.Screen;
using Integrity.Screen.Transition;
using Integrity.Screen.Play;
using Integrity.Noise;
using LibNoise.Xna;
using Microsoft.Xna.Framework.Graphics;

namespace Integrity.Screen.Dialog
{
	public class InfoDialogBehaviorDescription : BehaviorDescription 
	{
		public ComponentDescriptionContainer SelectButtonDescription;
		public string NextScreen;
		
		
		#region Methods
		
		public override void Copy(BehaviorDescription bd) 
		{
			base.Copy(bd);
			// The base fields are copied first. The button container reference is then shared, and
			// a description of another type makes the cast throw.
			InfoDialogBehaviorDescription desc = (InfoDialogBehaviorDescription)bd;
			this.SelectButtonDescription = desc.SelectButtonDescription;
			this.NextScreen = desc.NextScreen;
		}
		#endregion	
	}
}
