/*
 * Builds the options menu screen: a controller section with inverted-Y-axis and look-sensitivity
 * rows, an audio section with music, effects and voice volume sliders, a full-screen background,
 * and a strip of button prompts in the bottom right. The constructor only creates the empty string
 * and image components and sets an OptionsScreenDescription. Initialize must run after it: it
 * gives every component its description, position and draw order and adds it to the screen. The
 * layout flows top to bottom, and most elements are positioned from the element placed just before
 * them, often from that component's BoundingRec, so components are initialized strictly in layout
 * order. Three description objects are reused and changed for many components, and any field that
 * is not reassigned carries over to the next one; the public properties expose each option
 * component's DescriptionContainer, and OptionsScreenDescription supplies the unfocused colors and
 * the background image name.
 */
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Screen;
using Integrity.Component;

namespace Integrity.Screen.Options
{
    /// <summary>
    /// Class representing the options menu.  Used to modify game settings.
    /// </summary>
    public class OptionsScreen : GameScreen
    {
        /// <summary>
        /// Heading drawn in the larger font above the controller rows; its rendered height decides
        /// where the first controller row begins.
        /// </summary>
        StringComponent controllerLabel;

        /// <summary>
        /// Each option row pairs a label background with a value background to its right, puts
        /// label text on the first and value text or a slider on the second, and places a left and
        /// right arrow around the value.
        /// </summary>
        ImageComponent invertYAxisLabelBackground;
        StringComponent invertYAxisLabel;
        ImageComponent invertYAxisValueBackground;
        StringComponent invertYAxisValue;
        /// <summary>
        /// Arrows placed 50 pixels to either side of the value text and centered on its height
        /// through an (8, 8) origin.
        /// </summary>
        ImageComponent invertYAxisLeftArrow;
        ImageComponent invertYAxisRightArrow;

        ImageComponent lookSensitivityLabelBackground;
        StringComponent lookSensitivityLabel;
        ImageComponent lookSensitivityValueBackground;
        StringComponent lookSensitivityValue;
        ImageComponent lookSensitivityLeftArrow;
        ImageComponent lookSensitivityRightArrow;

        StringComponent audioLabel;

        ImageComponent musicVolumeLabelBackground;
        StringComponent musicVolumeLabel;
        ImageComponent musicVolumeValueBackground;
        /// <summary>
        /// Slider track and the point drawn over it; Initialize gives the point a draw order one
        /// above the track's, whatever the track's order is.
        /// </summary>
        ImageComponent musicVolumeSlider;
        ImageComponent musicVolumeSliderPoint;
        ImageComponent musicVolumeLeftArrow;
        ImageComponent musicVolumeRightArrow;

        ImageComponent effectsVolumeLabelBackground;
        StringComponent effectsVolumeLabel;
        ImageComponent effectsVolumeValueBackground;
        ImageComponent effectsVolumeSlider;
        ImageComponent effectsVolumeSliderPoint;
        ImageComponent effectsVolumeLeftArrow;
        ImageComponent effectsVolumeRightArrow;

        ImageComponent voiceVolumeLabelBackground;
        StringComponent voiceVolumeLabel;
        ImageComponent voiceVolumeValueBackground;
        ImageComponent voiceVolumeSlider;
        ImageComponent voiceVolumeSliderPoint;
        ImageComponent voiceVolumeLeftArrow;
        ImageComponent voiceVolumeRightArrow;

        /// <summary>
        /// Button prompts along the bottom edge, laid out right to left starting from the Back
        /// label.
        /// </summary>
        ImageComponent aButton;
        StringComponent acceptLabel;
        ImageComponent xButton;
        StringComponent restoreLabel;
        ImageComponent bButton;
        StringComponent backLabel;

        /// <summary>
        /// Full-screen image whose asset name comes from OptionsScreenDescription, given draw order
        /// 100, below the 500 used by the row backgrounds.
        /// </summary>
        ImageComponent backgroundImage;

        /// <summary>
        /// Each of these read-only properties returns the DescriptionContainer of one private
        /// component. The headings, the three prompt labels and the background image have no such
        /// property.
        /// </summary>
        public ComponentDescriptionContainer InvertYAxisLabelBackground
        {
            get { return invertYAxisLabelBackground.DescriptionContainer; }
        }

        public ComponentDescriptionContainer InvertYAxisLabel
        {
            get { return invertYAxisLabel.DescriptionContainer; }
        }

        public ComponentDescriptionContainer InvertYAxisValueBackground
        {
            get { return invertYAxisValueBackground.DescriptionContainer; }
        }

        public ComponentDescriptionContainer InvertYAxisValue
        {
            get { return invertYAxisValue.DescriptionContainer; }
        }

