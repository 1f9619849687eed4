/*
 * Description for 3D draw components holding a world matrix, which starts as the identity (a
 * translation by zero). Copy casts its argument and copies the matrix by value.
 */
namespace Integrity.Component
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Integrity.GameMap;
    using System.Xml.Serialization;

    public class DrawComponent3DDescription : IntegrityDescription
    {
        public Matrix World = Matrix.CreateTranslation(Vector3.Zero);

        public override void Copy(IntegrityDescription id)
        {
            base.Copy(id);
            DrawComponent3DDescription dc3d = (DrawComponent3DDescription)id;
            this.World = dc3d.World;
        }
    }
}
