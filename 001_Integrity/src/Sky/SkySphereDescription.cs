/*
 * Adds a saturation and a scale to the 3D draw description of the sky sphere, and copies both
 * after the base fields.
 */
using Integrity.Component;

namespace Integrity.Sky
{
    public class SkySphereDescription : DrawComponent3DDescription
    {
        public float Saturation = 0.5f;
        public float Scale = 17.58f;

        public override void Copy(IntegrityDescription id)
        {
            base.Copy(id);
            var skySphereDescription = (SkySphereDescription)id;
            Saturation = skySphereDescription.Saturation;
            Scale = skySphereDescription.Scale;
        }


    }
}
