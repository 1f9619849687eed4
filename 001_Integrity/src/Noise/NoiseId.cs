/*
 * Key describing a noise texture request by size, sampling bounds, module type and seamlessness,
 * with value equality over those fields.
 */
using System;
using LibNoise.Xna;

namespace Integrity.Noise
{
    public class NoiseId
    {
        public int Width;
        public int Height;
        public double Left = -1;
        public double Right = 1;
        public double Top = -1;
        public double Bottom = 1;
        public System.Type Type;
        public bool Seamless;
        /// <summary>
        /// CreatorBehavior is neither compared, hashed nor copied, so two ids can be equal while
        /// pointing at different creators.
        /// </summary>
        public MipMapCreatorBehavior CreatorBehavior;

        public NoiseId()
        {
        }
        public NoiseId(int w, int h, double l, double r, double to, double b, System.Type t, bool s)
        {
            Width = w;
            Height = h;
            Left = l; Right = r; Top = to; Bottom = b;
            Type = t;
            Seamless= s;
        }

        public override bool Equals(object obj)
        {
            NoiseId t = (NoiseId)obj;
            return (Width == t.Width) && (Height == t.Height) && (Left == t.Left) && (Right == t.Right) && (Top == t.Top) && (Bottom == t.Bottom) && (Type.Equals(t.Type)) && (Seamless == t.Seamless);
        }

        public void Copy(NoiseId id)
        {
            Width = id.Width;
            Height = id.Height;
            Left = id.Left; Right = id.Right; Top = id.Top; Bottom = id.Bottom;
            Type = id.Type;
            Seamless = id.Seamless;
        }

        public override int GetHashCode()
        {
            // Uses only Width, Height and the type name, so ids that differ only in bounds or
            // Seamless share a hash; equal ids still always hash alike. Example: 256 by 256 gives
            // 512 plus the name's hash.
            int code = Width + Height + Type.Name.GetHashCode();

            return code;
        }
    }
}
