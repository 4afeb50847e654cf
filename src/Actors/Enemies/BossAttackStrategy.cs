/*
 * Holds two lookup tables for a boss, filled once in the constructor and exposed as public mutable
 * fields. One maps each listed BossActivityState to a BossAttack built from a float and a
 * one-element Vector2 array. The other maps integer keys to ordered lists of those states. Every
 * state that appears in any pattern list also has an entry in the attacks table, so any pattern
 * entry can be used directly as a key into it. Nothing here chooses between entries; the tables
 * are plain data for whatever holds an instance.
 */
using FreezeEverything.Actors.Enemies;
using FreezeEverything.Actors.Projectiles;
using FreezeEverything.Model;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using FarseerPhysics.Dynamics;

namespace FreezeEverything.Actors.Enemies
{
    /// <summary>
    /// Has no members beyond the two dictionaries and the constructor that fills them; callers
    /// read, and may replace, the fields directly.
    /// </summary>
    class BossAttackStrategy
    {
        /// <summary>
        /// Keyed by state. Indexing with a state not listed below throws KeyNotFoundException,
        /// while TryGetValue returns false. Stunned, Frozen, Celebrate, Dead, Reappear and
        /// EatAttack have entries here but appear in no pattern list.
        /// </summary>
        public Dictionary<BossActivityState, BossAttack> attacks;
        /// <summary>
        /// Keys are not contiguous: 1 through 8, 20, 40, and 90 through 99 without 93. Indexing
        /// with 9, 93 or any other missing number throws KeyNotFoundException. Each list keeps its
        /// written order and keeps duplicates as separate entries, so Count includes them: list 1
        /// has 8 entries of which 3 are Idle, and list 20 has 10 entries of which 5 are Disappear.
        /// </summary>
        public Dictionary<int, List<BossActivityState>> AttackPatterns;

