// Stand-in for the Mercury particle library, written for this project: not the real engine, only
// the members the game calls.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectMercury.Renderers
{
    /// <summary>
    /// Draws each particle as a plain square of the effect's Size and Colour, fading out with age.
    /// It draws into the given SpriteBatch and neither begins nor ends it: call RenderEffect between
    /// the caller's SpriteBatch.Begin and End, as the game's sprites do.
    /// </summary>
    public class SpriteBatchRenderer : Renderer
    {
        readonly SpriteBatch spriteBatch;

        // 1x1 white texture, shared by every renderer on the same device.
        static Texture2D pixel;

        public SpriteBatchRenderer(SpriteBatch spriteBatch)
        {
            this.spriteBatch = spriteBatch ?? throw new ArgumentNullException(nameof(spriteBatch));
        }

        public override void RenderEffect(ParticleEffect effect)
        {
            if (effect == null)
            {
                throw new ArgumentNullException(nameof(effect));
            }
            if (effect.Particles.Count == 0)
            {
                return;
            }

            GraphicsDevice device = spriteBatch.GraphicsDevice;
            if (pixel == null || pixel.IsDisposed || pixel.GraphicsDevice != device)
            {
                pixel = new Texture2D(device, 1, 1);
                pixel.SetData(new[] { Color.White });
            }

            float half = effect.Size / 2;
            foreach (Particle p in effect.Particles)
            {
                // BlendState.AlphaBlend is premultiplied, so scaling the whole colour fades it.
                float alpha = effect.Lifetime > 0 ? MathHelper.Clamp(1 - p.Age / effect.Lifetime, 0, 1) : 1;
                spriteBatch.Draw(pixel, new Vector2(p.Position.X - half, p.Position.Y - half), null,
                    effect.Colour * alpha, 0, Vector2.Zero, effect.Size, SpriteEffects.None, 0);
            }
        }
    }
}
