/*
 * Base for objects that group components under one description, reaching the game through the
 * ScreenManager singleton.
 */
using Integrity.Screen;
using Microsoft.Xna.Framework;
using Integrity.Component;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Utils;
using Integrity.Noise;

namespace Integrity.Component
{
    public class IntegrityComponentCollection
    {
        public IntegrityDescription Description;

        public Game Game
        {
            get { return ScreenManager.Instance.Game; }
        }

        public IntegrityComponentCollection()
        {
        }

        public virtual void Initialize(IntegrityDescription d)
        {
            // Copies into the existing Description, so a subclass must create it in its
            // constructor before Initialize is called.
            Description.Copy(d);            
        }

        public virtual void AddChildren(IScreenService screenService)
        {
        }

        public virtual void RemoveChildren(IScreenService screenService)
        {
        }
    }
}
