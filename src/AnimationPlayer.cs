using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FreezeEverything
{
    /// <summary>
    /// Controls playback of an Animation.
    /// </summary>
    struct AnimationPlayer
    {
        /// <summary>
        /// Gets the animation which is currently playing.
        /// </summary>
        public Animation Animation
        {
            get { return animation; }
        }
        /// <summary>
        /// AnimationPlayer is a struct, so copies advance separately. It must be kept in a field
        /// and used in place.
        /// </summary>
        Animation animation;

        /// <summary>
        /// Gets the scale of the animation.
        /// </summary>
        public float AnimationScale
        {
            get { return animationScale; }
            set { animationScale = value; }
        }
        float animationScale; 
        
        /// <summary>
        /// Gets the index of the current frame in the animation.
        /// </summary>
        public int FrameIndex
        {
            get { return frameIndex; }
        }
        int frameIndex;

        /// <summary>
        /// The amount of time in seconds that the current frame has been shown for.
        /// </summary>
        float time;


        /// <summary>
        /// Begins or continues playback of an animation.
        /// </summary>
        public void PlayAnimation(Animation animation)
        {
            // If this animation is already running, do not restart it.
            if (Animation == animation)
                return;

            // Start the new animation.
            this.animation = animation;
            // Restarts only when a different animation instance is passed in.
            this.frameIndex = 0;
            this.time = 0.0f;
        }


        /// <summary>
        /// Advances the time position and draws the current frame of the animation.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, float rotation, SpriteEffects spriteEffects, Color color, float depth)
        {
            // Zero scale, as in a default struct, is treated as 1. The frame is drawn at 0.85
            // times this scale.
            if (animationScale <= 0)
                animationScale = 1f;

            if (Animation == null)
                throw new NotSupportedException("No animation is currently playing.");

            // Frames are square, with side equal to the texture height, laid out left to right:
            // frame 3 of a 64-pixel-tall strip starts at x = 192.
            if (Animation.FrameCount == 0)
            {
                System.Console.WriteLine("Unable to display image as an animation.");
                return;
            }

            // Process passing time.
            time += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Catches up several frames after a long step: with FrameTime 0.25 and 0.6s pending,
            // it advances 2 frames and keeps 0.1s. Exactly FrameTime does not advance yet.
            while (time > Animation.FrameTime)
            {
                time -= Animation.FrameTime;

                // Advance the frame index; looping or clamping as appropriate.
                if (Animation.IsLooping)
                {
                    frameIndex = (frameIndex + 1) % Animation.FrameCount;
                }
                else
                {
                    // A non-looping animation holds on its last frame.
                    frameIndex = Math.Min(frameIndex + 1, Animation.FrameCount - 1);
                }
            }

            // Calculate the source rectangle of the current frame.
            var source = new Rectangle(FrameIndex * Animation.Texture.Height, 0, Animation.Texture.Height, Animation.Texture.Height);

            // Draw the current frame.
            spriteBatch.Draw(Animation.Texture, position, source, color, rotation, Animation.Offset * 0.85f, 0.85F * animationScale, spriteEffects, depth);
        }

        /// <summary>
        /// Draws the current frame of the animation at the provided location.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, float rotation, SpriteEffects spriteEffects, float depth)
        {
            // Untinted draw.
            Draw(gameTime, spriteBatch, position, rotation, spriteEffects, Color.White, depth);
        }
    }
}
