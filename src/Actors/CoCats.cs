/*
 * Names Farseer collision category bits and builds masks from them: CollidesWith ORs categories
 * together and Except clears bits, so a mask reads as wanted categories or as everything minus a
 * few.
 */
using System;
using FarseerPhysics.Dynamics;

namespace FreezeEverything.Actors
{
    static class CoCats
    {
        /// <summary>
        /// Int32.MaxValue sets bits 0 to 30, covering every CatN used here but not the top bit.
        /// </summary>
        public const Category Everything = (Category)Int32.MaxValue;
        public const Category Nothing = Category.None;
        public const Category Player = Category.Cat1;
        public const Category Enemy = Category.Cat2;
        public const Category Tiles = Category.Cat3;
        public const Category Fruits = Category.Cat4;
        public const Category PlayerAttacks = Category.Cat5;
        public const Category EnemyAttacks = Category.Cat6;
        public const Category GemsNStuff = Category.Cat7;
        public const Category PassThroughTiles = Category.Cat8;
        public const Category BigIce = Category.Cat9;
        /// <summary>
        /// Aliases share their target's bit, so masks cannot tell, say, Walls from Tiles.
        /// </summary>
        public const Category Walls = Tiles;
        public const Category Scenery = Tiles | PassThroughTiles;
        public const Category Interactive = Fruits;
        public const Category IceCube = GemsNStuff;
        public const Category Pitchfork = EnemyAttacks;
        /// <summary>
        /// What the enemies' shots hit, as the fireballs' masks give it: players and their attacks.
        /// </summary>
        public const Category Bullets = Player | PlayerAttacks;

        /// <summary>
        /// No arguments gives Nothing; CollidesWith(Player, Tiles) gives Cat1 | Cat3.
        /// </summary>
        public static Category CollidesWith(params Category[] cats)
        {
            Category result = Nothing;
            foreach (Category cat in cats)
            {
                result = result | cat;
            }
            return result;
        }

        /// <summary>
        /// Clears each exception's bits, so order is irrelevant; Everything.Except(Player) drops
        /// only Cat1.
        /// </summary>
        public static Category Except(this Category baseCategory, params Category[] exceptions)
        {
            foreach (Category exception in exceptions)
            {
                baseCategory = baseCategory & ~exception;
            }
            return baseCategory;
        }
    }
}
