/*
 * Maps each game sound event to the name of its sound effect asset. The Sounds enum names the
 * events, and the static constructor fills SoundFileNames with one entry per enum member before
 * any member of SoundList is first used. Callers can therefore look a sound up by enum value
 * rather than by string. The table is built in a local dictionary and published to the field in
 * one assignment at the end.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace FreezeEverything.Game
{
    public static class SoundList
    {
        /// <summary>
        /// Members carry no explicit values, so they are numbered 0 to 38 in declaration order.
        /// Inserting one in the middle renumbers everything after it, which matters to any code
        /// that stores or casts the numeric value.
        /// </summary>
        public enum Sounds : int{
            EskoOrGlaciThrowsAFishOrCupcake,
            PlayerPunchesAEnemy,
            EskoAndGlaciFreezeBlastSound,
            EnemyOrKingGhostBaddieIsFrozenByEskoOrGlaci,
            PlayerCracksAIceBlock_IceBlockBreaks,
            PlayersJump,
            PlayersJumpAlt1,
            PlayerEarnsExtraLife_MenuSelectionNoise,
            PlayersCollectAGemOrFernieFindsGold,
            PlayerIsPoweredUpOnBlueIceCrystal,
            PlayersAreOnFireFromRedCrystal,
            PlayersGrabFood,
            PlayersMakeItToExitAndWhenLevelIsClearedInMFE,
            PlayerFallsOffScreen,
            PlayerIsKilledWhenFinalPlayerIsKilled,
            EnemiesAndKingBaddieAreHitByAFishOrFerniesKnife_MenuUpDownNoise,
            FernieThrowsHisKnifeAndWhenHePicksItUp,
            AfterFernieShootsGun,
            FernieShootsGun,
            YouKillABaddie,
            BaddiesAreAliveInTheLevel,
            BaddieBadIsREALLYCLOSEToYou_WhenBaddieIsStunned_KingBaddieStunned,
            KingGhostBaddieDeerBossBigFireBall,
            KingGhostBaddieDeerBossSmallFireBalls,
            KingGhostBaddieDeerBossFlyDownAttack,
            KingGhostBaddieDeerBossMBisonAttack_ShoulderAttack,
            KingGhostBaddieDeerBossBlankaCannonBallAttack,
            KingGhostBaddieDeerBossDisappear_ReAppear,
            KingGhostBaddieDeerBossEating,
            KingGhostBaddieDeerBossThrow,
            KingGhostBaddiePitchForkThrow,
            KingGhostBaddiePitchForkHit,
            KingGhostBaddieDeerBossKilledNoise,
            DeerBossRandomNoise1,
            DeerBossRandomNoise2,
            DeerBossDamageNoise,
            BaddieFallsandSplats,
            KingGhostBaddieDeerBossAttractAttack,
            /// <summary>
            /// A member added here also needs an entry in the static constructor; otherwise
            /// indexing SoundFileNames with it throws KeyNotFoundException.
            /// </summary>
            KingGhostBaddieDeerBossLaughingAttack

        };




        //maps each sound to the asset name of its sound effect

        public static Dictionary<Sounds, string> SoundFileNames;


    
        /// <summary>
        /// Runs once, before SoundList is first touched, so SoundFileNames is never read before it
        /// is filled.
        /// </summary>
        static SoundList()
        {
                // Built locally and assigned at the end, so SoundFileNames stays null unless every
                // Add succeeds.
                Dictionary<Sounds, string> temp = new Dictionary<Sounds,string>();

                // Add throws on a duplicate key, and an exception here makes SoundList fail to
                // initialize, so each enum member must appear exactly once. The asset names from
                // here on run Sound5 to Sound41 in enum order.
                temp.Add(Sounds.EskoOrGlaciThrowsAFishOrCupcake, "Sound5");
                temp.Add(Sounds.PlayerPunchesAEnemy, "Sound6");
                temp.Add(Sounds.EskoAndGlaciFreezeBlastSound, "Sound7");
                temp.Add(Sounds.EnemyOrKingGhostBaddieIsFrozenByEskoOrGlaci, "Sound8");
                temp.Add(Sounds.PlayerCracksAIceBlock_IceBlockBreaks, "Sound9");
                temp.Add(Sounds.PlayersJump, "Sound10");
                temp.Add(Sounds.PlayersJumpAlt1, "Sound11");
                temp.Add(Sounds.PlayerEarnsExtraLife_MenuSelectionNoise, "Sound12");
                temp.Add(Sounds.PlayersCollectAGemOrFernieFindsGold, "Sound13");
                temp.Add(Sounds.PlayerIsPoweredUpOnBlueIceCrystal, "Sound14");
                temp.Add(Sounds.PlayersAreOnFireFromRedCrystal, "Sound15");
                temp.Add(Sounds.PlayersGrabFood, "Sound16");
                temp.Add(Sounds.PlayersMakeItToExitAndWhenLevelIsClearedInMFE, "Sound17");
                temp.Add(Sounds.PlayerFallsOffScreen, "Sound18");
                temp.Add(Sounds.PlayerIsKilledWhenFinalPlayerIsKilled, "Sound19");
                temp.Add(Sounds.EnemiesAndKingBaddieAreHitByAFishOrFerniesKnife_MenuUpDownNoise, "Sound20");
                temp.Add(Sounds.FernieThrowsHisKnifeAndWhenHePicksItUp, "Sound21");
                temp.Add(Sounds.AfterFernieShootsGun, "Sound22");
                temp.Add(Sounds.FernieShootsGun, "Sound23");
                temp.Add(Sounds.YouKillABaddie, "Sound24");
                temp.Add(Sounds.BaddiesAreAliveInTheLevel, "Sound25");
                temp.Add(Sounds.BaddieBadIsREALLYCLOSEToYou_WhenBaddieIsStunned_KingBaddieStunned, "Sound26");
                temp.Add(Sounds.KingGhostBaddieDeerBossBigFireBall, "Sound27");
                temp.Add(Sounds.KingGhostBaddieDeerBossSmallFireBalls, "Sound28");
                temp.Add(Sounds.KingGhostBaddieDeerBossFlyDownAttack, "Sound29");
                temp.Add(Sounds.KingGhostBaddieDeerBossMBisonAttack_ShoulderAttack, "Sound30");
                temp.Add(Sounds.KingGhostBaddieDeerBossBlankaCannonBallAttack, "Sound31");
                temp.Add(Sounds.KingGhostBaddieDeerBossDisappear_ReAppear, "Sound32");
                temp.Add(Sounds.KingGhostBaddieDeerBossEating, "Sound33");
                temp.Add(Sounds.KingGhostBaddieDeerBossThrow, "Sound34");
                temp.Add(Sounds.KingGhostBaddiePitchForkThrow, "Sound35");
                temp.Add(Sounds.KingGhostBaddiePitchForkHit, "Sound36");
                temp.Add(Sounds.KingGhostBaddieDeerBossKilledNoise, "Sound37");
                temp.Add(Sounds.DeerBossRandomNoise1, "Sound38");
                temp.Add(Sounds.DeerBossRandomNoise2, "Sound39");
                temp.Add(Sounds.DeerBossDamageNoise, "Sound40");
                temp.Add(Sounds.BaddieFallsandSplats, "Sound41");
                // The last two entries break the SoundN pattern, so asset names cannot be derived
                // from enum position and must each be listed.
                temp.Add(Sounds.KingGhostBaddieDeerBossAttractAttack, "KBSFX13");
                temp.Add(Sounds.KingGhostBaddieDeerBossLaughingAttack, "BossLaughing");

                // The field is public and not readonly, so this assignment sets only its initial
                // contents; other code can still replace the dictionary or change its entries.
                SoundFileNames = temp;
        }
    }
}
