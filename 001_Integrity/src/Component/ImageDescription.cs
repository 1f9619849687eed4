/*
 * Extends the 2D draw description with an image, given by content name or texture, and optional
 * effect settings: an effect name, one effect texture name and a two-component parameter.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Component;
using Integrity.AI;
using Integrity.Work;
using Integrity.Utils;
using Integrity.Screen;


namespace Integrity.Component
{
    public class ImageDescription : DrawComponent2DDescription
    {
        public string ImageName;
        public Texture2D Texture;
        public bool UseEffect;
        public string EffectName;
        public string EffectTextureName1;
        public Vector2 EffectParameterV2_1;
        public SetFloat SetEffectParameterX;

        public ImageDescription()
            : base()
        {
            // The delegate writes only the X component of EffectParameterV2_1 and leaves Y as it
            // was.
            SetEffectParameterX = new SetFloat(setEffectParemeterX);
        }

        public override void Copy(IntegrityDescription id)
        {
            // Base fields come first, then the image and effect fields; SetEffectParameterX is not
            // copied and stays bound to this instance.
            base.Copy(id);
            ImageDescription d2d = (ImageDescription)id;
            UseEffect = d2d.UseEffect;
            EffectName = d2d.EffectName;
            EffectTextureName1 = d2d.EffectTextureName1;
            EffectParameterV2_1 = d2d.EffectParameterV2_1;

            ImageName = d2d.ImageName;
            Texture = d2d.Texture;
        }

        void setEffectParemeterX(float x)
        {
            EffectParameterV2_1.X = x;
        }
    }
}