        public ComponentDescriptionContainer InvertYAxisLeftArrow
        {
            get { return invertYAxisLeftArrow.DescriptionContainer; }
        }

        public ComponentDescriptionContainer InvertYAxisRightArrow
        {
            get { return invertYAxisRightArrow.DescriptionContainer; }
        }

        public ComponentDescriptionContainer LookSensitivityLabelBackground
        {
            get { return lookSensitivityLabelBackground.DescriptionContainer; }
        }

        public ComponentDescriptionContainer LookSensitivityLabel
        {
            get { return lookSensitivityLabel.DescriptionContainer; }
        }

        public ComponentDescriptionContainer LookSensitivityValueBackground
        {
            get { return lookSensitivityValueBackground.DescriptionContainer; }
        }

        public ComponentDescriptionContainer LookSensitivityValue
        {
            get { return lookSensitivityValue.DescriptionContainer; }
        }

        public ComponentDescriptionContainer LookSensitivityLeftArrow
        {
            get { return lookSensitivityLeftArrow.DescriptionContainer; }
        }

        public ComponentDescriptionContainer LookSensitivityRightArrow
        {
            get { return lookSensitivityRightArrow.DescriptionContainer; }
        }

        public ComponentDescriptionContainer MusicVolumeLabelBackground
        {
            get { return musicVolumeLabelBackground.DescriptionContainer; }
        }

        public ComponentDescriptionContainer MusicVolumeLabel
        {
            get { return musicVolumeLabel.DescriptionContainer; }
        }

        public ComponentDescriptionContainer MusicVolumeValueBackground
        {
            get { return musicVolumeValueBackground.DescriptionContainer; }
        }

        public ComponentDescriptionContainer MusicVolumeSlider
        {
            get { return musicVolumeSlider.DescriptionContainer; }
        }

        public ComponentDescriptionContainer MusicVolumeSliderPoint
        {
            get { return musicVolumeSliderPoint.DescriptionContainer; }
        }

        public ComponentDescriptionContainer MusicVolumeLeftArrow
        {
            get { return musicVolumeLeftArrow.DescriptionContainer; }
        }

        public ComponentDescriptionContainer MusicVolumeRightArrow
        {
            get { return musicVolumeRightArrow.DescriptionContainer; }
        }

        public ComponentDescriptionContainer EffectsVolumeLabelBackground
        {
            get { return effectsVolumeLabelBackground.DescriptionContainer; }
        }

        public ComponentDescriptionContainer EffectsVolumeLabel
        {
            get { return effectsVolumeLabel.DescriptionContainer; }
        }

        public ComponentDescriptionContainer EffectsVolumeValueBackground
        {
            get { return effectsVolumeValueBackground.DescriptionContainer; }
        }

        public ComponentDescriptionContainer EffectsVolumeSlider
        {
            get { return effectsVolumeSlider.DescriptionContainer; }
        }

        public ComponentDescriptionContainer EffectsVolumeSliderPoint
        {
            get { return effectsVolumeSliderPoint.DescriptionContainer; }
        }

        public ComponentDescriptionContainer EffectsVolumeLeftArrow
        {
            get { return effectsVolumeLeftArrow.DescriptionContainer; }
        }

        public ComponentDescriptionContainer EffectsVolumeRightArrow
        {
            get { return effectsVolumeRightArrow.DescriptionContainer; }
        }

        public ComponentDescriptionContainer VoiceVolumeLabelBackground
        {
            get { return voiceVolumeLabelBackground.DescriptionContainer; }
        }

        public ComponentDescriptionContainer VoiceVolumeLabel
        {
            get { return voiceVolumeLabel.DescriptionContainer; }
        }

        public ComponentDescriptionContainer VoiceVolumeValueBackground
        {
            get { return voiceVolumeValueBackground.DescriptionContainer; }
        }

        public ComponentDescriptionContainer VoiceVolumeSlider
        {
            get { return voiceVolumeSlider.DescriptionContainer; }
        }

        public ComponentDescriptionContainer VoiceVolumeSliderPoint
        {
            get { return voiceVolumeSliderPoint.DescriptionContainer; }
        }

        public ComponentDescriptionContainer VoiceVolumeLeftArrow
        {
            get { return voiceVolumeLeftArrow.DescriptionContainer; }
        }

        public ComponentDescriptionContainer VoiceVolumeRightArrow
        {
            get { return voiceVolumeRightArrow.DescriptionContainer; }
        }

        public ComponentDescriptionContainer AButton
        {
            get { return aButton.DescriptionContainer; }
        }

        public ComponentDescriptionContainer XButton
        {
            get { return xButton.DescriptionContainer; }
        }

        public ComponentDescriptionContainer BButton
        {
            get { return bButton.DescriptionContainer; }
        }

