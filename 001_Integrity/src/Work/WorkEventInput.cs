/*
 * Polls one gamepad on each Execute and turns changes since the previous poll into calls on child
 * work events, each run with Execute and then Complete before polling goes on. The prev fields
 * carry the last readings between calls. Buttons fire on press or release transitions, sticks and
 * triggers fire while away from rest, and the D-pad fires on a new pressed direction. Guide open
 * and close events fire whether or not a pad is connected. All other input is read only while the
 * pad is connected and the Guide is hidden, and then the base event runs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Integrity.Work
{
    /// <summary>
    /// Event fields are invoked with no null check, so each event whose condition can occur must be
    /// assigned before Execute. X, Y and the bumpers have press events only.
    /// </summary>
    public class WorkEventInput : WorkEvent
    {
        public WorkEvent LeftStickChange;
        public Vector2 LeftStickValue;
        public WorkEvent RightStickChange;
        public Vector2 RightStickValue;
        public WorkEvent RightTriggerChange;
        public float RightTriggerValue;
        float prevRightTriggerValue;
        public WorkEvent LeftTriggerChange;
        public float LeftTriggerValue;
        float prevLeftTriggerValue;
        public WorkEvent AButtonPressed;
        public WorkEvent AButtonReleased;
        public ButtonState prevAButtonState;
        public WorkEvent BButtonPressed;
        public WorkEvent BButtonReleased;
        public ButtonState prevBButtonState;
        public WorkEvent XButtonPressed;
        public ButtonState prevXButtonState;
        public WorkEvent YButtonPressed;
        public ButtonState prevYButtonState;
        public WorkEvent StartButtonPressed;
        public WorkEvent StartButtonReleased;
        public ButtonState prevStartButtonState;
        public PlayerIndex PlayerIndex { get; set; }
        /// <summary>
        /// Calls GamePad.GetState on every read, so Execute checks the connection separately from
        /// the button values.
        /// </summary>
        public bool IsConnected { get { return GamePad.GetState(this.PlayerIndex).IsConnected; } }

        public WorkEvent GuideVisible;
        public WorkEvent GuideNotVisible;
        public bool prevGuideVisibility;

        public WorkEvent DPadChange;
        public GamePadDPad DPadValue;
        GamePadDPad prevDPadValue;

        public WorkEvent RightBumperPressed;
        public ButtonState prevRightBumperState;

        public WorkEvent LeftBumperPressed;
        public ButtonState prevLeftBumperState;

        Vector2 prevLeftStickValue = Vector2.Zero;
        Vector2 prevRightStickValue = Vector2.Zero;

        public WorkEventInput()
        {
            this.PlayerIndex = PlayerIndex.One;
            // A starts as Pressed, so an A already held when polling begins is not taken as a new
            // press, and if A is up on the first connected poll AButtonReleased fires once.
            this.prevAButtonState = ButtonState.Pressed;
        }

        public override void Execute(LibNoise.Xna.Yield yield)
        {
            bool isv = Microsoft.Xna.Framework.GamerServices.Guide.IsVisible;
            // Guide transitions are handled before the connection check, so they are reported even
            // with no pad connected.
            if (isv && !prevGuideVisibility)
            {
                GuideVisible.Execute(yield);
                GuideVisible.Complete();
            }
            else if (!isv && prevGuideVisibility)
            {
                GuideNotVisible.Execute(yield);
                GuideNotVisible.Complete();
            }
            prevGuideVisibility = isv;
            // While the pad is disconnected or the Guide is shown, none of the prev fields below
            // change. For example, if A is held as the Guide opens and let go while it is shown,
            // AButtonReleased still fires on the first poll after it closes.
            if (IsConnected && !isv)
            {
                #region Game buttons
                // Each control reads its own GamePad.GetState snapshot, so values within one
                // Execute can come from slightly different moments.
                ButtonState aButtonState = GamePad.GetState(this.PlayerIndex).Buttons.A;
                // A press fires only on a Released-to-Pressed change, so holding the button over
                // many polls fires once.
                if (aButtonState == ButtonState.Pressed && prevAButtonState == ButtonState.Released)
                {
                    AButtonPressed.Execute(yield);
                    AButtonPressed.Complete();
                }
                else if (aButtonState == ButtonState.Released && prevAButtonState == ButtonState.Pressed)
                {
                    AButtonReleased.Execute(yield);
                    AButtonReleased.Complete();
                }
                prevAButtonState = aButtonState;

                ButtonState bButtonState = GamePad.GetState(this.PlayerIndex).Buttons.B;
                if (bButtonState == ButtonState.Pressed && prevBButtonState == ButtonState.Released)
                {
                    BButtonPressed.Execute(yield);
                    BButtonPressed.Complete();
                }
                else if (bButtonState == ButtonState.Released && prevBButtonState == ButtonState.Pressed)
                {
                    BButtonReleased.Execute(yield);
                    BButtonReleased.Complete();
                }
                prevBButtonState = bButtonState;

                // X and Y track only the press edge, and a release just updates the previous
                // state.
                ButtonState xButtonState = GamePad.GetState(this.PlayerIndex).Buttons.X;
                if (xButtonState == ButtonState.Pressed && prevXButtonState == ButtonState.Released)
                {
                    XButtonPressed.Execute(yield);
                    XButtonPressed.Complete();
                }
                prevXButtonState = xButtonState;

                ButtonState yButtonState = GamePad.GetState(this.PlayerIndex).Buttons.Y;
                if (yButtonState == ButtonState.Pressed && prevYButtonState == ButtonState.Released)
                {
                    YButtonPressed.Execute(yield);
                    YButtonPressed.Complete();
                }
                prevYButtonState = yButtonState;

                ButtonState startButtonState = GamePad.GetState(this.PlayerIndex).Buttons.Start;
                if (startButtonState == ButtonState.Pressed && prevStartButtonState == ButtonState.Released)
                {
                    StartButtonPressed.Execute(yield);
                    StartButtonPressed.Complete();
                }
                else if (startButtonState == ButtonState.Released && prevStartButtonState == ButtonState.Pressed)
                {
                    StartButtonReleased.Execute(yield);
                    StartButtonReleased.Complete();
                }
                prevStartButtonState = startButtonState;

                #endregion

                #region Sticks and Triggers
                LeftStickValue = GamePad.GetState(this.PlayerIndex).ThumbSticks.Left;
                // Fires on every poll while the stick is off centre, and once more on the poll
                // where it returns to exactly zero, because the previous value is still non-zero.
                // Two resting polls in a row fire nothing.
                if (!LeftStickValue.Equals(Vector2.Zero) || !prevLeftStickValue.Equals(Vector2.Zero))
                {
                    LeftStickChange.Execute(yield);
                    LeftStickChange.Complete();
                }
                prevLeftStickValue = LeftStickValue;
                RightStickValue = GamePad.GetState(this.PlayerIndex).ThumbSticks.Right;
                if (!RightStickValue.Equals(Vector2.Zero) || !prevRightStickValue.Equals(Vector2.Zero))
                {
                    RightStickChange.Execute(yield);
                    RightStickChange.Complete();
                }
                prevRightStickValue = RightStickValue;

                RightTriggerValue = GamePad.GetState(this.PlayerIndex).Triggers.Right;
                // Triggers follow the same rule as the sticks: readings of 0.4, 0.0, 0.0 fire on
                // the first two polls and not the third.
                if (RightTriggerValue != 0 || prevRightTriggerValue != 0)
                {
                    RightTriggerChange.Execute(yield);
                    RightTriggerChange.Complete();
                }
                prevRightTriggerValue = RightTriggerValue;
                LeftTriggerValue = GamePad.GetState(this.PlayerIndex).Triggers.Left;
                if (LeftTriggerValue != 0 || prevLeftTriggerValue != 0)
                {
                    LeftTriggerChange.Execute(yield);
                    LeftTriggerChange.Complete();
                }
                prevLeftTriggerValue = LeftTriggerValue;
                #endregion

                #region DPad
                DPadValue = GamePad.GetState(this.PlayerIndex).DPad;
                // Fires only when the D-pad differs from the last poll and at least one direction
                // is held, so letting go of every direction is not reported. Going from none to Up
                // to Up+Left fires twice, and going back to Up fires a third time.
                if (DPadValue != prevDPadValue)
                {
                    if (DPadValue.Down == ButtonState.Pressed ||
                        DPadValue.Up == ButtonState.Pressed ||
                        DPadValue.Left == ButtonState.Pressed ||
                        DPadValue.Right == ButtonState.Pressed)
                    {
                        DPadChange.Execute(yield);
                        DPadChange.Complete();
                    }
                }
                // Stored even when nothing fired, so an all-released pad becomes the baseline for
                // the next press.
                prevDPadValue = DPadValue;
                #endregion
                {
                    #region Bumpers
                    {
                        {
                            // The bumpers follow the press-only rule used for X and Y.
                            ButtonState rightBumperState = GamePad.GetState(this.PlayerIndex).Buttons.RightShoulder;
                            if (rightBumperState == ButtonState.Pressed && prevRightBumperState == ButtonState.Released)
                            {
                                RightBumperPressed.Execute(yield);
                                RightBumperPressed.Complete();
                            }
                            prevRightBumperState = rightBumperState;
                            ButtonState leftBumperState = GamePad.GetState(this.PlayerIndex).Buttons.LeftShoulder;
                            if (leftBumperState == ButtonState.Pressed && prevLeftBumperState == ButtonState.Released)
                            {
                                LeftBumperPressed.Execute(yield);
                                LeftBumperPressed.Complete();
                            }
                            prevLeftBumperState = leftBumperState;
                        }
                    }
                    #endregion
                }
            }

            // The base event runs after every child event triggered on this poll has executed and
            // completed.
            base.Execute(yield);
        }

    }
}
