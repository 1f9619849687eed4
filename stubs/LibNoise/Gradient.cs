// Replacement for the LibNoise.Xna library (not served by any registry): a colour ramp that maps
// a noise value (-1..1) to a colour, blending between its points.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LibNoise.Xna
{
    public class Gradient
    {
        readonly List<KeyValuePair<double, Color>> points = new List<KeyValuePair<double, Color>>();

        public Gradient(params KeyValuePair<double, Color>[] points)
        {
            this.points.AddRange(points);
            this.points.Sort((a, b) => a.Key.CompareTo(b.Key));
        }

        public Color this[double value]
        {
            get
            {
                if (value <= points[0].Key) return points[0].Value;
                for (int i = 1; i < points.Count; i++)
                {
                    if (value <= points[i].Key)
                    {
                        KeyValuePair<double, Color> a = points[i - 1], b = points[i];
                        return Color.Lerp(a.Value, b.Value, (float)((value - a.Key) / (b.Key - a.Key)));
                    }
                }
                return points[points.Count - 1].Value;
            }
        }
    }
}