        public OptionsScreenDescription OptionsScreenDescription
        {
            // Explicit cast of the base Description; it throws InvalidCastException if Description
            // has been replaced by another GameScreenDescription type, and yields null if
            // Description is null.
            get { return (OptionsScreenDescription)Description; }
        }

        /// <summary>
        /// Creates a new OptionsScreen and initializes the description.
        /// </summary>
        public OptionsScreen()
            : base()
        {
            // Initialize components
            controllerLabel = new StringComponent();
            // Every component is created empty here so that Initialize can configure it and the
            // properties have an object to read from; unlike in Initialize, the order of creation
            // here has no effect.
            invertYAxisLabel = new StringComponent();
            invertYAxisLabelBackground = new ImageComponent();
            invertYAxisValueBackground = new ImageComponent();
            invertYAxisValue = new StringComponent();
            invertYAxisLeftArrow = new ImageComponent();
            invertYAxisRightArrow = new ImageComponent();
            lookSensitivityLabelBackground = new ImageComponent();
            lookSensitivityLabel = new StringComponent();
            lookSensitivityValueBackground = new ImageComponent();
            lookSensitivityValue = new StringComponent();
            lookSensitivityLeftArrow = new ImageComponent();
            lookSensitivityRightArrow = new ImageComponent();
            audioLabel = new StringComponent();
            musicVolumeLabelBackground = new ImageComponent();
            musicVolumeLabel = new StringComponent();
            musicVolumeValueBackground = new ImageComponent();
            musicVolumeSlider = new ImageComponent();
            musicVolumeSliderPoint = new ImageComponent();
            musicVolumeLeftArrow = new ImageComponent();
            musicVolumeRightArrow = new ImageComponent();
            effectsVolumeLabelBackground = new ImageComponent();
            effectsVolumeLabel = new StringComponent();
            effectsVolumeSlider = new ImageComponent();
            effectsVolumeValueBackground = new ImageComponent();
            effectsVolumeSliderPoint = new ImageComponent();
            effectsVolumeLeftArrow = new ImageComponent();
            effectsVolumeRightArrow = new ImageComponent();
            voiceVolumeLabelBackground = new ImageComponent();
            voiceVolumeLabel = new StringComponent();
            voiceVolumeSlider = new ImageComponent();
            voiceVolumeValueBackground = new ImageComponent();
            voiceVolumeSliderPoint = new ImageComponent();
            voiceVolumeLeftArrow = new ImageComponent();
            voiceVolumeRightArrow = new ImageComponent();
            backgroundImage = new ImageComponent();
            aButton = new ImageComponent();
            acceptLabel = new StringComponent();
            xButton = new ImageComponent();
            restoreLabel = new StringComponent();
            bButton = new ImageComponent();
            backLabel = new StringComponent();

            // Initialize the optionsScreenDescription
            Description = new OptionsScreenDescription();
        }

