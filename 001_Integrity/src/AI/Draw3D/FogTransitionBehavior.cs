/*
 * Spreads a fog change over a fixed number of timed steps. Initialize divides the description's
 * duration and both fog transitions by the step count of 300. AddChildren looks up the play screen
 * service and queues the first sleep. Each finished sleep runs SleepComplete, which adds one step
 * to the fog values and queues the next sleep until the count is reached. Initialize must run
 * before AddChildren, because the sleep time is set there.
 */
using System.Collections.Generic;
using Integrity.AI;
using Integrity.Screen;
using Integrity.Work;
using Integrity.Utils;
using LibNoise.Xna;
using Integrity.Screen.Play;

namespace Integrity.AI.Draw3D
{
	public class FogTransitionBehavior : Behavior
	{
		private StateChange sleepComplete;
		private WorkEventSleep sleepEvent;
		private float increments = 300;

		private float fogStartChange;
		private float fogEndChange;

		private int counter;
		
		private IPlayScreenService playScreenService;
		
		#region Properties
		
		private FogTransitionBehaviorDescription description
		{
			get {return (FogTransitionBehaviorDescription)this.Description;}
		}
		#endregion
		
		public FogTransitionBehavior ()
		{
			this.sleepComplete = new StateChange(this.SleepComplete);
			this.sleepEvent = new WorkEventSleep();
			this.sleepEvent.Parent = this;
			this.Register(this.sleepEvent, this.sleepComplete);
			
			this.Description = new FogTransitionBehaviorDescription();
		}
		
		public override void Initialize(BehaviorDescription bd)
		{
			base.Initialize(bd);
			//**********
			// Setup how long we sleep for.
			double sleepTime = this.description.Duration.TotalSeconds/this.increments;
			// A 10 second duration gives 10 / 300, about 0.033 per sleep, so the 300 sleeps
			// together last the whole duration.
			this.sleepEvent.SleepTime = sleepTime;
			
			
			//************
			// Setup our fog variables
			this.fogStartChange = this.description.FogStartTransition / this.increments;
			// After all 300 steps the added totals equal the two transitions. For 150, each step
			// adds 0.5.
			this.fogEndChange = this.description.FogEndTransition / this.increments;
		}
		
		public override void AddChildren(IScreenService screenService)
		{
			base.AddChildren(screenService);
			this.playScreenService = (IPlayScreenService)ScreenManager.Instance.UpdateScreen.Services.GetService(typeof(IPlayScreenService));
			this.sleepEvent.AddToQueue();
		}
		
	
		
		private void SleepComplete(IBehaviorChild child)
		{
			// The fog values are raised by amounts, not moved to targets. The final fog is
			// therefore whatever it was at the start plus the two transitions.
			this.playScreenService.FogStart += this.fogStartChange;
			this.playScreenService.FogEnd += this.fogEndChange;
			this.counter++;
			// The counter is compared with the float step count, so exactly 300 completions happen
			// before the behavior stops requeuing itself.
			if (this.counter < this.increments) 
		    {
		    	this.sleepEvent.AddToQueue();
		    	return;
		    }
		  	// Removing the behavior ends the transition, and the fog stays at its last value.
		  	ScreenManager.Instance.UpdateScreen.Remove(this);
		}
		
	}
}
