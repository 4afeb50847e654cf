/*
 * Holds the saved score as one int. Being a struct, it is copied on assignment, and its default
 * score is zero.
 */
using FarseerPhysics.Dynamics;
using FreezeEverything.Actors;
using FreezeEverything.Actors.Enemies;
using FreezeEverything.Actors.Props;
using FreezeEverything.Game;
using FreezeEverything.Model;
using FreezeEverything.View;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
namespace FreezeEverything
{
    public struct SaveGameData
    {
        public int Score;
    }
}
