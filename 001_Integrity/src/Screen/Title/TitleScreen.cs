using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Component;

namespace Integrity.Screen.Title
{
    /// <summary>
    /// This screen models a simple title screen with the ability to perform simple queries
    /// on geometries.  In release, this class will be updated to a simple image with
    /// controller response built into the screen.
    /// </summary>
    public class TitleScreen : GameScreen
    {
        /// <summary>
        /// Handle to the background image
        /// </summary>
        protected ImageComponent backgroundImage;

        /// <summary>
        /// The Title Image
        /// </summary>
        protected ImageComponent titleImage;

        /// <summary>
        /// The XBox Controller Start image.
        /// </summary>
        protected ImageComponent startButtonImage;

        /// <summary>
        /// The text for "Press Start"
        /// </summary>
        protected StringComponent pressStartString;

        /// <summary>
        /// Return the start button description container so that
        /// the controller helper class can change the image when
        /// another controller is detected as being attached.
        /// </summary>
        public ComponentDescriptionContainer StartButtonDescription { get { return startButtonImage.DescriptionContainer; } }

        /// <summary>
        /// Type cast the description as a TitleScreenDescription for
        /// simplicity's sake in accessing its defined members.
        /// </summary>
        private TitleScreenDescription TitleScreenDescription { get { return (TitleScreenDescription)Description; } }

        /// <summary>
        /// A default Initialize for Constructing components.
        /// </summary>
        public TitleScreen() : base()
        {
            // Description must be a TitleScreenDescription, because the typed property casts it.
            Description = new TitleScreenDescription();
        }

        /// <summary>
        /// This method constructs individual components like image and
        /// strings and sounds.
        /// </summary>
        /// <param name="gsd"></param>
        public override void Initialize(GameScreenDescription gsd)
        {
            // The base call must come first, because screenRec and the description are read below.
            base.Initialize(gsd);

            // One ImageDescription is reused for each image, so any field set for an earlier image
            // carries over to the later ones.
            ImageDescription id = new ImageDescription();

            //Background Image
            id.ImageName = TitleScreenDescription.BackgroundImageName;
            // The background uses the lowest draw order so the title and start prompt draw over
            // it.
            backgroundImage = new ImageComponent();
            backgroundImage.Initialize(id);
            backgroundImage.DrawOrder = 1000;
            Add(backgroundImage);

            //Title Image
            id.ImageName = TitleScreenDescription.TitleImageName;
            titleImage = new ImageComponent();
            titleImage.Initialize(id);
            ImageDescription titleImageDesc = (ImageDescription)titleImage.DescriptionContainer.UpdateDescription;
            // The title is centred horizontally: half the screen width minus half the image width.
            titleImageDesc.Position.X = (screenRec.Width / 2) - titleImage.BoundingRec().Width/2;
            titleImage.DescriptionContainer.UpdateChange = true;
            titleImage.DrawOrder = 2000;
            Add(titleImage);

            //Start Button Image
            id.ImageName = "Textures/Controller/xboxControllerStart";

            // The effect and highlight texture are set on the shared description only after the
            // background and title were created, so only the start button gets them.
            id.EffectName = "Effects/Menu/buttonPressEffect";
            id.EffectTextureName1 = "Textures/Menu/buttonHighlight";
            startButtonImage = new ImageComponent();
            startButtonImage.Initialize(id);
            startButtonImage.DrawOrder = 3000;
            Add(startButtonImage);


            //Start Button String
            StringDescription sd = new StringDescription();
            sd.Text = new StringBuilder("Press Start");
            pressStartString = new StringComponent();
            pressStartString.Initialize(sd);
            pressStartString.DrawOrder = 3000;
            Add(pressStartString);

            //Set the origin of the start button.
            Vector2 origin = Vector2.Zero;

            //Set the origin from the image size.  Call the temp image as the work description has already been set.
            Rectangle rec = startButtonImage.BoundingRec();
            // The origin is the image centre, so position gives where the button's centre is
            // drawn.
            origin.X = rec.Center.X;
            origin.Y = startButtonImage.BoundingRec().Center.Y;

            //Identify the position as to center the
            //Favor the button over the string as the button is "the focus".
            Vector2 position = Vector2.Zero;
            // This works out to origin.X plus the string width plus 5 px of padding; it is halved
            // and subtracted from the screen centre so the button and text group sits near the
            // middle.
            position.X = (origin.X*2) / 2+
                pressStartString.BoundingRec().Width
                + 5;                            //padding

            //Half the combined width and move to the left.
            position.X /= 2;
            position.X = screenRec.Width / 2 - position.X;

            //Set the position for height.
            position.Y = (int)(screenRec.Height * 0.75f);     //arbitrary

            //Set the button position and origin.
            ImageDescription temp = (ImageDescription)startButtonImage.DescriptionContainer.WorkDescription;
            // The work, update and draw descriptions each get the same values so the button looks
            // the same in every phase.
            temp.Position = position;
            temp.Origin = origin;
            temp.Scale = new Vector2(0.50f, 0.50f);

            temp = (ImageDescription)startButtonImage.DescriptionContainer.UpdateDescription;
            temp.Position = position;
            temp.Origin = origin;
            temp.Scale = new Vector2(0.50f, 0.50f);

            temp = (ImageDescription)startButtonImage.DescriptionContainer.DrawDescription;
            temp.Position = position;
            temp.Origin = origin;
            temp.Scale = new Vector2(0.50f, 0.50f);

            //Set the position of the string.
            position.X = position.X + (startButtonImage.BoundingRec().Width / 2 + 5);
            // The text is moved up 10 px to line up with the button.
            position.Y = position.Y - 10;

            StringDescription stringTemp = (StringDescription)pressStartString.DescriptionContainer.WorkDescription;
            stringTemp.Position = position;
            stringTemp = (StringDescription)pressStartString.DescriptionContainer.UpdateDescription;
            stringTemp.Position = position;
            // Only the update description is flagged as changed; the draw description is not set
            // directly here.
            pressStartString.DescriptionContainer.UpdateChange = true;

        }
    }
}
