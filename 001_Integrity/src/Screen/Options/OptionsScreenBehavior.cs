/*
 * Runs an options menu that holds seven settings and shows five of them as on-screen rows: invert
 * Y axis, look sensitivity, and music, effects and voice volume. The player moves between rows and
 * changes values with the left stick or D-pad, then saves with A, resets to defaults with X, or
 * cancels with B. Chosen option indices live in values and are copied into the shared
 * GameDescription only when the A press animation finishes. Focus and arrow visibility are shown
 * by fading component colors; each fade's completion handler copies the interpolated color onto
 * the row and requeues the fade until its target is reached. Every input callback first checks
 * DoneWorking, so no new move starts while a fade or button-press animation runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
using Integrity.AI;
using Integrity.AI.Menu;
using Integrity.Audio;
using Integrity.Component;
using Integrity.Input;
using Integrity.Screen;
using Integrity.Screen.Dialog;
using Integrity.Screen.Transition;
using Integrity.Utils;
using Integrity.Work;

namespace Integrity.Screen.Options
{
    /// <summary>
    /// Shared rule for the class: focusIndex names a row of common (rowContentCount entries per
    /// row), and the same number indexes values and valueChoices. Rows 0 to 4 therefore line up
    /// with settings 0 to 4.
    /// </summary>
    public class OptionsScreenBehavior: Behavior
    {
        /// <summary>
        /// Common list of components of every row.
        /// </summary>
        private List<ComponentDescriptionContainer> common;
        /// <summary>
        /// Casts Description to the options-specific type. The constructor assigns an
        /// OptionsScreenBehaviorDescription, so the cast succeeds unless Description is replaced
        /// with another type, in which case it throws.
        /// </summary>
        private OptionsScreenBehaviorDescription osbd
        {
            get
            {
                return (OptionsScreenBehaviorDescription)Description;
            }
        }

        /// <summary>
        /// Each input source pairs a work event, which waits on an input-service queue, with a
        /// StateChange callback that runs when the event completes.
        /// </summary>
        private StateChange leftStickComplete;
        private WorkEvent leftStickEvent;

        private StateChange dPadComplete;
        private WorkEvent dPadEvent;

        /// <summary>
        /// For A, X and B, the event callback only starts the matching ButtonPressBehavior
        /// animation. The PressComplete callback performs the real action once that animation ends.
        /// </summary>
        private StateChange aButtonComplete;
        private WorkEvent aButtonEvent;
        private StateChange aButtonPressComplete;
        private ButtonPressBehavior aButtonPressBehavior;

        private StateChange xButtonComplete;
        private WorkEvent xButtonEvent;
        private StateChange xButtonPressComplete;
        private ButtonPressBehavior xButtonPressBehavior;

        private StateChange bButtonComplete;
        private WorkEvent bButtonEvent;
        private StateChange bButtonPressComplete;
        private ButtonPressBehavior bButtonPressBehavior;

        /// <summary>
        /// Null until AddChildren fetches it from the screen service, so the input callbacks must
        /// not run before AddChildren.
        /// </summary>
        private IInputService inputService;

        /// <summary>
        /// Represents the current focus index.
        /// </summary>
        private int focusIndex;

        /// <summary>
        /// Focus events fade the newly focused row toward the focus colors, and unfocus events fade
        /// the row named by prevIndex back. Both kinds take their target from EndValue and keep
        /// requeueing until the color reaches it.
        /// </summary>
        private StateChange focusImageChangeComplete;
        private WorkEventInterpolateV4 focusImageChangeEvent;

        private StateChange unfocusImageChangeComplete;
        private WorkEventInterpolateV4 unfocusImageChangeEvent;

        private StateChange focusTextChangeComplete;
        private WorkEventInterpolateV4 focusTextChangeEvent;

        private StateChange unfocusTextChangeComplete;
        private WorkEventInterpolateV4 unfocusTextChangeEvent;

        /// <summary>
        /// Arrow fades show an arrow in the focus color or hide it with zero alpha. They run at 0.1
        /// s rather than the 0.4 s used for the row fades.
        /// </summary>
        private StateChange focusLeftArrowChangeComplete;
        private WorkEventInterpolateV4 focusLeftArrowChangeEvent;

        private StateChange unfocusLeftArrowChangeComplete;
        private WorkEventInterpolateV4 unfocusLeftArrowChangeEvent;

        private StateChange focusRightArrowChangeComplete;
        private WorkEventInterpolateV4 focusRightArrowChangeEvent;

        private StateChange unfocusRightArrowChangeComplete;
        private WorkEventInterpolateV4 unfocusRightArrowChangeEvent;

        /// <summary>
        /// Row to fade out, or -1 when there is none. MoveUD and SetArrowEvents skip all
        /// previous-row work on -1. The arrow-press handlers set it to focusIndex so the unfocus
        /// arrow handlers address the current row.
        /// </summary>
        int prevIndex = -1;
        /// <summary>
        /// Entries per row in common: label, label background, value text or slider point, value
        /// background, slider or null, left arrow, right arrow. The offsets 0 to 6 used throughout
        /// follow this order.
        /// </summary>
        int rowContentCount = 7;

        /// <summary>
        /// Press animations for the arrow images, started by MoveLeft and MoveRight. Their
        /// completion handlers re-show the opposite arrow and hide an arrow that has reached the
        /// end of its range.
        /// </summary>
        StateChange leftArrowButtonPressComplete;
        ButtonPressBehavior leftArrowButtonPressBehavior;

        StateChange rightArrowButtonPressComplete;
        ButtonPressBehavior rightArrowButtonPressBehavior;

        private IAudioEngineService audioService;
        /// <summary>
        /// Plays the move sound when focus changes rows. It is not registered, so no callback runs
        /// on completion; Initialize fills in its sound bank name.
        /// </summary>
        private WorkEventAudioPlayAndForget soundPlayEvent;

        /// <summary>
        /// X of the music slider image, read in Initialize. UpdateValues places all three volume
        /// slider points relative to this single value.
        /// </summary>
        private float startSliderX;

        /// <summary>
        /// One list of displayable choices per setting, in setting order. A setting's stored int in
        /// values is an index into its list.
        /// </summary>
        private List<List<object>> valueChoices;
        /// <summary>
        /// Seven indices, one per valueChoices list. They hold the edited but unsaved state until
        /// AButtonPressComplete writes them into the GameDescription.
        /// </summary>
        private List<int> values;

        /// <summary>
        /// Creates every event and press behavior and registers each with its completion callback,
        /// so these objects exist before Initialize and AddChildren refer to them.
        /// </summary>
        public OptionsScreenBehavior()
        {
            common = new List<ComponentDescriptionContainer>();

            aButtonComplete = new StateChange(AButtonComplete);
            aButtonEvent = new WorkEvent();
            aButtonEvent.Parent = this;
            Register(aButtonEvent, aButtonComplete);

            aButtonPressComplete = new StateChange(AButtonPressComplete);
            aButtonPressBehavior = new ButtonPressBehavior();
            aButtonPressBehavior.Parent = this;
            Register(aButtonPressBehavior, aButtonPressComplete);

            xButtonComplete = new StateChange(XButtonComplete);
            xButtonEvent = new WorkEvent();
            xButtonEvent.Parent = this;
            Register(xButtonEvent, xButtonComplete);

            xButtonPressComplete = new StateChange(XButtonPressComplete);
            xButtonPressBehavior = new ButtonPressBehavior();
            xButtonPressBehavior.Parent = this;
            Register(xButtonPressBehavior, xButtonPressComplete);

            bButtonComplete = new StateChange(BButtonComplete);
            bButtonEvent = new WorkEvent();
            bButtonEvent.Parent = this;
            Register(bButtonEvent, bButtonComplete);

            bButtonPressComplete = new StateChange(BButtonPressComplete);
            bButtonPressBehavior = new ButtonPressBehavior();
            bButtonPressBehavior.Parent = this;
            Register(bButtonPressBehavior, bButtonPressComplete);

            //Image changes, from focus to unfocus
            focusImageChangeComplete = new StateChange(FocusImageChangeComplete);
            focusImageChangeEvent = new WorkEventInterpolateV4();
            focusImageChangeEvent.Parent = this;
            // Row image and text fades take 0.4 s; the arrow fades below take 0.1 s.
            focusImageChangeEvent.Duration = TimeSpan.FromSeconds(.4);
            Register(focusImageChangeEvent, focusImageChangeComplete);

            unfocusImageChangeComplete = new StateChange(UnfocusImageChangeComplete);
            unfocusImageChangeEvent = new WorkEventInterpolateV4();
            unfocusImageChangeEvent.Parent = this;
            unfocusImageChangeEvent.Duration = TimeSpan.FromSeconds(.4);
            Register(unfocusImageChangeEvent, unfocusImageChangeComplete);

            focusTextChangeComplete = new StateChange(FocusTextChangeComplete);
            focusTextChangeEvent = new WorkEventInterpolateV4();
            focusTextChangeEvent.Parent = this;
            focusTextChangeEvent.Duration = TimeSpan.FromSeconds(.4);
            Register(focusTextChangeEvent, focusTextChangeComplete);

            unfocusTextChangeComplete = new StateChange(UnfocusTextChangeComplete);
            unfocusTextChangeEvent = new WorkEventInterpolateV4();
            unfocusTextChangeEvent.Parent = this;
            unfocusTextChangeEvent.Duration = TimeSpan.FromSeconds(.4);
            Register(unfocusTextChangeEvent, unfocusTextChangeComplete);

            //Arrow shifts
            focusLeftArrowChangeComplete = new StateChange(FocusLeftArrowChangeComplete);
            focusLeftArrowChangeEvent = new WorkEventInterpolateV4();
            focusLeftArrowChangeEvent.Parent = this;
            focusLeftArrowChangeEvent.Duration = TimeSpan.FromSeconds(.1);
            Register(focusLeftArrowChangeEvent, focusLeftArrowChangeComplete);

            unfocusLeftArrowChangeComplete = new StateChange(UnfocusLeftArrowChangeComplete);
            unfocusLeftArrowChangeEvent = new WorkEventInterpolateV4();
            unfocusLeftArrowChangeEvent.Parent = this;
            unfocusLeftArrowChangeEvent.Duration = TimeSpan.FromSeconds(.1);
            Register(unfocusLeftArrowChangeEvent, unfocusLeftArrowChangeComplete);

            focusRightArrowChangeComplete = new StateChange(FocusRightArrowChangeComplete);
            focusRightArrowChangeEvent = new WorkEventInterpolateV4();
            focusRightArrowChangeEvent.Parent = this;
            focusRightArrowChangeEvent.Duration = TimeSpan.FromSeconds(.1);
            Register(focusRightArrowChangeEvent, focusRightArrowChangeComplete);

            unfocusRightArrowChangeComplete = new StateChange(UnfocusRightArrowChangeComplete);
            unfocusRightArrowChangeEvent = new WorkEventInterpolateV4();
            unfocusRightArrowChangeEvent.Parent = this;
            unfocusRightArrowChangeEvent.Duration = TimeSpan.FromSeconds(.1);
            Register(unfocusRightArrowChangeEvent, unfocusRightArrowChangeComplete);

            // Queued with Worker.AddNormal instead of an input queue, so the sound plays as
            // ordinary work.
            soundPlayEvent = new WorkEventAudioPlayAndForget();
            soundPlayEvent.SoundName = "MenuMove";
            soundPlayEvent.AddToWorkQueueMethod = Worker.AddNormal;

            leftStickComplete = new StateChange(LeftStickComplete);
            leftStickEvent = new WorkEvent();
            leftStickEvent.Parent = this;
            Register(leftStickEvent, leftStickComplete);

            dPadComplete = new StateChange(DPadComplete);
            dPadEvent = new WorkEvent();
            dPadEvent.Parent = this;
            Register(dPadEvent, dPadComplete);

            //valueChoices
            valueChoices = new List<List<object>>();
            // Setting order: 0 invert Y (index 0, "Yes", means inverted), 1 look sensitivity, 2
            // music, 3 effects, 4 voice, 5 the Gama setting, 6 HUD (index 0, "Yes", means shown).
            valueChoices.Add(
                new List<object>
                {
                    "Yes",
                    "No"
                }
            );
            valueChoices.Add(
                new List<object>
                {
                    "Low",
                    "Medium",
                    "High"
                }
            );
            // Volume steps 0 to 10. A step maps to a volume as step * 2 / 10, so step 5 is 1.0 and
            // step 10 is 2.0.
            valueChoices.Add(
                new List<object>
                {
                    0,
                    1,
                    2,
                    3,
                    4,
                    5,
                    6,
                    7,
                    8,
                    9,
                    10
                }
            );
            valueChoices.Add(
                new List<object>
                {
                    0,
                    1,
                    2,
                    3,
                    4,
                    5,
                    6,
                    7,
                    8,
                    9,
                    10
                }
            );
            valueChoices.Add(
                new List<object>
                {
                    0,
                    1,
                    2,
                    3,
                    4,
                    5,
                    6,
                    7,
                    8,
                    9,
                    10
                }
            );
            valueChoices.Add(
                new List<object>
                {
                    0,
                    1,
                    2,
                    3,
                    4,
                    5,
                    6,
                    7,
                    8,
                    9,
                    10
                }
            );
            valueChoices.Add(
                new List<object>
                {
                    "Yes",
                    "No"
                }
            );

            // Seven zeros so that every setting index exists before InitializeValues overwrites
            // them from the GameDescription.
            values = new List<int>();
            values.Add(0);
            values.Add(0);
            values.Add(0);
            values.Add(0);
            values.Add(0);
            values.Add(0);
            values.Add(0);

            leftArrowButtonPressComplete = new StateChange(LeftArrowButtonPressComplete);
            leftArrowButtonPressBehavior = new ButtonPressBehavior();
            leftArrowButtonPressBehavior.Parent = this;
            Register(leftArrowButtonPressBehavior, leftArrowButtonPressComplete);

            rightArrowButtonPressComplete = new StateChange(RightArrowButtonPressComplete);
            rightArrowButtonPressBehavior = new ButtonPressBehavior();
            rightArrowButtonPressBehavior.Parent = this;
            Register(rightArrowButtonPressBehavior, rightArrowButtonPressComplete);

            // Gives osbd a valid target before Initialize runs.
            Description = new OptionsScreenBehaviorDescription();
        }

        /// <summary>
        /// The order matters: common must be built before any row lookups, audioService before
        /// InitializeValues, and values before UpdateValues and SetArrowEvents read them.
        /// </summary>
        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);

            // Cleared first so that calling Initialize again does not append a second set of rows
            // and shift every row offset.
            common.Clear();
            common.Add(osbd.InvertYAxisLabel);
            common.Add(osbd.InvertYAxisLabelBackground);
            common.Add(osbd.InvertYAxisValue);
            common.Add(osbd.InvertYAxisValueBackground);
            // Non-volume rows have no slider at offset 4. The null keeps the seven-entry spacing,
            // and SetRowImageColor skips it.
            common.Add(null);
            common.Add(osbd.InvertYAxisLeftArrow);
            common.Add(osbd.InvertYAxisRightArrow);

            common.Add(osbd.LookSensitivityLabel);
            common.Add(osbd.LookSensitivityLabelBackground);
            common.Add(osbd.LookSensitivityValue);
            common.Add(osbd.LookSensitivityValueBackground);
            common.Add(null);
            common.Add(osbd.LookSensitivityLeftArrow);
            common.Add(osbd.LookSensitivityRightArrow);

            common.Add(osbd.MusicVolumeLabel);
            common.Add(osbd.MusicVolumeLabelBackground);
            common.Add(osbd.MusicVolumeSliderPoint);
            common.Add(osbd.MusicVolumeValueBackground);
            common.Add(osbd.MusicVolumeSlider);
            common.Add(osbd.MusicVolumeLeftArrow);
            common.Add(osbd.MusicVolumeRightArrow);

            // The music slider's X becomes the zero point for all three slider points.
            ImageDescription id = (ImageDescription)osbd.MusicVolumeSlider.WorkDescription;
            startSliderX = id.Position.X;

            common.Add(osbd.EffectsVolumeLabel);
            common.Add(osbd.EffectsVolumeLabelBackground);
            common.Add(osbd.EffectsVolumeSliderPoint);
            common.Add(osbd.EffectsVolumeValueBackground);
            common.Add(osbd.EffectsVolumeSlider);
            common.Add(osbd.EffectsVolumeLeftArrow);
            common.Add(osbd.EffectsVolumeRightArrow);

            common.Add(osbd.VoiceVolumeLabel);
            common.Add(osbd.VoiceVolumeLabelBackground);
            common.Add(osbd.VoiceVolumeSliderPoint);
            common.Add(osbd.VoiceVolumeValueBackground);
            common.Add(osbd.VoiceVolumeSlider);
            common.Add(osbd.VoiceVolumeLeftArrow);
            common.Add(osbd.VoiceVolumeRightArrow);
            
            // Needed before InitializeValues, which sets the audio category volumes.
            audioService = ScreenManager.Instance.AudioEngineService;
            soundPlayEvent.SoundBankName = ScreenManager.Instance.FoundationSoundBankName;

            // Applies the focus colors directly, without a fade, to the row at focusIndex.
            // focusIndex is not reset here, so it keeps any value from earlier use.
            SetRowTextColor(focusIndex, osbd.FocusTextColor);
            SetRowImageColor(focusIndex, osbd.FocusImageColor);

            // Loads the stored settings, shows them, then lights the arrows of the focused row
            // that have room to move.
            InitializeValues();
            UpdateValues();
            SetArrowEvents();
        }

        /// <summary>
        /// Converts the GameDescription into choice indices and applies its volumes to the audio
        /// categories.
        /// </summary>
        private void InitializeValues()
        {
            //Initialize values from game description
            GameDescription gd = ScreenManager.Instance.GameDescription;
            if (gd.InvertedYAxis)
            {
                values[0] = 0;
            }
            else
            {
                values[0] = 1;
            }
            values[1] = gd.LookSensitivity;
            // The cast truncates. For example, MusicVolume 0.75 gives 7.5 / 2 = 3.75, so step 3;
            // saving maps that back to 3 * 2 / 10 = 0.6.
            values[2] = (int)(gd.MusicVolume * 10 / 2);
            values[3] = (int)(gd.EffectsVolume * 10 / 2);
            values[4] = (int)(gd.VoiceVolume * 10 / 2);
            values[5] = gd.Gama;
            if (gd.DisplayHUD)
            {
                values[6] = 0;
            }
            else
            {
                values[6] = 1;
            }
            // Resets the categories to the stored volumes, replacing any preview set by MoveLeft
            // or MoveRight. XButtonPressComplete relies on this after restoring defaults.
            audioService.GetCategory("Music").SetVolume(gd.MusicVolume);
            audioService.GetCategory("Effects").SetVolume(gd.EffectsVolume);
            audioService.GetCategory("Voice").SetVolume(gd.VoiceVolume);
        }

        /// <summary>
        /// Connects the five input events to their input-service queues, queues each once, and adds
        /// the press behaviors to the screen so they get updated.
        /// </summary>
        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);

            inputService = (IInputService)screenService.Services.GetService(typeof(IInputService));

            leftStickEvent.AddToWorkQueueMethod = inputService.LeftStickQueue;
            dPadEvent.AddToWorkQueueMethod = inputService.DPadQueue;
            aButtonEvent.AddToWorkQueueMethod = inputService.AButtonPressQueue;
            xButtonEvent.AddToWorkQueueMethod = inputService.XButtonPressQueue;
            bButtonEvent.AddToWorkQueueMethod = inputService.BButtonPressQueue;
            leftStickEvent.AddToQueue();
            dPadEvent.AddToQueue();
            aButtonEvent.AddToQueue();
            xButtonEvent.AddToQueue();
            bButtonEvent.AddToQueue();

            // Adding the press behaviors here only attaches them; each begins animating only when
            // its Initialize is called with a description.
            screenService.Add(leftArrowButtonPressBehavior);
            screenService.Add(rightArrowButtonPressBehavior);
            screenService.Add(aButtonPressBehavior);
            screenService.Add(bButtonPressBehavior);
            screenService.Add(xButtonPressBehavior);
        }

        /// <summary>
        /// True only when all 13 fades and press animations are idle. Input callbacks return early
        /// otherwise, so input during an animation is dropped rather than deferred.
        /// </summary>
        private bool DoneWorking()
        {
            return
                focusImageChangeEvent.StateEntity.State == BehaviorState.IDLE_STATE &&
                focusTextChangeEvent.StateEntity.State == BehaviorState.IDLE_STATE &&
                unfocusImageChangeEvent.StateEntity.State == BehaviorState.IDLE_STATE &&
                unfocusTextChangeEvent.StateEntity.State == BehaviorState.IDLE_STATE &&
                focusLeftArrowChangeEvent.StateEntity.State == BehaviorState.IDLE_STATE &&
                unfocusLeftArrowChangeEvent.StateEntity.State == BehaviorState.IDLE_STATE &&
                focusRightArrowChangeEvent.StateEntity.State == BehaviorState.IDLE_STATE &&
                unfocusRightArrowChangeEvent.StateEntity.State == BehaviorState.IDLE_STATE &&
                rightArrowButtonPressBehavior.StateEntity.State == BehaviorState.IDLE_STATE &&
                leftArrowButtonPressBehavior.StateEntity.State == BehaviorState.IDLE_STATE &&
                aButtonPressBehavior.StateEntity.State == BehaviorState.IDLE_STATE &&
                xButtonPressBehavior.StateEntity.State == BehaviorState.IDLE_STATE &&
                bButtonPressBehavior.StateEntity.State == BehaviorState.IDLE_STATE;
        }

        /// <summary>
        /// Moves focus one row up or down. It skips the move while animations run, and skips the
        /// sound and fades when clamped at either end.
        /// </summary>
        private void MoveUD(bool up)
        {
            if (!DoneWorking())
            {
                return;
            }
            if (up)
            {
                // prevIndex records the row being left before focusIndex changes, so the unfocus
                // fades know which row to restore.
                prevIndex = focusIndex;
                focusIndex--;
                // At row 0, moving up clamps back to 0 and sets prevIndex to -1, so nothing
                // animates.
                if (focusIndex < 0)
                {
                    focusIndex = 0;
                    prevIndex = -1;
                }
            }
            else
            {
                prevIndex = focusIndex;
                focusIndex++;
                // With 35 entries, moving down from row 4 gives 5 * 7 = 35 > 34. Focus clamps to
                // 35 / 7 - 1 = 4 and prevIndex becomes -1.
                if (focusIndex * rowContentCount > common.Count - 1)
                {
                    focusIndex = (common.Count / rowContentCount) - 1;
                    prevIndex = -1;
                }
            }

            if (prevIndex != -1)
            {
                soundPlayEvent.AddToQueue();

                //Image from unfocus to focus
                DrawComponent2DDescription dd = (DrawComponent2DDescription)common[(focusIndex * rowContentCount) + 1].WorkDescription;
                // The new row's current, unfocused color is captured before its fade starts. It
                // later becomes the target for the row being left, so the two rows swap looks.
                Color startC = dd.Color;
                focusImageChangeEvent.StartValue = startC.ToVector4();
                focusImageChangeEvent.EndValue = osbd.FocusImageColor.ToVector4();
                focusImageChangeEvent.SetNewValue = dd.SetColor;
                focusImageChangeEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                focusImageChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                focusImageChangeEvent.AddToQueue();

                //Text from unfocus to focus
                dd = (DrawComponent2DDescription)common[focusIndex * rowContentCount].WorkDescription;
                // startT plays the same role for text that startC plays for images: the unfocused
                // text color to restore on the previous row.
                Color startT = dd.Color;
                focusTextChangeEvent.StartValue = dd.Color.ToVector4();
                focusTextChangeEvent.EndValue = osbd.FocusTextColor.ToVector4();
                focusTextChangeEvent.SetNewValue = dd.SetColor;
                focusTextChangeEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                focusTextChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                focusTextChangeEvent.AddToQueue();

                //Image back to unfocus
                dd = (DrawComponent2DDescription)common[prevIndex * rowContentCount + 1].WorkDescription;
                unfocusImageChangeEvent.StartValue = dd.Color.ToVector4();
                unfocusImageChangeEvent.EndValue = startC.ToVector4();
                unfocusImageChangeEvent.SetNewValue = dd.SetColor;
                unfocusImageChangeEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                unfocusImageChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                unfocusImageChangeEvent.AddToQueue();

                //Text to back to unfocus
                dd = (DrawComponent2DDescription)common[prevIndex * rowContentCount].WorkDescription;
                unfocusTextChangeEvent.StartValue = dd.Color.ToVector4();
                unfocusTextChangeEvent.EndValue = startT.ToVector4();
                unfocusTextChangeEvent.SetNewValue = dd.SetColor;
                unfocusTextChangeEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                unfocusTextChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                unfocusTextChangeEvent.AddToQueue();

                // Runs after prevIndex and focusIndex are settled, because it fades the previous
                // row's arrows and lights the new row's arrows.
                SetArrowEvents();
            }
        }

        /// <summary>
        /// Sets arrow events for the newly focused row.
        /// </summary>
        private void SetArrowEvents()
        {
            // cd is the newly focused row's left arrow. Before its own fade starts, its color
            // serves as the hidden or unfocused arrow color that the previous row's arrows fade
            // to.
            DrawComponent2DDescription cd = (DrawComponent2DDescription)common[focusIndex * rowContentCount + 5].WorkDescription;
            DrawComponent2DDescription prevCD;
            if (prevIndex != -1)
            {
                prevCD = (DrawComponent2DDescription)common[prevIndex * rowContentCount + 5].WorkDescription;
                unfocusLeftArrowChangeEvent.StartValue = prevCD.Color.ToVector4();
                unfocusLeftArrowChangeEvent.EndValue = cd.Color.ToVector4();
                unfocusLeftArrowChangeEvent.SetNewValue = prevCD.SetColor;
                unfocusLeftArrowChangeEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                unfocusLeftArrowChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                unfocusLeftArrowChangeEvent.AddToQueue();
                
                // The right arrow of the previous row gets the same target color as its left
                // arrow, taken from the new row's left arrow.
                prevCD = (DrawComponent2DDescription)common[prevIndex * rowContentCount + 6].WorkDescription;
                unfocusRightArrowChangeEvent.StartValue = prevCD.Color.ToVector4();
                unfocusRightArrowChangeEvent.EndValue = cd.Color.ToVector4();
                unfocusRightArrowChangeEvent.SetNewValue = prevCD.SetColor;
                unfocusRightArrowChangeEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                unfocusRightArrowChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                unfocusRightArrowChangeEvent.AddToQueue();
            }

            // Decides which arrows to show. A left arrow appears only above index 0, and a right
            // arrow only below the last choice; for example, volume step 10 shows only the left
            // arrow.
            int curValue = values[focusIndex];

            if(curValue > 0)
            {
                focusLeftArrowChangeEvent.StartValue = cd.Color.ToVector4();
                focusLeftArrowChangeEvent.EndValue = osbd.FocusArrowColor.ToVector4();
                focusLeftArrowChangeEvent.SetNewValue = cd.SetColor;
                focusLeftArrowChangeEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                focusLeftArrowChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                focusLeftArrowChangeEvent.AddToQueue();
            }
            
            if(curValue < (valueChoices[focusIndex].Count - 1))
            {
                // cd is reassigned to the right arrow here, after the left-arrow fade has already
                // captured its own color.
                cd = (DrawComponent2DDescription)common[(focusIndex * rowContentCount) + 6].WorkDescription;
                focusRightArrowChangeEvent.StartValue = cd.Color.ToVector4();
                focusRightArrowChangeEvent.EndValue = osbd.FocusArrowColor.ToVector4();
                focusRightArrowChangeEvent.SetNewValue = cd.SetColor;
                focusRightArrowChangeEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                focusRightArrowChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                focusRightArrowChangeEvent.AddToQueue();
            }
        }

        /// <summary>
        /// Reads the stick and acts on the dominant axis. When |Y| equals |X|, the horizontal
        /// branch is used. A zero vector does nothing.
        /// </summary>
        private void LeftStickComplete(IBehaviorChild child)
        {
            if (!DoneWorking())
            {
                return;
            }
            Vector2 v = inputService.LeftStick;
            if (Math.Abs(v.Y) > Math.Abs(v.X))
            {
                // Negative Y moves down a row and positive Y moves up.
                if (v.Y < 0)
                {
                    MoveUD(false);
                }
                else if (v.Y > 0)
                {
                    MoveUD(true);
                }
            }
            else
            {
                if (v.X > 0)
                {
                    MoveRight(null);
                }
                else if (v.X < 0)
                {
                    MoveLeft(null);
                }
            }
        }

        /// <summary>
        /// Lowers the focused setting by one step when it is above 0, previews volume rows at once,
        /// and starts the left-arrow press animation. DoneWorking is checked by its callers, not
        /// here.
        /// </summary>
        private void MoveLeft(IBehaviorChild child)
        {
            int i = values[focusIndex] - 1;
            if (i >= 0)
            {
                values[focusIndex] = i;
                ButtonPressBehaviorDescription bpbd = new ButtonPressBehaviorDescription();
                bpbd.ButtonHighlightDuration = TimeSpan.FromSeconds(.1);
                bpbd.ButtonScaleDuration = TimeSpan.FromSeconds(.05);
                bpbd.ImageDescriptionContainer = common[focusIndex * rowContentCount + 5];
                bpbd.SoundName = "MenuMove";
                // The music row plays no press sound because the music volume change is itself
                // audible. The effects and voice rows play a sample at the new volume.
                if (focusIndex == 2)
                {
                    bpbd.SoundName = null;
                    AudioCategory cat = audioService.GetCategory("Music");
                    // Preview only: the audio category changes but the GameDescription does not.
                    // For example, step 4 sets 4 * 2 / 10 = 0.8.
                    cat.SetVolume((values[2] * 2 / 10f));
                }
                else if (focusIndex == 3)
                {
                    AudioCategory cat = audioService.GetCategory("Effects");
                    cat.SetVolume((values[3] * 2 / 10f));
                    bpbd.SoundName = "EffectExample";
                }
                else if (focusIndex == 4)
                {
                    AudioCategory cat = audioService.GetCategory("Voice");
                    cat.SetVolume((values[4] * 2 / 10f));
                    bpbd.SoundName = "VoiceExample";
                }
                // Starts the press animation on the left arrow. When it finishes,
                // LeftArrowButtonPressComplete updates the arrows and the displayed values.
                leftArrowButtonPressBehavior.Initialize(bpbd);
            }
        }

        /// <summary>
        /// Mirror of MoveLeft: it raises the value by one while below the list's last index and
        /// animates the right arrow. For the Yes/No rows, index 1 is the maximum.
        /// </summary>
        private void MoveRight(IBehaviorChild child)
        {
            int i = values[focusIndex] + 1;
            if (i < valueChoices[focusIndex].Count)
            {
                values[focusIndex] = i;
                ButtonPressBehaviorDescription bpbd = new ButtonPressBehaviorDescription();
                bpbd.ButtonHighlightDuration = TimeSpan.FromSeconds(.1);
                bpbd.ButtonScaleDuration = TimeSpan.FromSeconds(.05);
                bpbd.ImageDescriptionContainer = common[focusIndex * rowContentCount + 6];
                bpbd.SoundName = "MenuMove";
                if (focusIndex == 2)
                {
                    bpbd.SoundName = null;
                    AudioCategory cat = audioService.GetCategory("Music");
                    cat.SetVolume((values[2] * 2 / 10f));
                }
                else if (focusIndex == 3)
                {
                    AudioCategory cat = audioService.GetCategory("Effects");
                    cat.SetVolume((values[3] * 2 / 10f));
                    bpbd.SoundName = "EffectExample";
                }
                else if (focusIndex == 4)
                {
                    AudioCategory cat = audioService.GetCategory("Voice");
                    cat.SetVolume((values[4] * 2 / 10f));
                    bpbd.SoundName = "VoiceExample";
                }
                rightArrowButtonPressBehavior.Initialize(bpbd);
            }
        }

        /// <summary>
        /// Handles one direction per event, checked in the order Up, Down, Left, Right, so pressing
        /// Up and Left together only moves the focus.
        /// </summary>
        private void DPadComplete(IBehaviorChild child)
        {
            if (!DoneWorking())
            {
                return;
            }
            GamePadDPad dPad = inputService.DPad;
            if (dPad.Up == ButtonState.Pressed)
            {
                MoveUD(true);
            }
            else if (dPad.Down == ButtonState.Pressed)
            {
                MoveUD(false);
            }
            else if (dPad.Left == ButtonState.Pressed)
            {
                MoveLeft(null);
            }
            else if (dPad.Right == ButtonState.Pressed)
            {
                MoveRight(null);
            }
        }

        /// <summary>
        /// Starts the A button press animation; saving happens in AButtonPressComplete once it
        /// ends.
        /// </summary>
        private void AButtonComplete(IBehaviorChild child)
        {
            if (!DoneWorking())
            {
                return;
            }
            ButtonPressBehaviorDescription bpbd = new ButtonPressBehaviorDescription();
            bpbd.ImageDescriptionContainer = osbd.AButton;
            bpbd.SoundName = "Select";
            aButtonPressBehavior.Initialize(bpbd);
        }

        /// <summary>
        /// Commits the edited indices to the shared GameDescription, reversing the mappings in
        /// InitializeValues, then tries to write it to storage before returning to the previous
        /// screen.
        /// </summary>
        private void AButtonPressComplete(IBehaviorChild child)
        {
            GameDescription gd = ScreenManager.Instance.GameDescription;
            if (values[0] == 0)
            {
                gd.InvertedYAxis = true;
            }
            else
            {
                gd.InvertedYAxis = false;
            }
            gd.LookSensitivity = values[1];
            // Step to volume: 5 * 2 / 10f = 1.0. The float literal keeps the division from
            // truncating to an integer.
            gd.MusicVolume = (values[2] * 2 / 10f);
            gd.EffectsVolume = (values[3] * 2 / 10f);
            gd.VoiceVolume = (values[4] * 2 / 10f);
            gd.Gama = values[5];
            if (values[6] == 0)
            {
                gd.DisplayHUD = true;
            }
            else
            {
                gd.DisplayHUD = false;
            }

            // With no storage device, the settings stay in memory only and the screen still fades
            // back.
            StorageDevice sd = ScreenManager.Instance.StorageDevice;
            if (sd != null)
            {
                if (sd.IsConnected)
                {
                    try
                    {
                        StorageContainer container = ScreenManager.Instance.StorageContainer;
                        // The file name is the game name plus "_Options.xml". FileMode.Create
                        // replaces any earlier file of that name.
                        string filename = ScreenManager.Instance.GameDescription.GameName + "_Options.xml";
                        // FileMode.Create overwrites an existing options file. The stream is
                        // closed whether or not the write throws.
                        using (Stream stream = container.OpenFile(filename, FileMode.Create))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(GameDescription));
                            serializer.Serialize(stream, gd);
                        }
                    }
                    catch (Exception)
                    {
                        // On a write failure, an info dialog takes over the screen. Its OK leads
                        // to the previous screen, and the return skips the fade, so the dialog
                        // owns navigation.
                        InfoDialogDescription idd = new InfoDialogDescription();
                        idd.Message = "Error writing options data to storage device. Please check your storage device and try again.";
                        idd.PrevScreen = ScreenManager.Instance.UpdateScreen;
                        InfoDialog id = new InfoDialog();
                        ScreenManager.Instance.NextUpdateScreen = id;
                        id.Initialize(idd);

                        InfoDialogBehaviorDescription infodbd = new InfoDialogBehaviorDescription();
                        infodbd.NextScreen = osbd.PreviousScreen;
                        infodbd.SelectButtonDescription = id.OkButtonDescription;
                        InfoDialogBehavior infodb = new InfoDialogBehavior();
                        infodb.Initialize(infodbd);
                        id.Add(infodb);
                        return;
                    }
                }
                else
                {
                    // A known but disconnected device opens a storage selector dialog that
                    // continues to "Main Menu". The return skips the fade as well.
                    DialogBoxDescription dbd = new DialogBoxDescription();
                    dbd.PrevScreen = ScreenManager.Instance.UpdateScreen;
                    dbd.PlayPopupSound = false;
                    DialogBox db = new DialogBox();
                    ScreenManager.Instance.NextUpdateScreen = db;
                    db.Initialize(dbd);

                    StorageSelectorBehaviorDescription ssbd = new StorageSelectorBehaviorDescription();
                    ssbd.NextScreen = "Main Menu";
                    ssbd.PrevScreen = dbd.PrevScreen;
                    StorageSelectorBehavior ssb = new StorageSelectorBehavior();
                    ssb.Initialize(ssbd);
                    db.Add(ssb);
                    return;
                }
            }
            // Reached after a successful save or when no device is set.
            FadeBehavior.ApplyFadeBehavior(osbd.PreviousScreen);
        }

        /// <summary>
        /// Async variant of the save. It is not called from this file. The existing file is deleted
        /// and created again; the stream and the container are closed on failure too.
        /// </summary>
        public void OpenStorageContainerCallback(IAsyncResult result)
        {
            // Does nothing unless the asynchronous open has completed. It writes the current
            // GameDescription rather than the values in this screen.
            if (result.IsCompleted)
            {
                StorageDevice sd = ScreenManager.Instance.StorageDevice;
                try
                {
                    using (StorageContainer container = sd.EndOpenContainer(result))
                    {
                        string filename = ScreenManager.Instance.GameDescription.GameName + "_Options.xml";
                        if (container.FileExists(filename))
                        {
                            container.DeleteFile(filename);
                        }
                        using (Stream stream = container.CreateFile(filename))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(GameDescription));
                            serializer.Serialize(stream, ScreenManager.Instance.GameDescription);
                        }
                    }
                }
                catch (Exception)
                {
                    // Unlike the synchronous save, this failure dialog continues to "Main Menu",
                    // and no fade follows.
                    InfoDialogDescription idd = new InfoDialogDescription();
                    idd.Message = "Error writing options data to storage device. Please check your storage device and try again.";
                    idd.PrevScreen = ScreenManager.Instance.UpdateScreen;
                    InfoDialog id = new InfoDialog();
                    ScreenManager.Instance.NextUpdateScreen = id;
                    id.Initialize(idd);

                    InfoDialogBehaviorDescription infodbd = new InfoDialogBehaviorDescription();
                    infodbd.NextScreen = "Main Menu";
                    infodbd.SelectButtonDescription = id.OkButtonDescription;
                    InfoDialogBehavior infodb = new InfoDialogBehavior();
                    infodb.Initialize(infodbd);
                    id.Add(infodb);
                }
            }
        }

        private void XButtonComplete(IBehaviorChild child)
        {
            if (!DoneWorking())
            {
                return;
            }
            // Starts the X button press animation; the reset happens in XButtonPressComplete.
            ButtonPressBehaviorDescription bpbd = new ButtonPressBehaviorDescription();
            bpbd.ImageDescriptionContainer = osbd.XButton;
            bpbd.SoundName = "Select";
            xButtonPressBehavior.Initialize(bpbd);
        }

        /// <summary>
        /// Restores default settings, hides every arrow, then reloads values and volumes and
        /// re-shows the arrows of the focused row.
        /// </summary>
        private void XButtonPressComplete(IBehaviorChild child)
        {
            ScreenManager.Instance.GameDescription.SetDefault();
            // Set to -1 so SetArrowEvents does not fade a previous row's arrows over the hiding
            // done here.
            prevIndex = -1;
            // Transparent white, with alpha 0. It hides the arrows and becomes the start color for
            // the fades that SetArrowEvents queues.
            Color c = Color.White;
            c.A = 0;
            SetRowLeftArrowColor(0, c);
            SetRowRightArrowColor(0, c);
            SetRowLeftArrowColor(1, c);
            SetRowRightArrowColor(1, c);
            SetRowLeftArrowColor(2, c);
            SetRowRightArrowColor(2, c);
            SetRowLeftArrowColor(3, c);
            SetRowRightArrowColor(3, c);
            SetRowLeftArrowColor(4, c);
            SetRowRightArrowColor(4, c);

            InitializeValues();
            UpdateValues();
            SetArrowEvents();
        }

        private void BButtonComplete(IBehaviorChild child)
        {
            if (!DoneWorking())
            {
                return;
            }
            ButtonPressBehaviorDescription bpbd = new ButtonPressBehaviorDescription();
            bpbd.ImageDescriptionContainer = osbd.BButton;
            bpbd.SoundName = "Back";
            bButtonPressBehavior.Initialize(bpbd);
        }

        /// <summary>
        /// Cancel: settings are never written. The audio categories go back to the stored volumes,
        /// undoing previews from MoveLeft and MoveRight, and the screen fades to the previous one.
        /// </summary>
        private void BButtonPressComplete(IBehaviorChild child)
        {
            GameDescription gd = ScreenManager.Instance.GameDescription;
            audioService.GetCategory("Music").SetVolume(gd.MusicVolume);
            audioService.GetCategory("Effects").SetVolume(gd.EffectsVolume);
            audioService.GetCategory("Voice").SetVolume(gd.VoiceVolume);
            FadeBehavior.ApplyFadeBehavior(osbd.PreviousScreen);
        }

        /// <summary>
        /// Each fade step writes only the label background. This handler copies that color to the
        /// row's other images and requeues with the current time until the color equals EndValue.
        /// </summary>
        private void FocusImageChangeComplete(IBehaviorChild child)
        {
            ComponentDescriptionContainer c = common[focusIndex * rowContentCount + 1];
            DrawComponent2DDescription dd = (DrawComponent2DDescription)c.WorkDescription;
            SetRowImageColor(focusIndex, dd.Color);
            if (dd.Color.ToVector4() != focusImageChangeEvent.EndValue)
            {
                focusImageChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                focusImageChangeEvent.AddToQueue();
            }
        }

        private void UnfocusImageChangeComplete(IBehaviorChild child)
        {
            // Uses prevIndex at completion time, so prevIndex must still name the row being faded
            // out when each step completes.
            ComponentDescriptionContainer c = common[prevIndex * rowContentCount + 1];
            DrawComponent2DDescription dd = (DrawComponent2DDescription)c.WorkDescription;
            SetRowImageColor(prevIndex, dd.Color);
            if (dd.Color.ToVector4() != unfocusImageChangeEvent.EndValue)
            {
                unfocusImageChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                unfocusImageChangeEvent.AddToQueue();
            }
        }

        private void FocusTextChangeComplete(IBehaviorChild child)
        {
            // Copies each text fade step from the label to the value text and requeues until the
            // focus text color is reached.
            DrawComponent2DDescription dd = (DrawComponent2DDescription)common[(focusIndex * rowContentCount)].WorkDescription;
            SetRowTextColor(focusIndex, dd.Color);
            if (dd.Color.ToVector4() != focusTextChangeEvent.EndValue)
            {
                focusTextChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                focusTextChangeEvent.AddToQueue();
            }
        }

        private void UnfocusTextChangeComplete(IBehaviorChild child)
        {
            DrawComponent2DDescription dd = (DrawComponent2DDescription)common[prevIndex * rowContentCount].WorkDescription;
            SetRowTextColor(prevIndex, dd.Color);
            if (dd.Color.ToVector4() != unfocusTextChangeEvent.EndValue)
            {
                unfocusTextChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                unfocusTextChangeEvent.AddToQueue();
            }
        }

        private void FocusLeftArrowChangeComplete(IBehaviorChild child)
        {
            // Copies the left-arrow step into both descriptions through SetRowLeftArrowColor and
            // requeues until the arrow reaches EndValue.
            DrawComponent2DDescription dd = (DrawComponent2DDescription)common[(focusIndex * rowContentCount) + 5].WorkDescription;
            SetRowLeftArrowColor(focusIndex, dd.Color);
            if (dd.Color.ToVector4() != focusLeftArrowChangeEvent.EndValue)
            {
                focusLeftArrowChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                focusLeftArrowChangeEvent.AddToQueue();
            }
        }

        private void UnfocusLeftArrowChangeComplete(IBehaviorChild child)
        {
            // Uses prevIndex, which is the previous row after MoveUD but the current row after an
            // arrow press reaches the end of the range.
            DrawComponent2DDescription dd = (DrawComponent2DDescription)common[(prevIndex * rowContentCount) + 5].WorkDescription;
            SetRowLeftArrowColor(prevIndex, dd.Color);
            if (dd.Color.ToVector4() != unfocusLeftArrowChangeEvent.EndValue)
            {
                unfocusLeftArrowChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                unfocusLeftArrowChangeEvent.AddToQueue();
            }
        }

        private void FocusRightArrowChangeComplete(IBehaviorChild child)
        {
            DrawComponent2DDescription dd = (DrawComponent2DDescription)common[(focusIndex * rowContentCount) + 6].WorkDescription;
            SetRowRightArrowColor(focusIndex, dd.Color);
            if (dd.Color.ToVector4() != focusRightArrowChangeEvent.EndValue)
            {
                focusRightArrowChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                focusRightArrowChangeEvent.AddToQueue();
            }
        }

        private void UnfocusRightArrowChangeComplete(IBehaviorChild child)
        {
            DrawComponent2DDescription dd = (DrawComponent2DDescription)common[(prevIndex * rowContentCount) + 6].WorkDescription;
            SetRowRightArrowColor(prevIndex, dd.Color);
            if (dd.Color.ToVector4() != unfocusRightArrowChangeEvent.EndValue)
            {
                unfocusRightArrowChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                unfocusRightArrowChangeEvent.AddToQueue();
            }
        }

        /// <summary>
        /// Sets the color for all components within a row that are images.
        /// Used for the smooth transition between focus and unfocus text/images.
        /// </summary>
        private void SetRowImageColor(int index, Color imageColor)
        {
            // Image entries sit at offsets 1, 3 and 4. Offset 4 is null on non-volume rows and is
            // skipped.
            int startIndex = (index) * rowContentCount + 1;
            ComponentDescriptionContainer c = common[startIndex];
            ImageDescription id = (ImageDescription)c.WorkDescription;
            ImageDescription uid = (ImageDescription)c.UpdateDescription;
            // Both the work and update descriptions are set, and UpdateChange flags the component
            // so the change is picked up.
            id.Color = imageColor;
            uid.Color = imageColor;
            c.UpdateChange = true;

            startIndex += 2;
            c = common[startIndex];
            id = (ImageDescription)c.WorkDescription;
            uid = (ImageDescription)c.UpdateDescription;
            id.Color = imageColor;
            uid.Color = imageColor;
            c.UpdateChange = true;

            startIndex++;
            c = common[startIndex];
            if (c != null)
            {
                id = (ImageDescription)c.WorkDescription;
                uid = (ImageDescription)c.UpdateDescription;
                id.Color = imageColor;
                uid.Color = imageColor;
                c.UpdateChange = true;
            }

            // Re-copies value text, slider positions and colors into their update descriptions,
            // which keeps them in step with the new row colors.
            UpdateValues();
        }

        private void SetRowTextColor(int index, Color textColor)
        {
            // Text color covers offset 0 (label) and offset 2 (value text, or the slider point on
            // volume rows).
            int startIndex = index * rowContentCount;
            ComponentDescriptionContainer c = common[startIndex];
            DrawComponent2DDescription dd = (DrawComponent2DDescription)c.WorkDescription;
            DrawComponent2DDescription udd = (DrawComponent2DDescription)c.UpdateDescription;
            dd.Color = textColor;
            udd.Color = textColor;
            c.UpdateChange = true;

            c = common[startIndex + 2];
            dd = (DrawComponent2DDescription)c.WorkDescription;
            udd = (DrawComponent2DDescription)c.UpdateDescription;
            dd.Color = textColor;
            udd.Color = textColor;
            c.UpdateChange = true;

            UpdateValues();
        }

        private void SetRowLeftArrowColor(int index, Color arrowColor)
        {
            // Offset 5 is the left arrow. UseEffect is turned off on the update description each
            // time the color is set.
            int startIndex = index * rowContentCount;
            ComponentDescriptionContainer c = common[startIndex + 5];
            ImageDescription id = (ImageDescription)c.WorkDescription;
            ImageDescription uid = (ImageDescription)c.UpdateDescription;
            id.Color = arrowColor;
            uid.Color = arrowColor;
            uid.UseEffect = false;
            c.UpdateChange = true;
        }

        private void SetRowRightArrowColor(int index, Color arrowColor)
        {
            int startIndex = index * rowContentCount;
            // Offset 6 is the right arrow; it is handled the same way as the left arrow.
            ComponentDescriptionContainer c = common[startIndex + 6];
            ImageDescription id = (ImageDescription)c.WorkDescription;
            ImageDescription uid = (ImageDescription)c.UpdateDescription;
            id.Color = arrowColor;
            uid.Color = arrowColor;
            uid.UseEffect = false;
            c.UpdateChange = true;
        }

        /// <summary>
        /// Refreshes the display of rows 0 to 4 from values. The text rows show the choice string,
        /// and the volume rows move the slider point. Settings 5 and 6 have no row and are not
        /// drawn.
        /// </summary>
        private void UpdateValues()
        {
            StringDescription sd = (StringDescription)osbd.InvertYAxisValue.WorkDescription;
            StringDescription usd = (StringDescription)osbd.InvertYAxisValue.UpdateDescription;
            List<object> choices = valueChoices[0];
            // The cast matches the list's element type: rows 0 and 1 hold strings, and rows 2 to 4
            // hold ints.
            sd.Text = new StringBuilder((string)choices [values[0]]);
            usd.Text = sd.Text;
            usd.Color = sd.Color;
            osbd.InvertYAxisValue.UpdateChange = true;

            sd = (StringDescription)osbd.LookSensitivityValue.WorkDescription;
            usd = (StringDescription)osbd.LookSensitivityValue.UpdateDescription;
            choices = valueChoices[1];
            sd.Text = new StringBuilder((string)choices[values[1]]);
            usd.Text = sd.Text;
            usd.Color = sd.Color;
            osbd.LookSensitivityValue.UpdateChange = true;

            ImageDescription imageDD = (ImageDescription)osbd.MusicVolumeSliderPoint.WorkDescription;
            ImageDescription imageUDD = (ImageDescription)osbd.MusicVolumeSliderPoint.UpdateDescription;
            choices = valueChoices[2];
            // Each step moves the point 26.6 units right of startSliderX; for example, step 10
            // puts it 266 units along.
            imageDD.Position.X = startSliderX + 26.6f * (int)choices[values[2]];
            imageUDD.Position.X = imageDD.Position.X;
            imageUDD.Color = imageDD.Color;
            osbd.MusicVolumeSliderPoint.UpdateChange = true;

            imageDD = (ImageDescription)osbd.EffectsVolumeSliderPoint.WorkDescription;
            imageUDD = (ImageDescription)osbd.EffectsVolumeSliderPoint.UpdateDescription;
            choices = valueChoices[3];
            imageDD.Position.X = startSliderX + 26.6f * (int)choices[values[3]];
            imageUDD.Position.X = imageDD.Position.X;
            imageUDD.Color = imageDD.Color;
            osbd.EffectsVolumeSliderPoint.UpdateChange = true;

            imageDD = (ImageDescription)osbd.VoiceVolumeSliderPoint.WorkDescription;
            imageUDD = (ImageDescription)osbd.VoiceVolumeSliderPoint.UpdateDescription;
            choices = valueChoices[4];
            imageDD.Position.X = startSliderX + 26.6f * (int)choices[values[4]];
            imageUDD.Position.X = imageDD.Position.X;
            imageUDD.Color = imageDD.Color;
            osbd.VoiceVolumeSliderPoint.UpdateChange = true;
        }

        /// <summary>
        /// After a right move the value is above 0, so the left arrow is shown again. If the value
        /// is now at the top of its range, the right arrow fades out.
        /// </summary>
        private void RightArrowButtonPressComplete(IBehaviorChild child)
        {
            DrawComponent2DDescription cd = (DrawComponent2DDescription)common[(focusIndex * rowContentCount) + 5].WorkDescription;
            focusLeftArrowChangeEvent.StartValue = cd.Color.ToVector4();
            focusLeftArrowChangeEvent.EndValue = osbd.FocusArrowColor.ToVector4();
            focusLeftArrowChangeEvent.SetNewValue = cd.SetColor;
            focusLeftArrowChangeEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
            focusLeftArrowChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
            focusLeftArrowChangeEvent.AddToQueue();

            if (values[focusIndex] == valueChoices[focusIndex].Count - 1)
            {
                // prevIndex is pointed at this row so UnfocusRightArrowChangeComplete applies each
                // fade step to the current row's right arrow.
                prevIndex = focusIndex;
                DrawComponent2DDescription prevDD = (DrawComponent2DDescription)common[(focusIndex * rowContentCount) + 6].WorkDescription;
                unfocusRightArrowChangeEvent.StartValue = prevDD.Color.ToVector4();
                // The hide target is the left arrow's color with alpha 0, so the right arrow fades
                // to transparent.
                Color tempC = cd.Color;
                tempC.A = 0;
                unfocusRightArrowChangeEvent.EndValue = tempC.ToVector4();
                unfocusRightArrowChangeEvent.SetNewValue = prevDD.SetColor;
                unfocusRightArrowChangeEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                unfocusRightArrowChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                unfocusRightArrowChangeEvent.AddToQueue();
            }

            UpdateValues();
        }

        /// <summary>
        /// Mirror of RightArrowButtonPressComplete: the right arrow reappears, and the left arrow
        /// fades to transparent when the value reaches 0.
        /// </summary>
        private void LeftArrowButtonPressComplete(IBehaviorChild child)
        {
            DrawComponent2DDescription cd = (DrawComponent2DDescription)common[(focusIndex * rowContentCount) + 6].WorkDescription;
            focusRightArrowChangeEvent.StartValue = cd.Color.ToVector4();
            focusRightArrowChangeEvent.EndValue = osbd.FocusArrowColor.ToVector4();
            focusRightArrowChangeEvent.SetNewValue = cd.SetColor;
            focusRightArrowChangeEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
            focusRightArrowChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
            focusRightArrowChangeEvent.AddToQueue();

            if (values[focusIndex] == 0)
            {
                prevIndex = focusIndex;
                DrawComponent2DDescription prevDD = (DrawComponent2DDescription)common[(focusIndex * rowContentCount) + 5].WorkDescription;
                Color tempC = cd.Color;
                tempC.A = 0;
                unfocusLeftArrowChangeEvent.StartValue = prevDD.Color.ToVector4();
                unfocusLeftArrowChangeEvent.EndValue = tempC.ToVector4();
                unfocusLeftArrowChangeEvent.SetNewValue = prevDD.SetColor;
                unfocusLeftArrowChangeEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                unfocusLeftArrowChangeEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                unfocusLeftArrowChangeEvent.AddToQueue();
            }
            // Refreshes the shown text or slider for the value that MoveLeft already changed.
            UpdateValues();
        }
    }
}
