/*
 * Three xUnit facts check the helpers. A camera looking straight along +Z must cast a +Z ray
 * through the viewport centre. Number text must carry a rounded-up fraction into the whole part.
 * One binding registered for two entities must still fire for the first after the second is
 * unregistered.
 */
using System.Text;
using Integrity.Camera;
using Integrity.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Integrity.Tests
{
    /// <summary>The helpers the jobs rest on: screen rays, number text, state bindings.</summary>
    public class UtilsTests
    {
        [Fact]
        public void AScreenRayPointsFromTheCameraIntoTheScene()
        {
            // The camera at (10,5,10) looks at (10,5,20), so its view axis is +Z, and (640,360) is
            // the centre of the 1280x720 viewport.
            CameraComponentDescription camera = new CameraComponentDescription
            {
                Position = new Vector3(10, 5, 10), Target = new Vector3(10, 5, 20), UpVector = Vector3.Up,
                FieldOfView = MathHelper.PiOver4, AspectRatio = 16 / 9f, NearPlainDistance = 0.1f, FarPlainDistance = 500,
            };
            camera.UpdateProjection();
            camera.UpdateView();
            Vector2 centre = new Vector2(640, 360);
            Ray ray;
            GeometryHelper.CalculateScreenRay(camera, new Viewport(0, 0, 1280, 720), ref centre, 1, out ray);
            // A dot product with UnitZ above 0.99 allows floating-point error but still requires a
            // direction close to +Z.
            Assert.True(Vector3.Dot(ray.Direction, Vector3.UnitZ) > 0.99f, "the ray points " + ray.Direction);
        }

        [Fact]
        public void AFractionThatRoundsUpCarriesIntoTheWholeNumber()
        {
            // Rounding 1.999 to two places turns the fraction into a full unit, so the whole part
            // must become 2 and the fraction 00.
            Assert.Equal("2.00", new StringBuilder().Concat(1.999f, 2).ToString());
        }

        [Fact]
        public void UnregisteringOneEntityLeavesAnotherInTheSameStateRegistered()
        {
            StateController controller = new StateController();
            StateEntity kept = new StateEntity(), removed = new StateEntity();
            int fired = 0;
            // The first callback counts how often the binding fires.
            StateEntityBinding binding = new StateEntityBinding(3, 0, child => fired++, null);
            controller.RegisterState(kept, binding);
            controller.RegisterState(removed, binding);
            controller.UnRegisterState(removed, binding);
            // Only the kept entity takes state 3, so exactly one firing shows the shared binding
            // stays registered for it.
            kept.State = 3;
            controller.Update();
            Assert.Equal(1, fired);
        }
    }
}
