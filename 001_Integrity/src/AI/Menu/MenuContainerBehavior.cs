/*
 * Runs a scrolling vertical menu. A fixed set of on-screen slots, made of background images and
 * text descriptions, shows a window of the MenuText list starting at topScreenIndex. AddChildren
 * queues stick, D-pad and A-button events on the input service, and their callbacks call Move.
 * Move changes MenuInFocusIndex, scrolls the window when focus leaves it, and starts the two
 * MenuItemFocusBehavior instances on the new and old slots. While nothing else animates,
 * focusColorChangeEvent pulses the focused background's alpha without end. Pressing A sweeps a
 * shader parameter on the focused background and then completes this behavior.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Integrity.Component;
using Integrity.Work;
using Integrity.Input;
using Integrity.Audio;
using Integrity.Screen;
using Integrity.Utils;

namespace Integrity.AI.Menu
{
    public class MenuContainerBehavior : Behavior
    {
        StateChange leftStickComplete;
        WorkEvent leftStickEvent;
        StateChange dPadComplete;
        WorkEvent dPadEvent;

        StateChange focusComplete;
        MenuItemFocusBehavior focusBehavior;

        StateChange unfocusComplete;
        MenuItemFocusBehavior unFocusBehavior;

        StateChange aButtonComplete;
        WorkEvent aButtonEvent;

        WorkEventInterpolate menuHighlightEvent;
        StateChange menuHighlightComplete;

        WorkEventInterpolate focusColorChangeEvent;
        StateChange focusColorChangeComplete;

        WorkEventAudioPlayAndForget soundPlayEvent;
        WorkEventAudioPlayAndForget selectSoundEvent;

        IInputService inputService;
        /// <summary>
        /// Index into MenuText of the item shown in slot 0. Any item's slot is its index minus this
        /// value.
        /// </summary>
        int topScreenIndex = 0;
        /// <summary>
        /// Slot losing focus during the current Move. It is -1 when the move was clamped at either
        /// end, which tells Move to skip the sound and the focus change.
        /// </summary>
        int prevScreenIndex = -1;
        /// <summary>
        /// Converts the absolute focus index into a slot index. For example, MenuInFocusIndex 5
        /// with topScreenIndex 3 gives slot 2.
        /// </summary>
        private int screenInFocusIndex
        {
            get
            {
                return BehaviorDescription.MenuInFocusIndex-topScreenIndex;
            }
        }
        /// <summary>
        /// Both unfocus colors are captured from slot 0 in Initialize and are applied whenever a
        /// slot loses focus.
        /// </summary>
        Color backgroundUnfocusColor;
        Color textUnfocusColor;
        /// <summary>
        /// Starts as the color set in the constructor. Each flash step overwrites it with the
        /// focused background's drawn color, so the next focused item picks up the flash's current
        /// alpha.
        /// </summary>
        Color focusImageColor;
        Color focusTextColor;


        

        public MenuContainerBehavior()
            : base()
        {
            leftStickComplete = LeftStickComplete;
            leftStickEvent = new WorkEvent();
            leftStickEvent.Parent = this;
            Register(leftStickEvent, leftStickComplete);

            dPadComplete = DPadComplete;
            dPadEvent = new WorkEvent();
            dPadEvent.Parent = this;
            Register(dPadEvent, dPadComplete);

            focusComplete = FocusComplete;
            focusBehavior = new MenuItemFocusBehavior();
            focusBehavior.Parent = this;
            Register(focusBehavior, focusComplete);

            unfocusComplete = UnfocusComplete;
            unFocusBehavior = new MenuItemFocusBehavior();
            unFocusBehavior.Parent = this;
            Register(unFocusBehavior, unfocusComplete);

            aButtonComplete = AButtonComplete;
            aButtonEvent = new WorkEvent();
            aButtonEvent.Parent = this;
            Register(aButtonEvent, aButtonComplete);

            menuHighlightComplete = MenuHighlightComplete;
            menuHighlightEvent = new WorkEventInterpolate();
            menuHighlightEvent.Parent = this;
            // The A-button sweep runs from -1 to 1 over 200 milliseconds.
            menuHighlightEvent.Duration = new TimeSpan(TimeSpan.TicksPerMillisecond * 200);
            menuHighlightEvent.AddToWorkQueueMethod = Worker.AddNormal;
            menuHighlightEvent.StartValue = -1;
            menuHighlightEvent.EndValue = 1f;
            Register(menuHighlightEvent, menuHighlightComplete);

            focusColorChangeComplete = FocusColorChangeComplete;
            focusColorChangeEvent = new WorkEventInterpolate();
            focusColorChangeEvent.Parent = this;
            focusColorChangeEvent.Duration = new TimeSpan(TimeSpan.TicksPerMillisecond * 2000);
            focusColorChangeEvent.AddToWorkQueueMethod = Worker.AddNormal;
            // Color.Orange has an alpha of 255, so the first flash leg fades from 255 down to 155
            // over two seconds.
            focusColorChangeEvent.StartValue = Color.Orange.A;
            focusColorChangeEvent.EndValue = focusColorChangeEvent.StartValue-100;
            Register(focusColorChangeEvent, focusColorChangeComplete);

            soundPlayEvent = new WorkEventAudioPlayAndForget();
            soundPlayEvent.SoundName = "MenuMove";
            soundPlayEvent.AddToWorkQueueMethod = Worker.AddNormal;

            selectSoundEvent = new WorkEventAudioPlayAndForget();
            selectSoundEvent.SoundName = "Select";
            selectSoundEvent.AddToWorkQueueMethod = Worker.AddNormal;

            focusImageColor = new Color(219,189,163);
            focusTextColor = Color.White;


            Description = new MenuContainerBehaviorDescription();
        }

        public MenuContainerBehaviorDescription BehaviorDescription
        {
            get
            {
                return (MenuContainerBehaviorDescription)Description;
            }
        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
            // Menus without background slots skip all of this setup, so they get no focus, flash
            // or highlight.
            if (BehaviorDescription.BackgroundDescriptions.Count > 0)
            {
                UpdateMenuText(true);

                // Init the MenuHighlightEvent with the unfocused background color.
                ImageDescription id = (ImageDescription)BehaviorDescription.BackgroundDescriptions[0].WorkDescription;
                this.backgroundUnfocusColor = id.Color;
                this.menuHighlightEvent.SetNewValue = id.SetEffectParameterX;

                //Get the unfocused text color(used for region string fonts).
                StringDescription sd = (StringDescription)this.BehaviorDescription.TextDescriptions[0].WorkDescription;
                this.textUnfocusColor = sd.Color;

                // Set the focus options for the first screen.
                MenuItemFocusBehaviorDescription mifd = new MenuItemFocusBehaviorDescription();
                // MenuInFocusIndex is used directly as a slot index because topScreenIndex is
                // still 0 at this point. The starting focus must therefore be lower than the
                // number of slots.
                mifd.BackgroundDescriptionContainer = this.BehaviorDescription.BackgroundDescriptions[this.BehaviorDescription.MenuInFocusIndex];
                mifd.TextDescriptionContainer = this.BehaviorDescription.TextDescriptions[this.BehaviorDescription.MenuInFocusIndex];
                mifd.ImageColor = this.focusImageColor;
                mifd.TextColor = this.focusTextColor;
                sd = (StringDescription)mifd.TextDescriptionContainer.WorkDescription;

                // Wiggle the text to the right on focus.
                mifd.TextPosition = sd.Position + new Vector2(15, 0);

                this.focusBehavior.Initialize(mifd);

                // Init Focus Color Change event to update alpha of background image.
                this.focusColorChangeEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                this.focusColorChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                ComponentDescriptionContainer cdc = this.BehaviorDescription.BackgroundDescriptions[this.BehaviorDescription.MenuInFocusIndex];
                ImageDescription id2 = (ImageDescription)cdc.WorkDescription;
                // Binds the alpha setter to the focused background's work description.
                // FocusComplete and each flash step rebind it so the flash follows focus.
                this.focusColorChangeEvent.SetNewValue = id2.SetAlpha;

                // Init sounds.
                soundPlayEvent.SoundBankName = ScreenManager.Instance.FoundationSoundBankName;
                selectSoundEvent.SoundBankName = ScreenManager.Instance.FoundationSoundBankName;
            }
        }

        /// <summary>
        /// Input events are queued even when there are no background slots, so stick, pad and A
        /// button completions still arrive; AButtonComplete and Move guard on the count.
        /// </summary>
        public override void AddChildren(IScreenService screenService)
        {
            if (this.BehaviorDescription.BackgroundDescriptions.Count > 0)
            {
                base.AddChildren(screenService);
                screenService.Add(focusBehavior);
                screenService.Add(unFocusBehavior);
            }
            // The input service must already be registered on the screen's services. The three
            // queue methods come from it and must be set before the AddToQueue calls below.
            inputService = (IInputService)screenService.Services.GetService(typeof(IInputService));
            this.leftStickEvent.AddToWorkQueueMethod = inputService.LeftStickQueue;
            this.dPadEvent.AddToWorkQueueMethod = inputService.DPadQueue;
            this.aButtonEvent.AddToWorkQueueMethod = inputService.AButtonPressQueue;
            
            this.leftStickEvent.AddToQueue();
            this.dPadEvent.AddToQueue();
            this.aButtonEvent.AddToQueue();
        }

        /// <summary>
        /// Both focus behaviors are removed even when AddChildren skipped adding them because there
        /// were no background slots.
        /// </summary>
        public override void RemoveChildren(IScreenService screenService)
        {

            base.RemoveChildren(screenService);
            screenService.Remove(focusBehavior);
            screenService.Remove(unFocusBehavior);
        }

        /// <summary>
        /// Copies MenuText items starting at topScreenIndex into the text slots, clamped to the
        /// list length. For example, with 4 text slots, topScreenIndex 2 and 5 items, the end
        /// becomes min(6, 5) = 5, so items 2 to 4 fill slots 0 to 2 and slot 3 is not written. It
        /// then shows or hides the two arrows.
        /// </summary>
        public void UpdateMenuText(bool updateDrawDescription)
        {
            int screenEndIndex = this.BehaviorDescription.TextDescriptions.Count + topScreenIndex;

            if (screenEndIndex > this.BehaviorDescription.MenuText.Count) { screenEndIndex = this.BehaviorDescription.MenuText.Count; }

            int screenIndex;
            ComponentDescriptionContainer cdc;
            StringDescription sd;
            StringDescription drawSd;
            for (int i = topScreenIndex; i < screenEndIndex; ++i)
            {
                screenIndex = i - topScreenIndex;
                cdc = this.BehaviorDescription.TextDescriptions[screenIndex];
                sd = (StringDescription)cdc.UpdateDescription;
                // Clearing the length and appending reuses the existing text buffer instead of
                // assigning new text.
                sd.Text.Length = 0;
                sd.Text.Append(this.BehaviorDescription.MenuText[i]);

                drawSd = (StringDescription)cdc.DrawDescription;
                // Color and position are taken from the draw description so that a focus or
                // unfocus state already on screen survives the text change.
                sd.Color = drawSd.Color;
                // Keep the update and draw description positions equal so the text doesn't shift every time it changes.
                sd.Position = drawSd.Position;

                cdc.UpdateChange = true;

                // Only Initialize passes true. Move passes false, which leaves the draw text to
                // follow through UpdateChange.
                if (updateDrawDescription)
                {
                    drawSd.Text.Length = 0;
                    drawSd.Text.Append(this.BehaviorDescription.MenuText[i]);
                }
            }

            // Update up arrow alpha.
            ImageDescription arrowId = (ImageDescription)this.BehaviorDescription.UpArrowDescription.UpdateDescription;
            // The up arrow becomes fully transparent when the window is at the top of the list,
            // and opaque blue otherwise.
            if (topScreenIndex == 0)
            {
                arrowId.Color = new Color(0, 0, 0, 0);
            }
            else
            {
                arrowId.Color = new Color(80, 85, 149);
            }
            this.BehaviorDescription.UpArrowDescription.UpdateChange = true;

            // Update down arrow alpha
            arrowId = (ImageDescription)this.BehaviorDescription.DownArrowDescription.UpdateDescription;
            // The down arrow is hidden when the last item is inside the window. For example, 3
            // text slots, 5 items and topScreenIndex 2 give an end of 5, which equals the count.
            if (screenEndIndex == this.BehaviorDescription.MenuText.Count)
            {
                arrowId.Color = new Color(0, 0, 0, 0);
            }
            else
            {
                arrowId.Color = new Color(80, 85, 149);
            }
            this.BehaviorDescription.DownArrowDescription.UpdateChange = true;
        }

        /// <summary>
        /// Called only after Move has scrolled. At that point the new item sits in the slot the old
        /// item had, and the old item has moved one slot over. This instantly gives the focused
        /// look to the old item's new slot and the unfocused look to the focused slot, so the focus
        /// and unfocus animations that follow start from consistent states. Work and update
        /// descriptions are both set so the interpolations and the drawn state agree.
        /// </summary>
        private void MenuReset()
        {
            // UnFocus on-screen item some that it goes off screen.
            ComponentDescriptionContainer cdc = this.BehaviorDescription.BackgroundDescriptions[this.screenInFocusIndex];
            ImageDescription id = (ImageDescription)cdc.WorkDescription;
            id.Color = this.backgroundUnfocusColor;
            id = (ImageDescription)cdc.UpdateDescription;
            id.Color = this.backgroundUnfocusColor;
            cdc.UpdateChange = true;
            cdc = this.BehaviorDescription.BackgroundDescriptions[this.prevScreenIndex];
            id = (ImageDescription)cdc.WorkDescription;
            id.Color = this.focusImageColor;
            id = (ImageDescription)cdc.UpdateDescription;
            id.Color = this.focusImageColor;
            cdc.UpdateChange = true;

            ComponentDescriptionContainer cdcT = this.BehaviorDescription.TextDescriptions[this.screenInFocusIndex];
            StringDescription sd = (StringDescription)cdcT.WorkDescription;
            // Shifting by -15 undoes the +15 nudge that a focused text receives. The
            // prevScreenIndex slot gets the nudge back below.
            sd.Position = sd.Position + new Vector2(-15, 0);
            sd = (StringDescription)cdcT.UpdateDescription;
            sd.Position = sd.Position + new Vector2(-15, 0);
            cdcT.UpdateChange = true;
            cdcT = this.BehaviorDescription.TextDescriptions[this.prevScreenIndex];
            sd = (StringDescription)cdcT.WorkDescription;
            sd.Position = sd.Position + new Vector2(15, 0);
            sd = (StringDescription)cdcT.UpdateDescription;
            sd.Position = sd.Position + new Vector2(15, 0);
            cdcT.UpdateChange = true;
        }

        /// <summary>
        /// Moves focus one entry and scrolls the window when focus would leave it; input is ignored
        /// while a focus, unfocus or highlight animation is running, or with no background slots.
        /// </summary>
        private void Move(bool up)
        {
            // Prevents moving before last focus/unfocus/alphaflash finishes, and on menus without
            // background slots.
            if (this.unFocusBehavior.StateEntity.State == BehaviorState.IDLE_STATE && this.focusBehavior.StateEntity.State == BehaviorState.IDLE_STATE && this.menuHighlightEvent.StateEntity.State == BehaviorState.IDLE_STATE && this.BehaviorDescription.BackgroundDescriptions.Count > 0)
            {
                // Trace of moving up with topScreenIndex 2 and focus 2, which is slot 0. Focus
                // becomes 1, which is below the window, so topScreenIndex becomes 1 and
                // prevScreenIndex goes from 0 to 1. The focused slot stays 0.
                if (up)
                {
                    this.prevScreenIndex = this.screenInFocusIndex;
                    BehaviorDescription.MenuInFocusIndex--;
                    // If index is < 0 we scrolled to the top, undo the previous operation.
                    if (BehaviorDescription.MenuInFocusIndex < 0)
                    {
                        BehaviorDescription.MenuInFocusIndex = 0;
                        this.prevScreenIndex = -1;
                    }
                    // This is the case when off-screen items should be brought onto the screen.
                    else if (BehaviorDescription.MenuInFocusIndex < this.topScreenIndex)
                    {
                        // Update topScreenIndex.
                        this.topScreenIndex = BehaviorDescription.MenuInFocusIndex;
                        // Update prevScreenIndex
                        this.prevScreenIndex++;

                        this.MenuReset();
                    }
                }
                else
                {
                    // Trace of moving down with 4 background slots, topScreenIndex 0 and focus 3.
                    // Focus becomes 4, which is past slot 3, so topScreenIndex becomes 1 and
                    // prevScreenIndex goes from 3 to 2. The focused slot stays 3.
                    this.prevScreenIndex = this.screenInFocusIndex;
                    BehaviorDescription.MenuInFocusIndex++;
                    // If index is > Count.
                    if (BehaviorDescription.MenuInFocusIndex > BehaviorDescription.MenuText.Count - 1)
                    {
                        // Clamped at the last item. Setting prevScreenIndex to -1 skips the sound
                        // and any focus change, although UpdateMenuText below still runs.
                        BehaviorDescription.MenuInFocusIndex = BehaviorDescription.MenuText.Count - 1;
                        this.prevScreenIndex = -1;
                    }
                    // This is the case when off-screen item should be brough onto the screen.
                    // The '-1' is there because there is a trailing empty text description to the right.
                    else if (BehaviorDescription.MenuInFocusIndex > this.topScreenIndex + (BehaviorDescription.BackgroundDescriptions.Count - 1))
                    {
                        // Update topScreenIndex.
                        this.topScreenIndex++;
                        // Update prevScreenIndex
                        this.prevScreenIndex--;

                        // The window is sized by the background slot count, not the text slot
                        // count.
                        this.MenuReset();
                    }
                }

                // Update the on-screen text to reflect the new top index.
                UpdateMenuText(false);
                // Focus and unfocus always start together and from the same call, so Move's idle
                // check waits for both to finish.
                if (this.prevScreenIndex != -1)
                {
                    // Play Move Sound
                    this.soundPlayEvent.AddToQueue();
                    // Focus the new item.
                    MenuItemFocusBehaviorDescription mifd = new MenuItemFocusBehaviorDescription();
                    mifd.BackgroundDescriptionContainer = this.BehaviorDescription.BackgroundDescriptions[this.screenInFocusIndex];
                    mifd.TextDescriptionContainer = this.BehaviorDescription.TextDescriptions[this.screenInFocusIndex];
                    mifd.ImageColor = this.focusImageColor;
                    mifd.TextColor = this.focusTextColor;
                    StringDescription sd = (StringDescription)mifd.TextDescriptionContainer.WorkDescription;
                    mifd.TextPosition = sd.Position + new Vector2(15, 0);
                    // The same description object is then edited and passed to the unfocus
                    // behavior.
                    this.focusBehavior.Initialize(mifd);

                    // UnFocus old new item.
                    mifd.BackgroundDescriptionContainer = this.BehaviorDescription.BackgroundDescriptions[this.prevScreenIndex];
                    mifd.TextDescriptionContainer = this.BehaviorDescription.TextDescriptions[this.prevScreenIndex];
                    mifd.ImageColor = this.backgroundUnfocusColor;
                    mifd.TextColor = this.textUnfocusColor;
                    sd = (StringDescription)mifd.TextDescriptionContainer.WorkDescription;
                    mifd.TextPosition = sd.Position + new Vector2(-15, 0);
                    // Unfocus restores the colors captured in Initialize and moves the text 15
                    // pixels back to the left.
                    this.unFocusBehavior.Initialize(mifd);
                }
            }
        }

        /// <summary>
        /// A positive Y on the left stick means up. A zero Y moves nothing.
        /// </summary>
        private void LeftStickComplete(IBehaviorChild child)
        {
            Vector2 leftStick = inputService.LeftStick;
            if (leftStick.Y < 0)
            {
                Move(false);
            }
            else if (leftStick.Y > 0)
            {
                Move(true);
            }
        }

        /// <summary>
        /// Up is checked first, so if both directions are pressed the menu moves up.
        /// </summary>
        private void DPadComplete(IBehaviorChild child)
        {
            GamePadDPad dpad = inputService.DPad;
            if (dpad.Up == ButtonState.Pressed)
            {
                Move(true);
            }
            else if (dpad.Down == ButtonState.Pressed)
            {
                Move(false);
            }
        }

        /// <summary>
        /// Once the new item's focus animation ends, the flash is bound to that item's background
        /// and resumed.
        /// </summary>
        private void FocusComplete(IBehaviorChild child)
        {
            ComponentDescriptionContainer cdc = this.BehaviorDescription.BackgroundDescriptions[this.screenInFocusIndex];
            ImageDescription id = (ImageDescription)cdc.WorkDescription;
            this.focusColorChangeEvent.SetNewValue = id.SetAlpha;
            ResumeFocusFlash();

            // Complete the screen change event if one is set.
            if (this.BehaviorDescription.ChangeFocusEvent != null)
            {
                // Any ChangeFocusEvent set on the description is completed at the end of every
                // focus animation, including the first one started in Initialize.
                this.BehaviorDescription.ChangeFocusEvent.Complete();
            }
        }

        private void UnfocusComplete(IBehaviorChild child)
        {
            // Unfocus also resumes the flash, because focus and unfocus can end in either order
            // and the flash only steps once both are idle.
            ResumeFocusFlash();
        }

        /// <summary>
        /// FocusColorChangeComplete lets the flash lapse while a focus or unfocus animation runs,
        /// so the end of each starts it again unless a step is already under way. The first
        /// focus's end starts it.
        /// </summary>
        private void ResumeFocusFlash()
        {
            // The event is queued only when it is idle, so a leg already under way is not queued
            // twice.
            if (this.focusColorChangeEvent.StateEntity.State == WorkState.IDLE_STATE)
            {
                this.focusColorChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                this.focusColorChangeEvent.AddToQueue();
            }
        }

        /// <summary>
        /// A press is ignored while a sweep is running and on menus without background slots.
        /// </summary>
        private void AButtonComplete(IBehaviorChild child)
        {
            // If not busy.
            if (this.menuHighlightEvent.StateEntity.State == WorkState.IDLE_STATE && this.BehaviorDescription.BackgroundDescriptions.Count > 0)
            {
                // Init the menhighlight event.
                this.menuHighlightEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                this.menuHighlightEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                // The sweep is bound to whichever slot is focused at the moment A is pressed.
                ComponentDescriptionContainer cdc = this.BehaviorDescription.BackgroundDescriptions[this.screenInFocusIndex];
                ImageDescription id = (ImageDescription)cdc.WorkDescription;
                this.menuHighlightEvent.SetNewValue = id.SetEffectParameterX;
                // Start the Event.
                this.menuHighlightEvent.AddToQueue();

                // Play select.
                selectSoundEvent.AddToQueue();
            }
        }
        /// <summary>
        /// Re-queues the sweep until the effect value reaches EndValue and then turns the effect
        /// off. This is the only place in this class that calls Complete, so pressing A ends the
        /// menu behavior once the sweep finishes.
        /// </summary>
        public void MenuHighlightComplete(IBehaviorChild child)
        {
            ComponentDescriptionContainer cdc = this.BehaviorDescription.BackgroundDescriptions[this.screenInFocusIndex];
            ImageDescription drawId = (ImageDescription)cdc.UpdateDescription;
            ImageDescription workId = (ImageDescription)cdc.WorkDescription;

            drawId.EffectParameterV2_1.X = workId.EffectParameterV2_1.X;

            if (drawId.EffectParameterV2_1.X != menuHighlightEvent.EndValue)
            {
                // Update the UpDescription .
                drawId.UseEffect = true;
                this.menuHighlightEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                this.menuHighlightEvent.AddToQueue();
            }
            else
            {
                drawId.UseEffect = false;
                    
                Complete();
            }
            cdc.UpdateChange = true;
        }

        /// <summary>
        /// Drives the endless focus flash by swapping Start and End values each time a leg
        /// finishes; it only runs while no focus, unfocus or highlight animation is busy, and
        /// ResumeFocusFlash starts it again once they end.
        /// </summary>
        private void FocusColorChangeComplete(IBehaviorChild child)
        {
               // Prevents changing before last focus/unfocus/alphaflash finishes.
            if (this.unFocusBehavior.StateEntity.State == BehaviorState.IDLE_STATE && this.focusBehavior.StateEntity.State == BehaviorState.IDLE_STATE && this.menuHighlightEvent.StateEntity.State == BehaviorState.IDLE_STATE)
            {
                // Rebinding on every step keeps the flash on the slot that is focused now, even
                // after a scroll.
                ComponentDescriptionContainer cdc = this.BehaviorDescription.BackgroundDescriptions[this.screenInFocusIndex];
                ImageDescription drawId = (ImageDescription)cdc.UpdateDescription;
                ImageDescription workId = (ImageDescription)cdc.WorkDescription;
                this.focusColorChangeEvent.SetNewValue = workId.SetAlpha;
                // Only the alpha is copied from the work color. The red, green and blue channels
                // of the drawn color stay as they are.
                drawId.Color.A = workId.Color.A;
                this.focusImageColor = drawId.Color;
                // The leg keeps re-queuing until the drawn alpha equals EndValue exactly.
                if (drawId.Color.A != focusColorChangeEvent.EndValue)
                {
                    // Update the UpDescription .
                    this.focusColorChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                    this.focusColorChangeEvent.AddToQueue();
                }
                else
                {
                    // Trace: the first leg ends at 155, which is not 255, so the next leg runs
                    // from 155 to 255. That one ends at 255, so the values swap back to 255 to
                    // 155, and the cycle repeats.
                    if (drawId.Color.A != 255)
                    {
                        this.focusColorChangeEvent.StartValue = focusColorChangeEvent.EndValue;
                        this.focusColorChangeEvent.EndValue = 255f;
                        this.focusColorChangeEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                        this.focusColorChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                        this.focusColorChangeEvent.AddToQueue();
                    }
                    else
                    {
                        this.focusColorChangeEvent.EndValue = focusColorChangeEvent.StartValue;
                        this.focusColorChangeEvent.StartValue = 255f;
                        this.focusColorChangeEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                        this.focusColorChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                        this.focusColorChangeEvent.AddToQueue();
                    }

                }
                // UpdateChange is raised on every step that runs, so the copied alpha is used by
                // the update pass.
                cdc.UpdateChange = true;     
            }
        }

    }
}
