/*
 * Supplies a fast approximate distance and builds screen-to-world rays. Distance sums the squared
 * differences and takes an approximate square root by reinterpreting the float's bits through
 * FloatUnion. CalculateScreenRay unprojects the screen point at depth 0 to get the ray origin.
 * Through CalculateFarPoint it unprojects the same point at the given depth, then normalizes the
 * difference between the two points as the direction.
 */
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Camera;

namespace Integrity.Utils
{
    public class GeometryHelper
    {
        private static FloatUnion fuInit = new FloatUnion(0f);

        public GeometryHelper() { }

        public static float Distance(Vector3 p1, Vector3 p2)
        {
            return Distance(ref p1, ref p2);
        }

        public static float Distance(ref Vector3 p1, ref Vector3 p2)
        {
            float dx = p2.X - p1.X;
            dx *= dx;
            float dy = p2.Y - p1.Y;
            dy *= dy;
            float dz = p2.Z - p1.Z;
            dz *= dz;
            // The struct is copied into a local, so ApproxSqrt changes the copy and the static
            // value stays zero.
            FloatUnion fu = fuInit;
            fu.x = dx + dy + dz;
            return fu.ApproxSqrt();
        }

        public static void CalculateScreenRay(CameraComponentDescription camera, Viewport viewport, ref Vector2 screenPos, float distance, out Ray ray)
        {
            Vector3 nearSource = Vector3.Zero;
            nearSource.X = screenPos.X;
            nearSource.Y = screenPos.Y;
            nearSource.Z = 0f;
            Vector3 nearPoint = viewport.Unproject(nearSource, camera.Projection, camera.View, Matrix.Identity);
            Vector3 farPoint = Vector3.Zero;
            CalculateFarPoint(camera, viewport, ref screenPos, distance, out farPoint);
            Vector3 direction = farPoint - nearPoint;
            direction.Normalize();
            ray.Position = nearPoint;
            ray.Direction = direction;
        }

        public static void CalculateFarPoint(CameraComponentDescription camera, Viewport viewport, ref Vector2 screenPos, float distance, out Vector3 farPoint)
        {
            Vector3 farSource = Vector3.Zero;
            farSource.X = screenPos.X;
            farSource.Y = screenPos.Y;
            // Unproject reads Z as depth, where 0 is the near plane and 1 the far plane.
            farSource.Z = distance;
            farPoint = viewport.Unproject(farSource, camera.Projection, camera.View, Matrix.Identity);
        }
    }
}

[StructLayout(LayoutKind.Explicit)]
public struct FloatUnion
{
    [FieldOffset(0)]
    public float x;
    [FieldOffset(0)]
    public int n;

    public FloatUnion(float x)
    {
        this.x = x;
        n = (int)x;
    }

    public float ApproxSqrt()
    {
        // Roughly halves the exponent. For 4.0 (0x40800000) the three steps give 0x40000000, then
        // 0x20000000, then 0x40000000, which is 2.0. An input of 0 yields a tiny positive value
        // rather than 0.
        n -= 1 << 23;
        n >>= 1;
        n += 1 << 29;
        return x;
    }
}
