using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FreezeEverything.Game;

namespace FreezeEverything.Model
{
    /// <summary>
    /// A FixedPointModel is used to define a fixed position in space. Most notably used for camera bounds.
    /// </summary>
    class FixedPointModel : AbstractModel
    {
        public FixedPointModel(Vector2 position)
        {
            this.Position = position;
            // Zero size and zero-width bounds at the position make the model a single point.
            this.Size = FreezeEverything.Model.Size.Zero;
            this.Bounds = new Rect(0.0F, 0.0F, position);
            this.IsActiveInGame = true;
        }
    }
}
