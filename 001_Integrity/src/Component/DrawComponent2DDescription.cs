/*
 * Holds the 2D drawing state of a component (position, scale, colour, rotation and origin) and
 * exposes setter delegates bound to this instance, so other code can change single fields or
 * channels. Copy takes over only the plain fields, so each instance keeps its own delegates
 * pointing at itself.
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
    public class DrawComponent2DDescription : IntegrityDescription
    {
        public Vector2 Position;
        public Vector2 Scale = Vector2.One;
        public Color Color = Color.White;
        public float Rotation = 0.0f;
        public Vector2 Origin = Vector2.Zero;

        public SetV2 SetPosition;
        public SetV4 SetColor;
        public SetFloat SetAlpha;
        public SetFloat SetScale;
        public SetFloat SetBlue;
        public SetFloat SetRed;
        public SetFloat SetGreen;

        public DrawComponent2DDescription()
        {
            // Each delegate wraps a private method of this instance, so a holder of SetAlpha
            // changes this description's Color.A.
            SetPosition = new SetV2(setPosition);
            SetColor = new SetV4(setColor);
            SetAlpha = new SetFloat(setAlpha);
            SetScale = new SetFloat(setScale);
            SetBlue = new SetFloat(setBlue);
            SetRed = new SetFloat(setRed);
            SetGreen = new SetFloat(setGreen);
        }

        public override void Copy(IntegrityDescription id)
        {
            base.Copy(id);
            DrawComponent2DDescription d2d = (DrawComponent2DDescription)id;
            Position = d2d.Position;
            Scale = d2d.Scale;
            Color = d2d.Color;
            Rotation = d2d.Rotation;            
            Origin = d2d.Origin;
        }

        void setPosition(ref Vector2 pos)
        {
            Position = pos;
        }

        void setColor(ref Vector4 c)
        {
            // Expects components from 0 to 1 and scales them to bytes, truncating, so 0.5 gives
            // 127.
            this.Color.R = (byte)(c.X * 255f);
            Color.G = (byte)(c.Y * 255f);
            Color.B = (byte)(c.Z * 255f);
            Color.A = (byte)(c.W * 255f);
        }

        void setAlpha(float f)
        {
            // Unlike SetColor, the single-channel setters take 0 to 255 directly and truncate
            // fractions, so 200.7 becomes 200.
            Color.A = (byte)f;
        }

        void setBlue(float b)
        {
            Color.B = (byte)b;
        }
        void setRed(float r)
        {
            Color.R = (byte)r;
        }
        void setGreen(float g)
        {
            Color.G = (byte)g;
        }
        void setScale(float sc)
        {
            // One value serves both axes, so 2 gives a scale of (2, 2).
            Scale.X = sc;
            Scale.Y = sc;
        }
    }
}
