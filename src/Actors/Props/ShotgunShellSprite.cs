/*
 * Draws a spent shotgun shell casing at a fixed 0.85 scale with no fading, using the same
 * BulletCase texture for every shell. The model set through Model must be a ShotgunShell, or the
 * setter's cast throws.
 */
using System;
using FreezeEverything.View;
using FreezeEverything.Model;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace FreezeEverything.Actors.Props
{
    class ShotgunShellSprite : ModelSprite
    {
        Texture2D shellTexture;
        ShotgunShell shellModel;

        public ShotgunShellSprite(ContentManager contentManager, SpriteBatch spriteBatch)
            : base(contentManager, spriteBatch)
        {
            Depth = 0.1f;
        }

        public override IModelable Model
        {
            get
            {
                return shellModel;
            }
            set
            {
                shellModel = (ShotgunShell)value;
            }
        }

        public override void Load()
        {
            base.Load();

            // The format string has no placeholders, so String.Format returns the path unchanged.
            string shellFile = String.Format("Sprites/Player3/BulletCase");
            shellTexture = content.Load<Texture2D>(shellFile);
        }


        public override void Draw(GameTime gameTime)
        {

            // Full opacity, unlike the ice cube and enemy fragment sprites, which fade out near
            // the end of their lifetime.
            Color drawColor = Color.White;

            // Both rotation and placement pivot on pixel (23.5, 23.5) of the casing texture.
            Vector2 origin = new Vector2(23.5f);
            spriteBatch.Draw(shellTexture,
                             ScreenPosition,
                             null,
                             drawColor,
                             Model.Rotation,
                             origin,
                             .85f,
                             SpriteEffects.None,
                             Depth);
            

            base.Draw(gameTime);
        }
    }
}
