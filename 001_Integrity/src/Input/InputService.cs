/*
 * Declares the controller input contract. It gives current values for both sticks, both triggers
 * and the directional pad. For each of these, and for several buttons and guide visibility, it
 * also gives a delegate that hands off work events.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Integrity.Utils;
using Microsoft.Xna.Framework.Input;
using Integrity.Work;
#endregion

namespace Integrity.Input
{
    public delegate void ButtonChange();

    #region InputService Interface

    public interface IInputService
    {
        Vector2 LeftStick { get; }
        Vector2 RightStick { get; }
        float RightTrigger { get; }
        float LeftTrigger { get; }
        GamePadDPad DPad { get; }

        /// <summary>
        /// Each getter returns an AddToWorkQueue delegate; calling it with a WorkEvent passes that
        /// event to the corresponding input queue.
        /// </summary>
        AddToWorkQueue LeftStickQueue { get; }
        AddToWorkQueue RightStickQueue { get; }
        AddToWorkQueue RightTriggerQueue { get; }
        AddToWorkQueue LeftTriggerQueue { get; }
        AddToWorkQueue DPadQueue { get; }
        
        AddToWorkQueue AButtonPressQueue { get; }
        AddToWorkQueue BButtonPressQueue { get; }
        AddToWorkQueue XButtonPressQueue { get; }
        AddToWorkQueue YButtonPressQueue { get; }
        AddToWorkQueue StartButtonPressQueue { get; }
        AddToWorkQueue GuideVisibleQueue { get; }
        AddToWorkQueue RightBumperPressQueue { get; }
        AddToWorkQueue LeftBumperPressQueue { get; }
    }

    #endregion
}