        /// <summary>
        /// Initializes the OptionsScreen given the description.
        /// </summary>
        /// <param name="gsd">The GameScreenDescription specifying the attributes of this GameScreen.</param>
        public override void Initialize(GameScreenDescription gsd)
        {
            // Calls the method of the base class (GameScreen) to set the attributes of the OptionsScreen.
            base.Initialize(gsd);

            // Get the viewport information
            Viewport viewport = Game.GraphicsDevice.Viewport;

            // Get what we need for the layout of the GUI

            int labelValueGap = 110;
            // Pixel offsets: a row's label background starts controllerLabelLeftGap to the right
            // of its heading and controllerLabelTopGap below it, and text sits labelLeftGap to the
            // right of and labelTopGap below its background's top-left. labelValueGap, declared
            // just above, pushes value text and sliders 110 pixels further into the value
            // background.
            int controllerLabelLeftGap = 10;
            int controllerLabelTopGap = 0;
            int labelLeftGap = 10;
            int labelTopGap = 12;

            // Determines where to position the music / effect / voice volume slider point (for drawing)
            int sliderPointLeft = 0;
            // A slider point sits sliderPointLeft to the right of and sliderPointTop below its
            // slider's top-left, so with these values it starts at the slider's left end, 6 pixels
            // down.
            int sliderPointTop = 6;

            // Loaded here only to read their widths for centering the list; the same asset names
            // are given to the row backgrounds below.
            Texture2D valueTexture = Game.Content.Load<Texture2D>("Textures/Menu/OptionsValue");
            Texture2D labelTexture = Game.Content.Load<Texture2D>("Textures/Menu/MenuItem");

            // The top left of the GUI components
            Vector2 listPosition = Vector2.Zero;

            // Get the position to put the components on the screen
            listPosition.Y = viewport.TitleSafeArea.Y;
            // All operands are int, so the division truncates. Example: with a title-safe X of 64,
            // a width of 1152, and a label texture 300 wide plus a value texture 200 wide, X = (64
            // + 1152) / 2 - 500 / 2 - 20 = 608 - 250 - 20 = 338.
            listPosition.X = ((viewport.TitleSafeArea.X + viewport.TitleSafeArea.Width) / 2) 
                - (labelTexture.Width + valueTexture.Width) / 2
                - 20;

            // This one description is reused for every text component in the method, so font,
            // color, text and position must be reassigned whenever they differ from the previous
            // label's.
            StringDescription labelDescription = new StringDescription();

            // The controller label is positioned at the top left of the list
            labelDescription.FontName = "Fonts/Font18";
            labelDescription.Color = Color.White;
            labelDescription.Text = new StringBuilder("Controller");
            labelDescription.Position = listPosition;

            // The label must be initialized before the next position is computed, because that
            // position reads this label's BoundingRec height.
            controllerLabel.Initialize(labelDescription);
            Add(controllerLabel);

            ImageDescription imageDescription = new ImageDescription();
            imageDescription.ImageName = "Textures/Menu/MenuItem";
            // Row backgrounds start in the unfocused graphic color taken from the screen
            // description.
            imageDescription.Color = OptionsScreenDescription.UnfocusGraphicColor;
            imageDescription.Position = new Vector2(
                labelDescription.Position.X + controllerLabelLeftGap,
                labelDescription.Position.Y 
                + controllerLabel.BoundingRec().Height
                + controllerLabelTopGap);

            invertYAxisLabelBackground.Initialize(imageDescription);
            // Row backgrounds use draw order 500, above the background image's 100 and below the
            // arrows' int.MaxValue.
            invertYAxisLabelBackground.DrawOrder = 500;
            Add(invertYAxisLabelBackground);

            // Used to position the label underneath the Invert Y Axis controller.
            float initialLeft = imageDescription.Position.X;

            labelDescription.FontName = "Fonts/Font14";
            labelDescription.Color = OptionsScreenDescription.UnfocusTextColor;
            labelDescription.Text = new StringBuilder("Inverted Y Axis"); 
            // The label text is inset 10 pixels right and 12 down from its background, for example
            // a background at (348, 30) puts the text at (358, 42).
            labelDescription.Position = new Vector2(
                imageDescription.Position.X + labelLeftGap,
                imageDescription.Position.Y + labelTopGap);

            invertYAxisLabel.Initialize(labelDescription);
            Add(invertYAxisLabel);

            imageDescription.ImageName = "Textures/Menu/OptionsValue";
            // The value background starts where the label background ends, found from the
            // initialized label background's width.
            imageDescription.Position = new Vector2(
                imageDescription.Position.X + invertYAxisLabelBackground.BoundingRec().Width,
                imageDescription.Position.Y);

            invertYAxisValueBackground.Initialize(imageDescription);
            invertYAxisValueBackground.DrawOrder = 500;
            Add(invertYAxisValueBackground);

            labelDescription.Text = new StringBuilder("Yes");
            // The value text sits labelLeftGap + labelValueGap = 120 pixels right of the value
            // background's left edge and 12 pixels below its top.
            labelDescription.Position = new Vector2(
                imageDescription.Position.X + labelLeftGap + labelValueGap,
                imageDescription.Position.Y + labelTopGap);

            invertYAxisValue.Initialize(labelDescription);
            Add(invertYAxisValue);

            ImageDescription arrowDescription = new ImageDescription();
            arrowDescription.ImageName = "Textures/Menu/LeftArrow";
            arrowDescription.Origin = new Vector2(8f, 8f);
            // With origin (8, 8), Position marks the point 8 pixels in from the arrow texture's
            // top-left, so the arrow is placed around a point 50 pixels left of the text and at
            // half the text's height.
            arrowDescription.Position = new Vector2(
                labelDescription.Position.X - 50,
                labelDescription.Position.Y + invertYAxisValue.BoundingRec().Height / 2);
            // The arrows start with an alpha of zero.
            arrowDescription.Color = new Color(255, 255, 255, 0);
            // These effect names are set only once and are never reassigned on arrowDescription,
            // so every later component initialized from it carries them as well, including the
            // sliders, slider points and background image.
            arrowDescription.EffectName = "Effects/Menu/buttonPressEffect";
            arrowDescription.EffectTextureName1 = "Textures/Menu/buttonHighlight";

            invertYAxisLeftArrow.Initialize(arrowDescription);
            invertYAxisLeftArrow.DrawOrder = int.MaxValue;
            Add(invertYAxisLeftArrow);

            arrowDescription.ImageName = "Textures/Menu/RightArrow";
            arrowDescription.Position = new Vector2(
                labelDescription.Position.X + invertYAxisValue.BoundingRec().Width + 50,
                labelDescription.Position.Y + invertYAxisValue.BoundingRec().Height / 2);

            invertYAxisRightArrow.Initialize(arrowDescription);
            invertYAxisRightArrow.DrawOrder = int.MaxValue;
            Add(invertYAxisRightArrow);

            imageDescription.ImageName = "Textures/Menu/MenuItem";
            // Next row: back to the saved left edge and down by the height of the previous row's
            // value background, so the rows stack with no gap.
            imageDescription.Position = new Vector2(
                        initialLeft,
                        imageDescription.Position.Y + invertYAxisValueBackground.BoundingRec().Height);

            lookSensitivityLabelBackground.Initialize(imageDescription);
            lookSensitivityLabelBackground.DrawOrder = 500;
            Add(lookSensitivityLabelBackground);

            labelDescription.Text = new StringBuilder("Look Sensitivity");
            labelDescription.Position = new Vector2(
                imageDescription.Position.X + labelLeftGap,
                imageDescription.Position.Y + labelTopGap);

            lookSensitivityLabel.Initialize(labelDescription);
            Add(lookSensitivityLabel);

            imageDescription.ImageName = "Textures/Menu/OptionsValue";
            imageDescription.Position = new Vector2(
                imageDescription.Position.X + lookSensitivityLabelBackground.BoundingRec().Width,
                imageDescription.Position.Y);

            lookSensitivityValueBackground.Initialize(imageDescription);
            lookSensitivityValueBackground.DrawOrder = 500;
            Add(lookSensitivityValueBackground);

            // Value text for this row, placed with the same 120-pixel offset into its value
            // background as the row above.
            labelDescription.Text = new StringBuilder("Medium");
            labelDescription.Position = new Vector2(
                imageDescription.Position.X + labelLeftGap + labelValueGap,
                imageDescription.Position.Y + labelTopGap);

            lookSensitivityValue.Initialize(labelDescription);
            Add(lookSensitivityValue);

            arrowDescription.ImageName = "Textures/Menu/LeftArrow";
            arrowDescription.Origin = new Vector2(8f, 8f);
            arrowDescription.Position = new Vector2(
                labelDescription.Position.X - 50,
                labelDescription.Position.Y + lookSensitivityValue.BoundingRec().Height / 2);
            arrowDescription.Color = new Color(255, 255, 255, 0);
            
            // Unlike the inverted-Y arrows, these two are given no DrawOrder here, so they keep
            // the ImageComponent default.
            lookSensitivityLeftArrow.Initialize(arrowDescription);
            Add(lookSensitivityLeftArrow);

            arrowDescription.ImageName = "Textures/Menu/RightArrow";
            arrowDescription.Position = new Vector2(
                labelDescription.Position.X + lookSensitivityValue.BoundingRec().Width + 50,
                labelDescription.Position.Y + lookSensitivityValue.BoundingRec().Height / 2);

            lookSensitivityRightArrow.Initialize(arrowDescription);
            Add(lookSensitivityRightArrow);



            labelDescription.FontName = "Fonts/Font14";
            labelDescription.Color = Color.White;
            labelDescription.Text = new StringBuilder("Audio");
            // The Audio heading returns to the list's left edge and sits 10 pixels below the
            // bottom of the look-sensitivity row.
            labelDescription.Position = new Vector2(
                listPosition.X,
                imageDescription.Position.Y + lookSensitivityValueBackground.BoundingRec().Height + 10);

            audioLabel.Initialize(labelDescription);
            Add(audioLabel);

            

            imageDescription.ImageName = "Textures/Menu/MenuItem";
            // The first audio row is offset from its heading exactly as the first controller row
            // is from the Controller heading.
            imageDescription.Position = new Vector2(
                labelDescription.Position.X + controllerLabelLeftGap,
                labelDescription.Position.Y 
                + audioLabel.BoundingRec().Height
                + controllerLabelTopGap);

            musicVolumeLabelBackground.Initialize(imageDescription);
            musicVolumeLabelBackground.DrawOrder = 500;
            Add(musicVolumeLabelBackground);

            labelDescription.FontName = "Fonts/Font14";
            labelDescription.Color = OptionsScreenDescription.UnfocusTextColor;
            labelDescription.Text = new StringBuilder("Music Volume");
            labelDescription.Position = new Vector2(
                imageDescription.Position.X + labelLeftGap,
                imageDescription.Position.Y + labelTopGap);

            musicVolumeLabel.Initialize(labelDescription);
            Add(musicVolumeLabel);

            imageDescription.ImageName = "Textures/Menu/OptionsValue";
            imageDescription.Position = new Vector2(
                imageDescription.Position.X + musicVolumeLabelBackground.BoundingRec().Width,
                imageDescription.Position.Y);

            musicVolumeValueBackground.Initialize(imageDescription);
            musicVolumeValueBackground.DrawOrder = 500;
            Add(musicVolumeValueBackground);

            // Origin must be reset because arrowDescription still holds (8, 8) from the previous
            // arrows, which would shift the slider up and left.
            arrowDescription.Origin = Vector2.Zero;

            arrowDescription.ImageName = "Textures/Menu/Slider";
            arrowDescription.Color = OptionsScreenDescription.UnfocusGraphicColor;
            // The slider takes the place of a value text: 110 pixels into the value background and
            // 12 pixels down.
            arrowDescription.Position = new Vector2(
                        imageDescription.Position.X + labelValueGap,
                        imageDescription.Position.Y + labelTopGap);

            // Saved because arrowDescription.Position is overwritten by the left arrow, while the
            // right arrow and slider point are still placed relative to the slider.
            Vector2 sliderPosition = arrowDescription.Position;

            musicVolumeSlider.Initialize(arrowDescription);
            Add(musicVolumeSlider);

            arrowDescription.ImageName = "Textures/Menu/LeftArrow";
            arrowDescription.Origin = new Vector2(8f, 8f);
            // At this point Position still holds the slider's top-left, so the left arrow lands 50
            // pixels left of the slider, at half its height.
            arrowDescription.Position = new Vector2(
                arrowDescription.Position.X - 50,
                arrowDescription.Position.Y + musicVolumeSlider.BoundingRec().Height / 2);
            arrowDescription.Color = new Color(255, 255, 255, 0);

            musicVolumeLeftArrow.Initialize(arrowDescription);
            Add(musicVolumeLeftArrow);

            arrowDescription.ImageName = "Textures/Menu/RightArrow";
            // Placed from the saved slider position: 40 pixels past the slider's right edge and at
            // half its height.
            arrowDescription.Position = new Vector2(
                sliderPosition.X + musicVolumeSlider.BoundingRec().Width + 40,
                sliderPosition.Y + musicVolumeSlider.BoundingRec().Height / 2);

            musicVolumeRightArrow.Initialize(arrowDescription);
            Add(musicVolumeRightArrow);

            arrowDescription.Origin = Vector2.Zero;

            arrowDescription.ImageName = "Textures/Menu/SliderPoint";
            arrowDescription.Color = OptionsScreenDescription.UnfocusTextColor;
            // Origin is zero again, so the point's top-left is at sliderPosition + (0, 6).
            arrowDescription.Position = new Vector2(
                        sliderPosition.X + sliderPointLeft,
                        sliderPosition.Y + sliderPointTop);

            musicVolumeSliderPoint.Initialize(arrowDescription);
            // One above the slider's order, so the point draws over the track if higher orders
            // draw later.
            musicVolumeSliderPoint.DrawOrder = musicVolumeSlider.DrawOrder + 1;
            Add(musicVolumeSliderPoint);

            imageDescription.ImageName = "Textures/Menu/MenuItem";
            // The effects row follows directly below the music row, at the saved left edge.
            imageDescription.Position = new Vector2(
                initialLeft,
                imageDescription.Position.Y + musicVolumeValueBackground.BoundingRec().Height);

            effectsVolumeLabelBackground.Initialize(imageDescription);
            effectsVolumeLabelBackground.DrawOrder = 500;
            Add(effectsVolumeLabelBackground);

            labelDescription.Text = new StringBuilder("Effects Volume");
            labelDescription.Position = new Vector2(
                imageDescription.Position.X + labelLeftGap,
                imageDescription.Position.Y + labelTopGap);

            effectsVolumeLabel.Initialize(labelDescription);
            Add(effectsVolumeLabel);

            imageDescription.ImageName = "Textures/Menu/OptionsValue";
            imageDescription.Position = new Vector2(
                imageDescription.Position.X + effectsVolumeLabelBackground.BoundingRec().Width,
                imageDescription.Position.Y);

            effectsVolumeValueBackground.Initialize(imageDescription);
            effectsVolumeValueBackground.DrawOrder = 500;
            Add(effectsVolumeValueBackground);

            // The origin is already zero from the music slider point, so the slider is placed by
            // its top-left without a reset.
            arrowDescription.ImageName = "Textures/Menu/Slider";
            arrowDescription.Color = OptionsScreenDescription.UnfocusGraphicColor;
            arrowDescription.Position = new Vector2(
                        imageDescription.Position.X + labelValueGap,
                        imageDescription.Position.Y + labelTopGap);

            sliderPosition = arrowDescription.Position;

            effectsVolumeSlider.Initialize(arrowDescription);
            Add(effectsVolumeSlider);

            arrowDescription.ImageName = "Textures/Menu/LeftArrow";
            arrowDescription.Origin = new Vector2(8f, 8f);
            arrowDescription.Position = new Vector2(
                arrowDescription.Position.X - 50,
                arrowDescription.Position.Y + musicVolumeSlider.BoundingRec().Height / 2);
            arrowDescription.Color = new Color(255, 255, 255, 0);

            effectsVolumeLeftArrow.Initialize(arrowDescription);
            Add(effectsVolumeLeftArrow);

            arrowDescription.ImageName = "Textures/Menu/RightArrow";
            arrowDescription.Position = new Vector2(
                sliderPosition.X + musicVolumeSlider.BoundingRec().Width + 40,
                sliderPosition.Y + musicVolumeSlider.BoundingRec().Height / 2);

            effectsVolumeRightArrow.Initialize(arrowDescription);
            Add(effectsVolumeRightArrow);

            arrowDescription.Origin = Vector2.Zero;

            arrowDescription.ImageName = "Textures/Menu/SliderPoint";
            arrowDescription.Color = OptionsScreenDescription.UnfocusTextColor;
            // As in the music row, the point starts at the slider's left end, 6 pixels down.
            arrowDescription.Position = new Vector2(
                        sliderPosition.X + sliderPointLeft,
                        sliderPosition.Y + sliderPointTop);

            effectsVolumeSliderPoint.Initialize(arrowDescription);
            effectsVolumeSliderPoint.DrawOrder = effectsVolumeSlider.DrawOrder + 1;
            Add(effectsVolumeSliderPoint);

            imageDescription.ImageName = "Textures/Menu/MenuItem";
            // The voice row follows directly below the effects row.
            imageDescription.Position = new Vector2(
                initialLeft,
                imageDescription.Position.Y + effectsVolumeValueBackground.BoundingRec().Height);

            voiceVolumeLabelBackground.Initialize(imageDescription);
            voiceVolumeLabelBackground.DrawOrder = 500;
            Add(voiceVolumeLabelBackground);

            labelDescription.Text = new StringBuilder("Voice Volume");
            labelDescription.Position = new Vector2(
                imageDescription.Position.X + labelLeftGap,
                imageDescription.Position.Y + labelTopGap);

            voiceVolumeLabel.Initialize(labelDescription);
            Add(voiceVolumeLabel);

            imageDescription.ImageName = "Textures/Menu/OptionsValue";
            imageDescription.Position = new Vector2(
                imageDescription.Position.X + voiceVolumeLabelBackground.BoundingRec().Width,
                imageDescription.Position.Y);

            voiceVolumeValueBackground.Initialize(imageDescription);
            voiceVolumeValueBackground.DrawOrder = 500;
            Add(voiceVolumeValueBackground);

            arrowDescription.ImageName = "Textures/Menu/Slider";
            arrowDescription.Color = OptionsScreenDescription.UnfocusGraphicColor;
            // Same layout as the two volume rows above: slider, left arrow, right arrow, then a
            // point over the slider.
            arrowDescription.Position = new Vector2(
                        imageDescription.Position.X + labelValueGap,
                        imageDescription.Position.Y + labelTopGap);

            sliderPosition = arrowDescription.Position;

            voiceVolumeSlider.Initialize(arrowDescription);
            Add(voiceVolumeSlider);

            arrowDescription.ImageName = "Textures/Menu/LeftArrow";
            arrowDescription.Origin = new Vector2(8f, 8f);
            arrowDescription.Position = new Vector2(
                arrowDescription.Position.X - 50,
                arrowDescription.Position.Y + voiceVolumeSlider.BoundingRec().Height / 2);
            arrowDescription.Color = new Color(255, 255, 255, 0);

            voiceVolumeLeftArrow.Initialize(arrowDescription);
            Add(voiceVolumeLeftArrow);

            arrowDescription.ImageName = "Textures/Menu/RightArrow";
            arrowDescription.Position = new Vector2(
                sliderPosition.X + voiceVolumeSlider.BoundingRec().Width + 40,
                sliderPosition.Y + voiceVolumeSlider.BoundingRec().Height / 2);

            voiceVolumeRightArrow.Initialize(arrowDescription);
            Add(voiceVolumeRightArrow);

            arrowDescription.Origin = Vector2.Zero;

            arrowDescription.ImageName = "Textures/Menu/SliderPoint";
            arrowDescription.Color = OptionsScreenDescription.UnfocusTextColor;
            arrowDescription.Position = new Vector2(
                        sliderPosition.X + sliderPointLeft,
                        sliderPosition.Y + sliderPointTop);

            voiceVolumeSliderPoint.Initialize(arrowDescription);
            voiceVolumeSliderPoint.DrawOrder = voiceVolumeSlider.DrawOrder + 1;
            Add(voiceVolumeSliderPoint);



            // The background reuses arrowDescription: color, origin and position are reset here,
            // while the effect names set earlier carry over.
            arrowDescription.Color = Color.White;
            arrowDescription.Origin = Vector2.Zero;
            arrowDescription.ImageName = OptionsScreenDescription.BackgroundImageName;
            arrowDescription.Position = Vector2.Zero;

            backgroundImage.Initialize(arrowDescription);
            // Order 100 keeps it under the 500 used by every row background.
            backgroundImage.DrawOrder = 100;
            Add(backgroundImage);

            labelDescription.FontName = "Fonts/Font14";
            labelDescription.Text = new StringBuilder("Back");
            labelDescription.Color = Color.White;
            // The font is loaded only to measure text, so the prompts can be right-aligned against
            // the title-safe area.
            SpriteFont font = Game.Content.Load<SpriteFont>(labelDescription.FontName);
            // Example: a safe area from X 64 and 1152 wide gives a right edge of 1216; if "Back"
            // measures 50 pixels, X = 1216 - 50 - 20 = 1146. Y is found the same way from the
            // bottom edge.
            labelDescription.Position.X = viewport.TitleSafeArea.X + viewport.TitleSafeArea.Width
                - font.MeasureString(labelDescription.Text).X - 20f;
            labelDescription.Position.Y = viewport.TitleSafeArea.Y + viewport.TitleSafeArea.Height
                - font.MeasureString(labelDescription.Text).Y - 20f;

            backLabel.Initialize(labelDescription);
            Add(backLabel);

            // A fresh description, so the unfocused color and MenuItem image set on the earlier
            // one do not carry into the button images.
            imageDescription = new ImageDescription();
            imageDescription.ImageName = "Textures/Controller/xboxControllerButtonB";
            imageDescription.EffectName = "Effects/Menu/buttonPressEffect";
            imageDescription.EffectTextureName1 = "Textures/Menu/buttonHighlight";

            Texture2D buttonB = Game.Content.Load<Texture2D>(imageDescription.ImageName);
            // Width is an int, so Width / 3 truncates; for a 64-pixel texture the button is placed
            // 21 pixels left of the Back text and 12 pixels below the text's top.
            imageDescription.Position.X = labelDescription.Position.X - buttonB.Width / 3;
            imageDescription.Position.Y = labelDescription.Position.Y + 12;
            // A centered origin makes Position the button's center, and the 0.5 scale draws the
            // button at half size around that center.
            imageDescription.Origin.X = buttonB.Width / 2;
            imageDescription.Origin.Y = buttonB.Height / 2;
            imageDescription.Scale.X = 0.5f;
            imageDescription.Scale.Y = 0.5f;

            bButton.Initialize(imageDescription);
            Add(bButton);

            labelDescription.Text = new StringBuilder("Restore Defaults");
            // Loading the same font name again returns the ContentManager's cached instance; it is
            // measured again because the text is now "Restore Defaults".
            font = Game.Content.Load<SpriteFont>(labelDescription.FontName);
            // Placed so that its right edge is 50 pixels left of the B button's center, on the
            // same line as Back.
            labelDescription.Position = new Vector2(
                imageDescription.Position.X - font.MeasureString(labelDescription.Text).X - 50,
                labelDescription.Position.Y);

            restoreLabel.Initialize(labelDescription);
            Add(restoreLabel);

            imageDescription.ImageName = "Textures/Controller/xboxControllerButtonX";
            // The X button keeps the B button's origin, scale and effect settings from the reused
            // description, including an origin computed from the B texture's size, and sits 25
            // pixels left of the Restore Defaults text.
            imageDescription.Position = new Vector2(
                labelDescription.Position.X - 25,
                imageDescription.Position.Y);

            xButton.Initialize(imageDescription);
            Add(xButton);

            labelDescription.Text = new StringBuilder("Accept");
            labelDescription.Color = Color.White;
            labelDescription.FontName = "Fonts/Font14";
            font = Game.Content.Load<SpriteFont>(labelDescription.FontName);
            // Accept is right-aligned 50 pixels left of the X button's center, on the same line as
            // the other prompts.
            labelDescription.Position = new Vector2(
                imageDescription.Position.X - font.MeasureString(labelDescription.Text).X - 50,
                labelDescription.Position.Y);

            acceptLabel.Initialize(labelDescription);
            Add(acceptLabel);

            imageDescription.ImageName = "Textures/Controller/xboxControllerButtonA";
            // The A button sits 25 pixels left of the Accept text and keeps all other image
            // settings carried from the X button.
            imageDescription.Position = new Vector2(
                labelDescription.Position.X - 25,
                imageDescription.Position.Y);

            
            // The last prompt of the bottom row; every component created in the constructor has
            // now been initialized and added to the screen.
            aButton.Initialize(imageDescription);
            Add(aButton);
        }
    }
}
