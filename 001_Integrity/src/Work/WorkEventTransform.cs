/*
 * Work event that moves a map component to NewMatrix only if the map accepts it there. Execute
 * recomputes the model bounding sphere from the origin sphere with the new matrix and registers
 * the component. On success the world matrix is replaced; otherwise the sphere is rebuilt from the
 * old world matrix and registered again, with a console message if even that fails. Success
 * reports the outcome after Execute.
 */
namespace Integrity.Work
{
    using System;
    using Microsoft.Xna.Framework;
    using Integrity.GameMap;
    using LibNoise.Xna;

    public class WorkEventTransform : WorkEvent
    {
        private Boolean success = false;

        public Boolean Success
        {
            get { return this.success; } 
        }

        public Microsoft.Xna.Framework.Matrix NewMatrix;
        public Map Map { get; set; }
        public MapComponent Component;

        public WorkEventTransform()
        {
        }

        public override void Execute(Yield yield)
        {
            MapComponentDescription mcd = (MapComponentDescription)this.Component.DescriptionContainer.WorkDescription;
            mcd.ModelBoundingSphere.Update(mcd.OriginBoundingSphere, ref this.NewMatrix);
            this.success = this.Map.Register(this.Component);
            if (this.success)
            {
                mcd.World = this.NewMatrix;
            }
            else
            {
                mcd.ModelBoundingSphere.Update(mcd.OriginBoundingSphere, ref mcd.World);
                if (!this.Map.Register(this.Component))
                {
                    String message = "Unable to register object on map.  " + mcd.World.Translation;
                    Console.WriteLine(message);
                }
            }
            base.Execute(yield);
        }
    }
}
