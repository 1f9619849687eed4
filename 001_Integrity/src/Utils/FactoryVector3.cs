/*
 * Pool of Vector3 values whose cache is filled on construction, with 100 entries unless another
 * size is given.
 */
namespace Integrity.Utils
{
    using Microsoft.Xna.Framework;

    public class FactoryVector3 : Factory<Vector3>
    {
        public FactoryVector3()
            : base(100)
        {
            this.PopulateCache();
        }

        public FactoryVector3(int cacheSize)
            : base(cacheSize)
        {
            this.PopulateCache();
        }

        protected override Vector3 Create()
        {
            return new Vector3();
        }
    }
}
