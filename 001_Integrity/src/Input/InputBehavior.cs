/*
 * Polls the keyboard and turns key state into stick, trigger and button values stored on a
 * WorkEventInput, then fires per-control batches that other screen code joins through the *Queue
 * properties. The constructor hands one batch per control to the input event and pairs each with a
 * completion handler that Syncs it. It also registers the input event itself, with a handler
 * chosen by whether a gamepad is connected. Initialize queues the input event once, and the
 * handler re-queues it at its end, so polling runs as a loop of queue, complete, queue.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Integrity.Work;
using Integrity.AI;
using Integrity.Utils;
using Integrity.Screen;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace Integrity.Input
{
    public class InputBehavior : Behavior, IInputService
    {
        /// <summary>
        /// Same parameter shape as the completion handlers, so UpdateKeyBoard and UpdateGamePad can
        /// be stored here; update holds whichever one Initialize picked.
        /// </summary>
        delegate void UpdateInput(IBehaviorChild child);
        private UpdateInput updateKeyboard;
        private UpdateInput updateGamePad;
        private UpdateInput update;

        /// <summary>
        /// Carries the current control values; the LeftStick, RightStick, trigger and DPad getters
        /// read straight from it.
        /// </summary>
        private WorkEventInput input;
        private WorkEventSyncBatch leftStickChange;
        private WorkEventSyncBatch rightStickChange;
        private WorkEventSyncBatch aButtonPress;
        /// <summary>
        /// The A release batch is a swap batch, and its completion handler swaps it after syncing.
        /// </summary>
        private WorkEventSwapBatch aButtonRelease;
        private WorkEventSyncBatch bButtonPress;
        private WorkEventSyncBatch bButtonRelease;
        private WorkEventSyncBatch xButtonPress;
        private WorkEventSyncBatch yButtonPress;
        private WorkEventSyncBatch rightTriggerChange;
        private WorkEventSyncBatch leftTriggerChange;
        private WorkEventSyncBatch startButtonPress;
        private WorkEventSyncBatch startButtonRelease;
        private WorkEventSyncBatch dPadChange;
        private WorkEventSyncBatch guideVisible;
        private WorkEventSyncBatch guideNotVisible;
        private WorkEventSyncBatch rightBumperPress;
        private WorkEventSyncBatch leftBumperPress;

        /// <summary>
        /// Values from the previous poll; a stick or trigger batch fires while either the current
        /// or the previous value is nonzero.
        /// </summary>
        private Vector2 prevLeftStickValue;
        private Vector2 prevRightStickValue;
        private float prevRightTriggerValue;
        private float prevLeftTriggerValue;
        private bool prevAButton;
        private bool prevBButton;

        /// <summary>
        /// One completion handler per batch, plus inputComplete for the polling event itself.
        /// </summary>
        private StateChange inputComplete;
        private StateChange leftStickComplete;
        private StateChange rightStickComplete;
        private StateChange aButtonPressComplete;
        private StateChange aButtonReleaseComplete;
        private StateChange bButtonPressComplete;
        private StateChange bButtonReleaseComplete;
        private StateChange xButtonPressComplete;
        private StateChange yButtonPressComplete;
        private StateChange startButtonPressComplete;
        private StateChange startButtonReleaseComplete;
        private StateChange rightTriggerComplete;
        private StateChange leftTriggerComplete;
        private StateChange dPadComplete;
        private StateChange guideVisibleComplete;
        private StateChange rightBumperPressComplete;
        private StateChange leftBumperPressComplete;

        public InputBehavior()
        {
            leftStickComplete = LeftStickComplete;
            rightStickComplete = RightStickComplete;
            rightTriggerComplete = RightTriggerComplete;
            leftTriggerComplete = LeftTriggerComplete;
            aButtonPressComplete = AButtonPressComplete;
            aButtonReleaseComplete = AButtonReleaseComplete;
            bButtonPressComplete = BButtonPressComplete;
            bButtonReleaseComplete = BButtonReleaseComplete;
            xButtonPressComplete = XButtonPressComplete;
            yButtonPressComplete = YButtonPressComplete;
            startButtonPressComplete = StartButtonPressComplete;
            startButtonReleaseComplete = StartButtonReleaseComplete;
            dPadComplete = DPadComplete;
            guideVisibleComplete = GuideVisibleComplete;
            rightBumperPressComplete = RightBumperPressComplete;
            leftBumperPressComplete = LeftBumperPressComplete;

            prevLeftStickValue = Vector2.Zero;
            prevRightStickValue = Vector2.Zero;
            // Starting true means an Enter key already held when the behavior is built fires no
            // press until it is released and pressed again.
            prevAButton = true;

            updateKeyboard = UpdateKeyBoard;
            updateGamePad = UpdateGamePad;
            
            input = new WorkEventInput();
            // The polling event is queued through Worker.AddHighest and reads the screen manager's
            // primary player.
            input.AddToWorkQueueMethod = Worker.AddHighest;
            input.Parent = this;
            input.PlayerIndex = ScreenManager.Instance.PrimaryPlayerIndex;

            // Each batch gets this behavior as Parent and is handed to the input event under the
            // matching property; the same pattern repeats for every control below.
            leftStickChange = new WorkEventSyncBatch();
            leftStickChange.Parent = this;
            input.LeftStickChange = leftStickChange;
            
            rightStickChange = new WorkEventSyncBatch();
            rightStickChange.Parent = this;
            input.RightStickChange = rightStickChange;

            rightTriggerChange = new WorkEventSyncBatch();
            rightTriggerChange.Parent = this;
            input.RightTriggerChange = rightTriggerChange;

            leftTriggerChange = new WorkEventSyncBatch();
            leftTriggerChange.Parent = this;
            input.LeftTriggerChange = leftTriggerChange;

            aButtonPress = new WorkEventSyncBatch();
            aButtonPress.Parent = this;
            input.AButtonPressed = aButtonPress;

            aButtonRelease = new WorkEventSwapBatch();
            aButtonRelease.Parent = this;
            input.AButtonReleased = aButtonRelease;

            bButtonPress = new WorkEventSyncBatch();
            bButtonPress.Parent = this;
            input.BButtonPressed = bButtonPress;

            bButtonRelease = new WorkEventSyncBatch();
            bButtonRelease.Parent = this;
            input.BButtonReleased = bButtonRelease;

            xButtonPress = new WorkEventSyncBatch();
            xButtonPress.Parent = this;
            input.XButtonPressed = xButtonPress;

            yButtonPress = new WorkEventSyncBatch();
            yButtonPress.Parent = this;
            input.YButtonPressed = yButtonPress;

            startButtonPress = new WorkEventSyncBatch();
            startButtonPress.Parent = this;
            input.StartButtonPressed = startButtonPress;

            startButtonRelease = new WorkEventSyncBatch();
            startButtonRelease.Parent = this;
            input.StartButtonReleased = startButtonRelease;

            dPadChange = new WorkEventSyncBatch();
            dPadChange.Parent = this;
            input.DPadChange = dPadChange;

            guideVisible = new WorkEventSyncBatch();
            guideVisible.Parent = this;
            input.GuideVisible = guideVisible;

            guideNotVisible = new WorkEventSyncBatch();
            guideNotVisible.Parent = this;
            input.GuideNotVisible = guideNotVisible;

            rightBumperPress = new WorkEventSyncBatch();
            rightBumperPress.Parent = this;
            input.RightBumperPressed = rightBumperPress;

            leftBumperPress = new WorkEventSyncBatch();
            leftBumperPress.Parent = this;
            input.LeftBumperPressed = leftBumperPress;
            
            // Chosen once from IsConnected at construction; the handler registered below does not
            // change if a gamepad is connected or removed later.
            if (input.IsConnected)
            {
                inputComplete = UpdateGamePad;
            }
            else
            {
                inputComplete = UpdateKeyBoard;
            }
            
            // Pairs each batch with the handler that Syncs it once the batch completes.
            Register(leftStickChange, leftStickComplete);
            Register(rightStickChange, rightStickComplete);
            Register(rightTriggerChange, rightTriggerComplete);
            Register(leftTriggerChange, leftTriggerComplete);
            Register(dPadChange, dPadComplete);
            Register(guideVisible, guideVisibleComplete);
            

            Register(aButtonPress, aButtonPressComplete);
            Register(bButtonPress, bButtonPressComplete);
            Register(xButtonPress, xButtonPressComplete);
            Register(yButtonPress, yButtonPressComplete);
            Register(startButtonPress, StartButtonPressComplete);
            Register(rightBumperPress, rightBumperPressComplete);
            Register(leftBumperPress, leftBumperPressComplete);

            // Registered last, with the polling handler chosen above.
            Register(input, inputComplete);
            UpdateOrder = 90;
            Description = new BehaviorDescription();

        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
            
            // Picks the poller from the connection state at Initialize time, separately from the
            // constructor's choice of handler.
            update = updateKeyboard;
            if (input.IsConnected)
            { 
                update = updateGamePad;
            }
            // Starts the polling loop; in this class only this call and the handlers put the input
            // event on the queue.
            input.AddToQueue();
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);
            // Published as the screen's IInputService so other services can read values and join
            // batches; RemoveChildren takes it out again.
            screenService.Services.AddService(typeof(IInputService), this);
        }

        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);
            screenService.Services.RemoveService(typeof(IInputService));
        }

        public Vector2 LeftStick
        {
            get { return input.LeftStickValue; }
        }
        public Vector2 RightStick 
        {
            get { return input.RightStickValue; }
        }
        public float RightTrigger
        {
            get { return input.RightTriggerValue; }
        }
        public float LeftTrigger
        {
            get { return input.LeftTriggerValue; }
        }
        public GamePadDPad DPad
        {
            get { return input.DPadValue; }
        }

        // Add inputs to the work queue from ScreenServices
        public AddToWorkQueue LeftStickQueue
        {
            // Each getter returns its batch's AddWorkRequest, so a subscriber's request joins the
            // batch this class Executes and Completes when that control changes.
            get { return leftStickChange.AddWorkRequest; }
        }
        public AddToWorkQueue RightStickQueue
        {
            get { return rightStickChange.AddWorkRequest; }
        }
        public AddToWorkQueue RightTriggerQueue
        {
            get { return rightTriggerChange.AddWorkRequest; }
        }
        public AddToWorkQueue LeftTriggerQueue
        {
            get { return leftTriggerChange.AddWorkRequest; }
        }
        public AddToWorkQueue DPadQueue
        {
            get { return dPadChange.AddWorkRequest; }
        }
        public AddToWorkQueue AButtonPressQueue
        {
            get { return aButtonPress.AddWorkRequest; }
        }
        public AddToWorkQueue BButtonPressQueue
        {
            get { return bButtonPress.AddWorkRequest; }
        }
        public AddToWorkQueue XButtonPressQueue
        {
            get { return xButtonPress.AddWorkRequest; }
        }
        public AddToWorkQueue YButtonPressQueue
        {
            get { return yButtonPress.AddWorkRequest; }
        }
        public AddToWorkQueue StartButtonPressQueue
        {
            get { return startButtonPress.AddWorkRequest; }
        }
        public AddToWorkQueue GuideVisibleQueue
        {
            get { return guideVisible.AddWorkRequest; }
        }
        public AddToWorkQueue RightBumperPressQueue
        {
            get { return rightBumperPress.AddWorkRequest; }
        }
        public AddToWorkQueue LeftBumperPressQueue
        {
            get { return leftBumperPress.AddWorkRequest; }
        }
        
        public void LeftStickComplete(IBehaviorChild child)
        {
            // Each simple handler only Syncs its batch after it completes.
            leftStickChange.Sync();
        }

        private void RightStickComplete(IBehaviorChild child)
        {
            rightStickChange.Sync();
        }

        private void RightTriggerComplete(IBehaviorChild child)
        {
            rightTriggerChange.Sync();
        }

        public void LeftTriggerComplete(IBehaviorChild child)
        {
            leftTriggerChange.Sync();
        }

        private void AButtonPressComplete(IBehaviorChild child)
        {
            aButtonPress.Sync();
        }

        private void AButtonReleaseComplete(IBehaviorChild child)
        {
            // Sync comes before Swap for the release batch.
            aButtonRelease.Sync();
            aButtonRelease.Swap();
        }

        private void BButtonPressComplete(IBehaviorChild child)
        {
            bButtonPress.Sync();
        }

        private void BButtonReleaseComplete(IBehaviorChild child)
        {
            bButtonRelease.Sync();
        }

        private void XButtonPressComplete(IBehaviorChild child)
        {
            xButtonPress.Sync();
        }

        private void YButtonPressComplete(IBehaviorChild child)
        {
            yButtonPress.Sync();
        }

        private void StartButtonPressComplete(IBehaviorChild child)
        {
            startButtonPress.Sync();
        }

        private void StartButtonReleaseComplete(IBehaviorChild child)
        {
            startButtonRelease.Sync();
        }

        private void DPadComplete(IBehaviorChild child)
        {
            dPadChange.Sync();
        }

        private void GuideVisibleComplete(IBehaviorChild child)
        {
            guideVisible.Sync();
        }

        private void RightBumperPressComplete(IBehaviorChild child)
        {
            rightBumperPress.Sync();
        }

        private void LeftBumperPressComplete(IBehaviorChild child)
        {
            leftBumperPress.Sync();
        }

        private void UpdateKeyBoard(IBehaviorChild child)
        {
            KeyboardState keyBoardState;
            
            // Sticks and the right trigger are reset before reading, so every poll rebuilds them
            // from the keys held right now.
            input.LeftStickValue = Vector2.Zero;
            input.RightStickValue = Vector2.Zero;
            input.RightTriggerValue = 0.0f;

            keyBoardState = Keyboard.GetState();
            // W, S, A and D drive the left stick. Opposing keys cancel, and diagonals are not
            // normalized: W plus D gives (1, 1), about 1.41 long.
            if (keyBoardState.IsKeyDown(Keys.W))
            {
                input.LeftStickValue += Vector2.UnitY;
            }
            if (keyBoardState.IsKeyDown(Keys.S))
            {
                input.LeftStickValue -= Vector2.UnitY;
            }
            if (keyBoardState.IsKeyDown(Keys.A))
            {
                input.LeftStickValue -= Vector2.UnitX;
            }
            if (keyBoardState.IsKeyDown(Keys.D))
            {
                input.LeftStickValue += Vector2.UnitX;
            }
            // Fires on every poll while a key is held and once more on the poll where the value
            // returns to zero. For example, W held for three polls fires on polls one to three,
            // fires on poll four with (0, 0), then stops.
            if (!input.LeftStickValue.Equals(Vector2.Zero) || !prevLeftStickValue.Equals(Vector2.Zero))
            {
                // Execute and Complete run back to back within the same poll.
                leftStickChange.Execute(null);
                leftStickChange.Complete();
            }
            prevLeftStickValue = input.LeftStickValue;

            // The arrow keys drive the right stick with the same mapping and change rule.
            if (keyBoardState.IsKeyDown(Keys.Up))
            {
                input.RightStickValue += Vector2.UnitY;
            }
            if (keyBoardState.IsKeyDown(Keys.Down))
            {
                input.RightStickValue -= Vector2.UnitY;
            }
            if (keyBoardState.IsKeyDown(Keys.Left))
            {
                input.RightStickValue -= Vector2.UnitX;
            }
            if (keyBoardState.IsKeyDown(Keys.Right))
            {
                input.RightStickValue += Vector2.UnitX;
            }
            if (!input.RightStickValue.Equals(Vector2.Zero) || !prevRightStickValue.Equals(Vector2.Zero))
            {
                rightStickChange.Execute(null);
                rightStickChange.Complete();
            }
            prevRightStickValue = input.RightStickValue;

            // Space sets the right trigger fully on or off, with no values in between.
            if (keyBoardState.IsKeyDown(Keys.Space))
            {
                input.RightTriggerValue = 1.0f;
            }
            else 
            {
                input.RightTriggerValue = 0.0f;
            }
            if (input.RightTriggerValue != 0.0f || prevRightTriggerValue != 0.0f)
            {
                rightTriggerChange.Execute(null);
                rightTriggerChange.Complete();
            }
            prevRightTriggerValue = input.RightTriggerValue;

            // LeftShift drives the left trigger; it is not reset above, but both branches assign
            // it on every poll.
            if (keyBoardState.IsKeyDown(Keys.LeftShift))
            {
                input.LeftTriggerValue = 1.0f;
            }
            else
            {
                input.LeftTriggerValue = 0.0f;
            }
            if (input.LeftTriggerValue != 0.0f || prevLeftTriggerValue != 0.0f)
            {
                leftTriggerChange.Execute(null);
                leftTriggerChange.Complete();
            }
            prevLeftTriggerValue = input.LeftTriggerValue;
            
            // Buttons
            bool aButton = false;
            // Enter stands for A. Only the rise from up to down fires, so holding Enter fires
            // once, not on every poll.
            if (keyBoardState.IsKeyDown(Keys.Enter))
            {
                aButton = true;
            }
            if (aButton && !prevAButton)
            {
                aButtonPress.Execute(null);
                aButtonPress.Complete();

                // The same Enter press also fires the start batch.
                startButtonPress.Execute(null);
                startButtonPress.Complete();
            }
            prevAButton = aButton;

            bool bButton = false;
            // Escape stands for B, also edge-triggered; prevBButton starts false, so Escape held
            // at startup fires on the first poll.
            if (keyBoardState.IsKeyDown(Keys.Escape))
            {
                bButton = true;
            }
            if (bButton && !prevBButton)
            {
                bButtonPress.Execute(null);
                bButtonPress.Complete();
            }
            prevBButton = bButton;

            // Re-queuing at the end keeps the polling loop going.
            input.AddToQueue();
        }

        /// <summary>
        /// Only re-queues the input event, keeping the loop alive when a gamepad was connected at
        /// construction.
        /// </summary>
        private void UpdateGamePad(IBehaviorChild child)
        {
            input.AddToQueue();
        }
    }
}
