using System;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.DebugViews
{
    public class DebugMaterial
    {
        /// <summary>
        /// Defaults are white, depth 0 and scale 1, whatever the type.
        /// </summary>
        public DebugMaterial(MaterialType type)
        {
            Color = Color.White;
            Depth = 0;
            Type = type;
            Scale = 1;

            // Only Face materials start with CenterOnBody false; every other type starts centred
            // on the body. The public setter can still change it afterwards.
            switch (type)
            {
                case MaterialType.Face:
                    CenterOnBody = false;
                    break;
                default:
                    CenterOnBody = true;
                    break;
            }
        }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>The color of the material</value>
        public Color Color { get; set; }

        /// <summary>
        /// Gets or sets the depth.
        /// </summary>
        /// <value>The depth of the material.</value>
        public float Depth { get; set; }

        /// <summary>
        /// Gets the type of the material to create.
        /// </summary>
        /// <value>The type of the material.</value>
        public MaterialType Type { get; private set; }
        public bool CenterOnBody { get; set; }
        public float Scale { get; set; }
    }
}
