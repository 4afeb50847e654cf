using System.Linq;
using Microsoft.Xna.Framework;
using FreezeEverything.Game;

namespace FreezeEverything.Model
{
    /// <summary>
    /// The basic model with basic attributes and behaviors.
    /// 
    /// Positions use Cartesian coordinates.
    /// Positions and center are in level coordinates.
    /// Rotation is in degrees, clockwise from east.
    /// </summary>
    public abstract class AbstractModel : IModelable
    {
        private bool _activeInGame;
        private Vector2 _position;
        /// <summary>
        /// Bounds is stored independently and is not kept in step with Position or Size.
        /// </summary>
        private Rect _bounds;
        private float _rotation;
        private Vector2 _center;
        private Size _size;

        public AbstractModel()
        {
        }

        /// <summary>
        /// Starts false, unlike PhysicsModel, which sets it to true on construction.
        /// </summary>
        public virtual bool IsActiveInGame
        {
            get { return this._activeInGame; }
            set { this._activeInGame = value; }
        }

        /// <summary>
        /// The level coordinates of this entity.
        /// </summary>
        public virtual Vector2 Position
        {
            get { return this._position; }
            set { this._position = value; }
        }

        /// <summary>
        /// Describes a rectangular area that contains this entity.
        /// </summary>
        public virtual Rect Bounds
        {
            get { return this._bounds; }
            set { this._bounds = value; }
        }

        /// <summary>
        /// The clockwise rotation of the entity in degrees.
        /// </summary>
        public virtual float Rotation
        {
            get { return this._rotation; }
            set { this._rotation = value; }
        }


        /// <summary>
        /// The position inside this entity that is the position of the center of mass.
        /// 
        /// This coordinate is affected by rotation.
        /// </summary>
        public virtual Vector2 Center
        {
            get { return this._center; }
            set { this._center = value; }
        }


        /// <summary>
        /// The width and height of this entity in Cartesian space-independent units.
        /// </summary>
        public virtual Size Size
        {
            get { return this._size; }
            set { this._size = value; }
        }

        public virtual void HandleInput(InputState inputState)
        {
            // Noop
        }

        public virtual void Update(GameTime gameTime)
        {
            // Noop
        }
    }
}
