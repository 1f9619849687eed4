/*
 * Pooled factory for components: New(id) takes an instance from the Factory cache and initializes
 * it with a description before handing it out, so recycled components arrive configured.
 */
using Integrity.Utils;
using Microsoft.Xna.Framework;

namespace Integrity.Component
{
    public abstract class ComponentFactory : Factory<IntegrityComponent>
    {
        public Game game;

        public ComponentFactory(Game g)
        {
            game = g;
        }

        /// <summary>
        /// count sets how many components the cache builds per batch and tops up to.
        /// </summary>
        public ComponentFactory(Game g, int count) : base(count)
        {
            game = g;
        }

        public virtual IntegrityComponent New(IntegrityDescription id)
        {
            IntegrityComponent ic = New();
            ic.Initialize(id);
            return ic;
        }
    }
}
