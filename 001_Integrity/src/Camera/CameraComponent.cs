/*
 * Keeps the camera's state in three separate descriptions held by the component's description
 * container: a work copy, an update copy and a draw copy. The constructor installs one fresh
 * instance of the camera description type in each slot, and the typed getters cast whatever is in
 * the slot back to that type. Initialize has the work copy compute its projection and view, then
 * passes those matrices along the chain from work to update to draw. The component reports itself
 * as never visible.
 */
namespace Integrity.Camera
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using LibNoise.Xna;
    using Utils;
    using Component;
    using GameMap;
    using Screen;

    /// <summary>
    /// The Camera Entity
    /// </summary>
    public class CameraComponent : DrawComponent3D, ICameraService
    {
        public CameraComponentDescription WorkDescription
        {
            get
            {
                // Each getter casts the container slot, so it throws if the slot was replaced with
                // another description type.
                return (CameraComponentDescription)DescriptionContainer.WorkDescription;
            }
        }

        public CameraComponentDescription UpdateDescription
        {
            get
            {
                return (CameraComponentDescription)DescriptionContainer.UpdateDescription;
            }
        }

        public CameraComponentDescription DrawDescription
        {
            get
            {
                return (CameraComponentDescription)DescriptionContainer.DrawDescription;
            }
        }

        public CameraComponent()            
        {
            // Three distinct instances, so a change to one copy does not alter the others.
            DescriptionContainer.WorkDescription = new CameraComponentDescription();
            DescriptionContainer.UpdateDescription = new CameraComponentDescription();
            DescriptionContainer.DrawDescription = new CameraComponentDescription();
        }

        /// <summary>
        /// Projection and view are computed on the work description and copied into the update and
        /// draw descriptions.
        /// </summary>
        public override void Initialize(IntegrityDescription d)
        {
            // The base initialization runs first, before any matrix is computed from the work
            // description.
            base.Initialize(d);

            WorkDescription.UpdateProjection();            
            WorkDescription.UpdateView();
            UpdateDescription.Projection = WorkDescription.Projection;
            UpdateDescription.View = WorkDescription.View;
            // Draw takes its values from the update copy rather than the work copy; here all three
            // end up equal.
            DrawDescription.Projection = UpdateDescription.Projection;
            DrawDescription.View = UpdateDescription.View;
        }

        public override void AddedToScreen(IScreenService ss)
        {            
            base.AddedToScreen(ss);
        }

        public override void RemovedFromScreen(IScreenService ss)
        {
            base.RemovedFromScreen(ss);
        }

        public override bool IsVisible()
        {
            // Always false, whatever the camera's state.
            return false;
        }
    }
}
