/*
 * Exposes a camera component's work, update and draw descriptions as the screen's ICameraService.
 * AddChildren registers this behavior in the screen's service container under ICameraService, and
 * RemoveChildren removes that entry. Other code, such as Terrain.Draw reading DrawDescription, can
 * find the camera only while it is added. Each property reads through description.Component, which
 * has to be set before any of them is called.
 */
namespace Integrity.Camera
{
    using Integrity.AI;
    using Integrity.Component;
    using Integrity.Screen;

    public class CameraBehavior : Behavior, ICameraService
    {
        /// <summary>
        /// Refers to the object also stored in base.Description, typed so the getters need no cast.
        /// </summary>
        private CameraBehaviorDescription description;

        public CameraBehavior()
        {
            this.description = new CameraBehaviorDescription();
            base.Description = this.description;
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);
            screenService.Services.AddService(typeof(ICameraService), this);
        }

        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);
            screenService.Services.RemoveService(typeof(ICameraService));
        }

        public CameraComponentDescription DrawDescription
        {
            get
            {
                return this.description.Component.DrawDescription;
            }
        }

        public ComponentDescriptionContainer DescriptionContainer
        {
            get
            {
                return this.description.Component.DescriptionContainer;
            }
        }

        public CameraComponentDescription UpdateDescription
        {
            get
            {
                return this.description.Component.UpdateDescription;
            }
        }

        public CameraComponentDescription WorkDescription
        {
            get
            {
                return this.description.Component.WorkDescription;
            }
        }
    }
}
