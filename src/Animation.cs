/*
 * Describes a sprite-sheet animation laid out as a horizontal strip of square frames. The texture
 * height gives the frame size, and the frame count is how many such squares fit across the width.
 * The constructors differ only in how they compute the draw offset: either the centre of one
 * frame, or a point that lines up the bottom of a physics model with the sprite. All of them end
 * in the four-argument constructor, which rejects a texture with zero frames.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FreezeEverything.Game;

namespace FreezeEverything
{
    internal class Animation
    {
        private Texture2D texture;
        private float frameTime;
        private bool isLooping;

        public Texture2D Texture
        {
            get { return texture; }
        }

        public float FrameTime
        {
            get { return frameTime; }
        }

        public bool IsLooping
        {
            get { return isLooping; }
        }
        public int FrameCount
        {
            // Integer division drops any leftover columns; for example, a 200 by 64 strip gives 3
            // frames.
            get { return this.Texture.Width / FrameWidth; }
        }

        public int FrameWidth
        {
            get
            {
                // Assume square frames.
                return Texture.Height;
            }
        }

        public int FrameHeight
        {
            get
            {
                return Texture.Height;
            }
        }

        Vector2 offset;
        public Vector2 Offset
        {
            get { return offset; }
            set { this.offset = value; }
        }

        public Animation(Texture2D texture, float frameTime, bool isLooping) 
            : this( texture, frameTime, isLooping, new Vector2(texture.Height / 2, texture.Height / 2) ) { }

        /// <summary>
        /// modelWidth is accepted, but the sprite width passed on is the texture height, which is
        /// the frame width.
        /// </summary>
        public Animation(Texture2D texture, float frameTime, bool isLooping, 
                        float modelWidth, float modelHeight) 
            : this( texture, frameTime, isLooping, 
                    GetOffsetForBottomCenter(texture.Height, texture.Height, modelHeight)) { }

        public Animation(Texture2D texture, float frameTime, bool isLooping, 
                        float modelWidth, float modelHeight, float offsetScale ) 
            : this( texture, frameTime, isLooping, 
                    GetOffsetForBottomCenter(texture.Height, texture.Height, modelHeight, offsetScale)) { }

        public Animation(Texture2D texture, float frameTime, bool isLooping, Vector2 offset)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
            this.Offset = offset;

            // A strip narrower than it is tall gives 0 frames and is rejected here, so every
            // constructed animation has at least one frame.
            if (FrameCount <= 0)
            {
                throw new ArgumentException( "Cannot create this animation because " +
                                             "0 frames were detected.  Make sure the frame width and height " +
                                             "are equal.");
            }
        }

        public static Vector2 GetOffsetForBottomCenter(
                                                float spriteWidth,
                                                float spriteHeight,
                                                float modelHeight,
                                                float offsetScale = 1.0f)
        {
            // X is half the sprite width, and Y is the sprite height minus half the model height
            // in pixels, so the origin sits half a model above the frame's bottom edge; both are
            // then scaled by offsetScale. For example, a 64-pixel frame with a half-height that
            // converts to 16 pixels gives (32, 48).
            return new Vector2((spriteWidth / 2) * offsetScale,
                               (spriteHeight-ScreenConverter.UnitsToPixels(modelHeight/2)) * offsetScale);
        }

    }
}