        /// <summary>
        /// Builds new dictionaries and lists on every call, so two instances share no collections
        /// and a change made through one does not show in the other.
        /// </summary>
        public BossAttackStrategy()
        {
            // Six states carry a non-zero vector: Run (1,0), Flying (0,2.5), ShoulderAttack
            // (10,0), StabDownAttack (6,0), MBisonAttack (14,0) and BlankaAttack (15,0.5). The
            // rest use zero. The float takes only the values 1, 2, 3 and 5. A state newly added to
            // any pattern list needs a matching entry here, or a lookup of that entry in this
            // table will throw.
            attacks = new Dictionary<BossActivityState, BossAttack>
            {
                { BossActivityState.Idle, new BossAttack(5f, new Vector2[] {Vector2.Zero }) },
                { BossActivityState.Stunned, new BossAttack(5f, new Vector2[]{new Vector2(0,0)}) },
                { BossActivityState.Run, new BossAttack(2f, new Vector2[]{new Vector2(1,0)}) },
                { BossActivityState.Flying, new BossAttack(5f, new Vector2[]{new Vector2(0, 2.5f)}) },
                { BossActivityState.Frozen, new BossAttack(3f, new Vector2[] {Vector2.Zero }) },
                { BossActivityState.Celebrate, new BossAttack(3f, new Vector2[] {Vector2.Zero }) },
                { BossActivityState.Dead, new BossAttack(1f, new Vector2[] {Vector2.Zero }) },
                { BossActivityState.Disappear, new BossAttack(1f, new Vector2[] {Vector2.Zero }) },
                { BossActivityState.Reappear, new BossAttack(1f, new Vector2[] {Vector2.Zero }) },
                { BossActivityState.AttractAttack, new BossAttack(3f, new Vector2[]{new Vector2(0,0), } ) },
                { BossActivityState.BlankaAttack, new BossAttack(3f, new Vector2[]{new Vector2(15, .5f)}  ) },
                { BossActivityState.EatAttack, new BossAttack(1f, new Vector2[]{new Vector2(0, 0)} ) },
                { BossActivityState.GrabAttack, new BossAttack(1f, new Vector2[]{new Vector2(0, 0)} ) },
                { BossActivityState.LaughingAttack, new BossAttack(2f, new Vector2[]{new Vector2(0, 0)} ) },
                { BossActivityState.MBisonAttack, new BossAttack(3f, new Vector2[]{new Vector2(14, 0)} ) },
                { BossActivityState.PitchForkThrowAttack, new BossAttack(1f, new Vector2[]{new Vector2(0, 0)} ) },
                { BossActivityState.PitchForkHitAttack, new BossAttack(3f, new Vector2[]{new Vector2(0, 0)} ) },
                { BossActivityState.ShoulderAttack, new BossAttack(3f, new Vector2[]{new Vector2(10,0)} ) },
                { BossActivityState.StabDownAttack, new BossAttack(2f, new Vector2[]{new Vector2(6, 0)} ) },
                { BossActivityState.ThrowFireAttack, new BossAttack(1f, new Vector2[]{new Vector2(0, 0)} ) }
            }; //Initializes attacks dictionary.
            // Keys 1 to 8 grow step by step. List 1 has Idle three times, then five attacks ending
            // in Disappear. List 2 keeps one Idle and adds Flying and StabDownAttack. List 3 adds
            // Run, and 4 equals 3. List 5 adds LaughingAttack. List 6 drops Idle and adds
            // MBisonAttack. List 7 adds ThrowFireAttack, and 8 equals 7. Key 20 repeats Disappear
            // five times, 40 brings in BlankaAttack, and keys 90 to 98 hold one state each. Key 99
            // is list 40 with LaughingAttack inserted before Flying.
            AttackPatterns = new Dictionary<int, List<BossActivityState>>
                {
                    { 1, new List<BossActivityState> {
                         BossActivityState.Idle,
                     BossActivityState.Idle,
                     BossActivityState.Idle,
                     BossActivityState.AttractAttack,
                     BossActivityState.ShoulderAttack,
                     BossActivityState.PitchForkThrowAttack,
                     BossActivityState.GrabAttack,
                     BossActivityState.Disappear
                    }
                },
                    { 2, new List<BossActivityState> {
                     BossActivityState.Idle,
                     BossActivityState.AttractAttack,
                     BossActivityState.ShoulderAttack,
                     BossActivityState.PitchForkThrowAttack,
                     BossActivityState.GrabAttack,
                     BossActivityState.Disappear,
                     BossActivityState.Flying,
                         BossActivityState.StabDownAttack
                    }
                },
                    { 3 , new List<BossActivityState> {
                     BossActivityState.Idle,
                     BossActivityState.AttractAttack,
                     BossActivityState.ShoulderAttack,
                     BossActivityState.PitchForkThrowAttack,
                     BossActivityState.GrabAttack,
                     BossActivityState.Disappear,
                     BossActivityState.Flying,
                         BossActivityState.StabDownAttack,
                     BossActivityState.Run
                    }
                },
                    { 4 , new List<BossActivityState> {
                     BossActivityState.Idle,
                     BossActivityState.AttractAttack,
                     BossActivityState.ShoulderAttack,
                     BossActivityState.PitchForkThrowAttack,
                     BossActivityState.GrabAttack,
                     BossActivityState.Disappear,
                     BossActivityState.Flying,
                         BossActivityState.StabDownAttack,
                     BossActivityState.Run
                    }
                },
                    { 5 , new List<BossActivityState> {
                     BossActivityState.Idle,
                     BossActivityState.AttractAttack,
                     BossActivityState.ShoulderAttack,
                     BossActivityState.PitchForkThrowAttack,
                     BossActivityState.GrabAttack,
                     BossActivityState.Disappear,
                     BossActivityState.Flying,
                         BossActivityState.StabDownAttack,
                     BossActivityState.Run,
                     BossActivityState.LaughingAttack
                    }
                },
                    { 6 , new List<BossActivityState> {
                     BossActivityState.AttractAttack,
                     BossActivityState.ShoulderAttack,
                     BossActivityState.PitchForkThrowAttack,
                     BossActivityState.GrabAttack,
                     BossActivityState.Disappear,
                     BossActivityState.Flying,
                         BossActivityState.StabDownAttack,
                     BossActivityState.Run,
                     BossActivityState.LaughingAttack,
                     BossActivityState.MBisonAttack
                    }
                },
                    { 7 , new List<BossActivityState> {
                     BossActivityState.AttractAttack,
                     BossActivityState.ShoulderAttack,
                     BossActivityState.PitchForkThrowAttack,
                     BossActivityState.GrabAttack,
                     BossActivityState.Disappear,
                     BossActivityState.Flying,
                         BossActivityState.StabDownAttack,
                     BossActivityState.Run,
                     BossActivityState.LaughingAttack,
                     BossActivityState.MBisonAttack,
                     BossActivityState.ThrowFireAttack
                    }
                },
                    { 8 , new List<BossActivityState> {
                     BossActivityState.AttractAttack,
                     BossActivityState.ShoulderAttack,
                     BossActivityState.PitchForkThrowAttack,
                     BossActivityState.GrabAttack,
                     BossActivityState.Disappear,
                     BossActivityState.Flying,
                         BossActivityState.StabDownAttack,
                     BossActivityState.Run,
                     BossActivityState.LaughingAttack,
                     BossActivityState.MBisonAttack,
                     BossActivityState.ThrowFireAttack
                    }
                },
                { 20, new List<BossActivityState>
                    {
                        BossActivityState.MBisonAttack,
                        BossActivityState.ThrowFireAttack,
                        BossActivityState.AttractAttack,
                        BossActivityState.Disappear,
                        BossActivityState.Disappear,
                        BossActivityState.Disappear,
                        BossActivityState.Disappear,
                        BossActivityState.Disappear,
                        BossActivityState.Flying,
                        BossActivityState.PitchForkThrowAttack,
                    }

                },
                    { 40, new List<BossActivityState>
                        {
                        BossActivityState.MBisonAttack,
                        BossActivityState.BlankaAttack,
                        BossActivityState.ShoulderAttack,
                        BossActivityState.ThrowFireAttack,
                        BossActivityState.AttractAttack,
                        BossActivityState.Disappear,
                        BossActivityState.Flying,
                        BossActivityState.PitchForkThrowAttack
                        }
                    },
                // Other options
                    { 90, new List<BossActivityState> { BossActivityState.Idle } },
                    { 91, new List<BossActivityState> { BossActivityState.PitchForkHitAttack } },
                    { 92, new List<BossActivityState> { BossActivityState.PitchForkThrowAttack } },
                    { 94, new List<BossActivityState> { BossActivityState.Flying } },
                    { 95, new List<BossActivityState> { BossActivityState.LaughingAttack } },
                    { 96, new List<BossActivityState> { BossActivityState.AttractAttack } },
                    { 97, new List<BossActivityState> { BossActivityState.Disappear } },
                    { 98, new List<BossActivityState> { BossActivityState.ThrowFireAttack } },
                    { 99, new List<BossActivityState> { BossActivityState.MBisonAttack,
                     BossActivityState.BlankaAttack,
                     BossActivityState.ShoulderAttack,
                     BossActivityState.ThrowFireAttack,
                     BossActivityState.AttractAttack,
                     BossActivityState.Disappear,
                     BossActivityState.LaughingAttack,
                     BossActivityState.Flying,
                     BossActivityState.PitchForkThrowAttack} }
                 
            };
        }
    }
}
