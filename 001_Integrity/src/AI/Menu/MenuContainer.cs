/*
 * Builds a vertical menu from the description's menu names. An up arrow image sits at the top, one
 * MenuItem per name is stacked 60 units apart below it, and a down arrow sits under the last item.
 * Initialize creates all of these children and exposes their description containers through the
 * public lists and arrow fields. AddChildren and RemoveChildren then add or remove the up arrow,
 * each item and the down arrow, in that order. Initialize must run first, because the arrows and
 * items do not exist before it.
 */
using System.Collections.Generic;
using System.Text;
using Integrity.Component;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Integrity.Screen;

namespace Integrity.AI.Menu
{
	public class MenuContainer : IntegrityComponentCollection
	{
		#region Instance Variables

		private List<MenuItem> Items;
		private ImageComponent upArrow;
		private ImageComponent downArrow;
		
		#endregion
		
		#region Exported Variables
		
		public List<ComponentDescriptionContainer> TextDescriptions;
		public List<ComponentDescriptionContainer> BackgroundDescriptions;
		
		public ComponentDescriptionContainer UpArrowDescription;
		public ComponentDescriptionContainer DownArrowDescription;
		
		#endregion

        private MenuContainerDescription menuContainerDescription
        {
            get { return ((MenuContainerDescription)this.Description); }
        }
		
		
		#region Constructor
		
		public MenuContainer() 
		{
			this.TextDescriptions = new List<ComponentDescriptionContainer>();
			this.BackgroundDescriptions = new List<ComponentDescriptionContainer>();
			this.Items = new List<MenuItem>();

			this.Description = new MenuContainerDescription();
		}
		
		#endregion Constructor
		
		#region Methods
		
		public override void Initialize(IntegrityDescription d)
		{
			base.Initialize(d);
			//----------
			// pick the boundaries of the menus
			Vector2 bounds = menuContainerDescription.Position;
			ImageDescription id = new ImageDescription();
			// Both arrows start with a fully transparent colour.
			id.Color = new Color(0,0,0,0);
			id.ImageName = "Textures/Menu/LeftArrow";
			id.Position = bounds;
			// The arrow is offset 142 units right of the container position. It turns about its
			// origin at (8,8), so one left-arrow texture serves as the up arrow here (90 degrees)
			// and as the down arrow below (-90 degrees).
			id.Position.X += 142;
			id.Origin = new Vector2(8,8);
			id.Rotation = MathHelper.ToRadians(90.0f);
			this.upArrow = new ImageComponent();
			this.upArrow.Initialize(id);
			this.UpArrowDescription = this.upArrow.DescriptionContainer;
			
			// Items start 10 units below the container position.
			bounds += new Vector2(0,10);
			id = new ImageDescription();
			//-----------
			// setup the menu descriptions
			this.Items.Clear();
			this.TextDescriptions.Clear();
			this.BackgroundDescriptions.Clear();
			foreach(string name in menuContainerDescription.MenuNames) 
			{
				MenuItemDescription desc = new MenuItemDescription();
				id.Color = menuContainerDescription.BackgroundUnfocusColor;
				id.ImageName = "Textures/Menu/MenuItem";
				id.EffectName = "Effects/Menu/buttonPressEffect";
				id.EffectTextureName1 = "Textures/Menu/buttonHighlight";
				// The press effect is configured but off at first.
				id.UseEffect = false;
				id.Position = bounds;
				desc.BackgroundDescription = id;
				
				StringDescription td = new StringDescription();
				td.Color = menuContainerDescription.TextUnfocusColor;
				td.FontName = menuContainerDescription.FontName;
				td.Text = new StringBuilder(name);
				// Item text is drawn 10 right of and 15 below its background.
				td.Position = id.Position+new Vector2(10,15);
				desc.TextDescription = td;
				
				desc.DrawOrder = menuContainerDescription.DrawOrder;
				
				MenuItem mi = new MenuItem();
				mi.Initialize(desc);
				
				this.Items.Add(mi);
				this.TextDescriptions.Add(mi.TextDescription);
				this.BackgroundDescriptions.Add(mi.BackgroundDescription);
				// With position (100,50) and three names, the items sit at y 60, 120 and 180. The
				// loop leaves y at 240, so the down arrow lands at (242,245). With no names it
				// lands at y 65.
				bounds += new Vector2(0,60);	
			}
			id.Color = new Color(0,0,0,0);
			id.ImageName = "Textures/Menu/LeftArrow";
			id.Position = bounds;
			id.Position.Y += 5;
			id.Position.X += 142;
			id.Origin = new Vector2(8,8);
			id.Rotation = MathHelper.ToRadians(-90.0f);
			this.downArrow = new ImageComponent();
			this.downArrow.Initialize(id);
			this.DownArrowDescription = this.downArrow.DescriptionContainer;
		}
		
		public override void AddChildren(IScreenService screenService)
		{
			base.AddChildren(screenService);
			screenService.Add(this.upArrow);
			foreach(MenuItem mi in this.Items) 
			{
				mi.AddChildren(screenService);
			}
			screenService.Add(this.downArrow);
		}
		
		public override void RemoveChildren(IScreenService screenService)
		{
			base.RemoveChildren(screenService);
			screenService.Remove(this.upArrow);
			foreach(MenuItem mi in this.Items) 
			{
				mi.RemoveChildren(screenService);
			}
			screenService.Remove(this.downArrow);
		}
		
		#endregion
	}
}
