/*
 * Builds a five-sided polygon shaped like a capsule and hands it to PhysicsModel with the given
 * world, position and density. The second constructor's flag picks the mini builder, which first
 * raises width and height to set minimums. Both builders return the same outline, centred on the
 * origin.
 */
using System;
using System.Diagnostics;
using System.Linq;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FreezeEverything.Model {
    class CapsuleModel : PhysicsModel {
        public CapsuleModel(World physicsWorld, Vector2 position, float width, float height, float density)
            : base(physicsWorld, position, GetCapsuleVertices(width, height), density) {
        }

        /// <summary>
        /// With isMini false this does the same as the four-argument constructor.
        /// </summary>
        public CapsuleModel(World physicsWorld, Vector2 position, float width, float height, float density, bool isMini)
            : base(physicsWorld, position, (isMini ? GetMiniCapsuleVertices(width, height) : GetCapsuleVertices(width, height)), density) {
        }

        /// <summary>
        /// The outline has a flat full-width edge at +halfHeight and a point at (0, -halfHeight),
        /// with the two side corners on the pointed end pulled in by indentWidth on both axes.
        /// </summary>
        private static Vertices GetCapsuleVertices(float width, float height) {
            float halfWidth = width / 2;
            float halfHeight = height / 2;
            // This indent is a fixed world size, so it does not scale with width or height.
            float indentWidth = 0.03f;

            Vertices vertices = new Vertices {
                new Vector2(halfWidth - indentWidth, -halfHeight + indentWidth),
                new Vector2(halfWidth, halfHeight),
                new Vector2(-halfWidth, halfHeight),
                new Vector2(-halfWidth + indentWidth, -halfHeight + indentWidth),
                new Vector2(0, -halfHeight)
            };
            return vertices;
        }

        private static Vertices GetMiniCapsuleVertices(float width, float height) {
            // A width of 0.2 with height 0.3 becomes 0.35 x 0.5, giving the tip (0, -0.25) and
            // corners (±0.145, -0.22).
            width = Math.Max(width, 0.35f); // Error if width < 0.35
            height = Math.Max(height, 0.5f);  // Error if height < 0.5
            Debug.WriteLine(String.Format("Creating mini capsule with size {0} x {1}", width, height));
             
            float halfWidth = width / 2;
            float halfHeight = height / 2;
            float indentWidth = 0.03f;

            Vertices vertices = new Vertices {
                new Vector2(halfWidth - indentWidth, -halfHeight + indentWidth),
                new Vector2(halfWidth, halfHeight),
                new Vector2(-halfWidth, halfHeight),
                new Vector2(-halfWidth + indentWidth, -halfHeight + indentWidth),
                new Vector2(0, -halfHeight)
            };
            return vertices;
        }
    }
}
