/*
 * Base class for 3D drawable components. When added to a screen, it fetches the camera, play
 * screen and screen services from that screen's service container for subclasses to use. Draw and
 * IsVisible are overridable defaults that draw nothing and report visible.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Integrity.Screen;
using Integrity.AI;
using Integrity.Camera;
using Integrity.Screen.Play;

namespace Integrity.Component
{
    public abstract class DrawComponent3D : IntegrityComponent
    {
        protected ICameraService cameraService;
        protected IPlayScreenService playScreenService;
        protected IScreenService screenService;
        public int DrawOrder = 1000;

        protected DrawComponent3D()
        {
        }

        public override void Initialize(IntegrityDescription d)
        {
            base.Initialize(d);
        }

        public override void AddedToScreen(IScreenService ss)
        {
            base.AddedToScreen(ss);

            // With a null screen the service fields keep whatever values they had; a service the
            // screen never registered leaves its field null.
            if (ss != null)
            {
                cameraService = (ICameraService)ss.Services.GetService(typeof(ICameraService));
                playScreenService = (IPlayScreenService)ss.Services.GetService(typeof(IPlayScreenService));
                screenService = (IScreenService)ss.Services.GetService(typeof(IScreenService));
            }
        }

        protected GraphicsDevice GraphicsDevice
        {
            get { return this.Game.GraphicsDevice; }
        }

        public virtual void Draw(String technique)
        {
        }

        public virtual bool IsVisible()
        {
            return true;
        }

    }
}
