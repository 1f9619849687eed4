/*
 * Builds a menu entry from a text label and a background image, each driven by its own description
 * inside the shared MenuItemDescription. Initialize must run before AddChildren, because it hands
 * each child its description and draw order. AddChildren and RemoveChildren then register or drop
 * both children with a screen service.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using Integrity.AI;
using Integrity.Screen;
using Integrity.Component;
using Integrity.Work;

namespace Integrity.AI.Menu
{
    public class MenuItem : IntegrityComponentCollection
    {
        #region fields
        StringComponent textComponent;
        ImageComponent backgroundImage;
        #endregion
        #region properties

        public ComponentDescriptionContainer TextDescription
        {
            get { return textComponent.DescriptionContainer; }
        }
        public ComponentDescriptionContainer BackgroundDescription
        {
            get { return backgroundImage.DescriptionContainer; }
        }

        MenuItemDescription menuItemDescription
        {
            get { return (MenuItemDescription)Description; }
        }

        #endregion
        #region methods
        /// <summary>
        /// The MenuItemDescription is assigned here because the base Initialize copies the incoming
        /// description into Description, which must already exist.
        /// </summary>
        public MenuItem()
        {
            textComponent = new StringComponent();
            backgroundImage = new ImageComponent();
            this.Description = new MenuItemDescription();            
        }

        public override void Initialize(IntegrityDescription d)
        {
            base.Initialize(d);
            // Runs after base.Initialize, so the sub-descriptions read here come from the copied
            // description.
            textComponent.Initialize(menuItemDescription.TextDescription);
            // The label draws one step above its background: a DrawOrder of 10 puts the image at
            // 10 and the text at 11.
            textComponent.DrawOrder = menuItemDescription.DrawOrder + 1;
            backgroundImage.Initialize(menuItemDescription.BackgroundDescription);
            backgroundImage.DrawOrder = menuItemDescription.DrawOrder;
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);
            screenService.Add(textComponent);
            screenService.Add(backgroundImage);
        }

        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);
            screenService.Remove(textComponent);
            screenService.Remove(backgroundImage);
        }

        #endregion
    }
}
