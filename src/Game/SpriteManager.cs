/*
 * Loads the game's textures, songs and sound effects into XNA content managers, and plays sound
 * effects from caches filled during loading. SetContent must run before LoadEverything, which
 * reads the static content field; the other loaders take a content manager argument instead.
 * Texture loads keep nothing themselves and rely on the manager caching each asset by name. Songs
 * land in public fields, and each sound effect is stored twice, as the loaded effect and as one
 * reusable instance. Tracked sounds collect in a list until UnloadTempSounds stops and disposes
 * them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Linq.Expressions;

namespace FreezeEverything.Game
{
    internal static class SpriteManager
    {
        /// <summary>
        /// Filled by loadMusicList and replaced on each call; they stay null until some loader has
        /// run.
        /// </summary>
        public static Song LevelMusic;
        public static Song BossMusic;
        public static Song BonusMusic;
        public static Song CreditMusic;

        /// <summary>
        /// Created only by SetContent; a second call replaces it, and assets loaded through the old
        /// manager are not cached in the new one.
        /// </summary>
        private static ContentManager content;
        public static ContentManager ContentManager { get { return content; } }

        /// <summary>
        /// Loaded by every loader method, before the set-specific and player lists.
        /// </summary>
        private static readonly List<string> globalSprites = new List<string>
        {
            // Monster Files
            "Sprites/IceCube/Cube1", "Sprites/IceCube/Cube2", 
            "Sprites/IceCube/Cube3", "Sprites/IceCube/Cube4", 
            "Sprites/IceCube/Cube5",
            "Sprites/MonsterA/Break", "Sprites/MonsterA/Die", 
            "Sprites/MonsterA/Froze", "Sprites/MonsterA/FrozeMelt", 
            "Sprites/MonsterA/HalfDisShot", "Sprites/MonsterA/Idle", 
            "Sprites/MonsterA/LongDisShot", "Sprites/MonsterA/Run", 
            "Sprites/MonsterA/Squashed", "Sprites/MonsterA/Stun",
            
            "Sprites/MonsterA/PointBlankBaddie/Arm2BB",
            "Sprites/MonsterA/PointBlankBaddie/TorsoBB",
            "Sprites/MonsterA/PointBlankBaddie/TailBB",
            "Sprites/MonsterA/PointBlankBaddie/HeadBB",
            "Sprites/MonsterA/PointBlankBaddie/Leg1BB",
            "Sprites/MonsterA/PointBlankBaddie/Leg2BB",
            "Sprites/MonsterA/PointBlankBaddie/Arm1BB",
            
            "Sprites/MonsterB/Break", "Sprites/MonsterB/Die", 
            "Sprites/MonsterB/Froze", "Sprites/MonsterB/FrozeMelt", 
            "Sprites/MonsterB/HalfDisShot", "Sprites/MonsterB/Idle", 
            "Sprites/MonsterB/LongDisShot", "Sprites/MonsterB/Run", 
            "Sprites/MonsterB/Squashed", "Sprites/MonsterB/Stun",
            
            "Sprites/MonsterB/PointBlankBaddie/Arm2BB",
            "Sprites/MonsterB/PointBlankBaddie/TorsoBB",
            "Sprites/MonsterB/PointBlankBaddie/TailBB",
            "Sprites/MonsterB/PointBlankBaddie/HeadBB",
            "Sprites/MonsterB/PointBlankBaddie/Leg1BB",
            "Sprites/MonsterB/PointBlankBaddie/Leg2BB",
            "Sprites/MonsterB/PointBlankBaddie/Arm1BB",
            
            "Sprites/MonsterC/Break", "Sprites/MonsterC/Die", 
            "Sprites/MonsterC/Froze", "Sprites/MonsterC/FrozeMelt", 
            "Sprites/MonsterC/HalfDisShot", "Sprites/MonsterC/Idle", 
            "Sprites/MonsterC/LongDisShot", "Sprites/MonsterC/Run", 
            "Sprites/MonsterC/Squashed", "Sprites/MonsterC/Stun",
            
            "Sprites/MonsterC/PointBlankBaddie/Arm2BB",
            "Sprites/MonsterC/PointBlankBaddie/TorsoBB",
            "Sprites/MonsterC/PointBlankBaddie/TailBB",
            "Sprites/MonsterC/PointBlankBaddie/HeadBB",
            "Sprites/MonsterC/PointBlankBaddie/Leg1BB",
            "Sprites/MonsterC/PointBlankBaddie/Leg2BB",
            "Sprites/MonsterC/PointBlankBaddie/Arm1BB",
            
            "Sprites/MonsterD/Break", "Sprites/MonsterD/Die", 
            "Sprites/MonsterD/Froze", "Sprites/MonsterD/FrozeMelt", 
            "Sprites/MonsterD/HalfDisShot", "Sprites/MonsterD/Idle", 
            "Sprites/MonsterD/LongDisShot", "Sprites/MonsterD/Run", 
            "Sprites/MonsterD/Squashed", "Sprites/MonsterD/Stun",
            
            "Sprites/MonsterD/PointBlankBaddie/Arm2BB",
            "Sprites/MonsterD/PointBlankBaddie/TorsoBB",
            "Sprites/MonsterD/PointBlankBaddie/TailBB",
            "Sprites/MonsterD/PointBlankBaddie/HeadBB",
            "Sprites/MonsterD/PointBlankBaddie/Leg1BB",
            "Sprites/MonsterD/PointBlankBaddie/Leg2BB",
            "Sprites/MonsterD/PointBlankBaddie/Arm1BB",

            // Basic Game Files
            "Sprites/1Up", "Sprites/BlockLone", "Sprites/CooCoo", "Sprites/Gem", 
            "Sprites/Gold", "Sprites/Gold", "Sprites/LoneBreak"
        };

        private static readonly List<string> bossLevelList = new List<string>
        {
            "Backgrounds/LevKingBaddieBG", "Tiles/Mblockx", "Tiles/Pipe", "Tiles/Mblock" 
        };

        /// <summary>
        /// Filled by loadSoundList with Dictionary.Add, which throws ArgumentException on a key
        /// already present. Neither dictionary is ever cleared, so a second loadSoundList call, and
        /// with it a second run of any loader, throws on the first repeated key.
        /// </summary>
        private static readonly Dictionary<SoundList.Sounds, SoundEffect> soundCache 
            = new Dictionary<SoundList.Sounds, SoundEffect>();
        /// <summary>
        /// One pre-created instance per sound, reused by untracked PlaySound calls while it is not
        /// playing.
        /// </summary>
        private static readonly Dictionary<SoundList.Sounds, SoundEffectInstance> soundInstanceCache 
            = new Dictionary<SoundList.Sounds, SoundEffectInstance>();
        /// <summary>
        /// Holds every instance handed out by a tracked PlaySound call until UnloadTempSounds
        /// disposes them.
        /// </summary>
        private static List<SoundEffectInstance> trackedSounds = new List<SoundEffectInstance>();

        /// <summary>
        /// Asset names given to this manager resolve under the Content root directory, so a name
        /// such as "Sounds/X" loads from Content/Sounds/X.
        /// </summary>
        public static void SetContent(GameServiceContainer gsc)
        {
            content = new ContentManager(gsc, "Content");
        }

        /// <summary>
        /// Fire-and-forget form: the instance is neither tracked nor returned.
        /// </summary>
        public static void PlaySound(SoundList.Sounds sound)
        {
            PlaySound(sound, false);
        }

        /// <summary>
        /// Both dictionary lookups throw KeyNotFoundException for a sound that loadSoundList has
        /// not loaded. If the same sound is requested twice in quick succession, the first call
        /// starts the cached instance and the second, finding it Playing, starts a fresh instance,
        /// so both are heard together.
        /// </summary>
        public static SoundEffectInstance PlaySound(SoundList.Sounds sound, bool withTracking)
        {
            SoundEffectInstance instance = soundInstanceCache[sound];
            if(withTracking || instance.State == SoundState.Playing)
            {
                // The cached instance is busy, or the sound is tracked and will be disposed by
                // UnloadTempSounds, so a fresh instance lets the same sound overlap itself instead
                // of restarting.
                instance = soundCache[sound].CreateInstance();
                instance.IsLooped = false;
                instance.Play();
            }
            else
            {
                // Reached only when the call is untracked and the cached instance is not Playing,
                // so that instance is started again.
                instance.Play();
            }
            // A tracked call always takes the fresh-instance branch above, so the cached instance
            // is never added here and stays usable after UnloadTempSounds.
            if (withTracking)
                trackedSounds.Add(instance);
            // When tracking, this is the fresh instance; otherwise it is whichever instance was
            // played.
            return instance;
        }

        #region Loading Functions

        /// <summary>
        /// The loaded textures are discarded here; the call only fills the manager's cache, so
        /// later Load calls with the same name return the texture already loaded.
        /// </summary>
        private static void loadSpriteList(ContentManager content, List<string> spriteList)
        {
            foreach (string filename in spriteList)
            {
                // A missing asset throws ContentLoadException here, which stops the rest of this
                // list and the loader that called it.
                content.Load<Texture2D>(filename);
            }
        }

        /// <summary>
        /// Each call reassigns all four song fields from the given manager, so the last loader run
        /// decides which manager the songs come from.
        /// </summary>
        private static void loadMusicList(ContentManager content)
        {
            BossMusic = content.Load<Song>("Sounds/BossMusic");
            BonusMusic = content.Load <Song>("Sounds/BonusLevelM");
            LevelMusic = content.Load<Song>("Sounds/Music");
            CreditMusic = content.Load<Song>("Sounds/CreditsMusic");
        }

        /// <summary>
        /// Loads each listed effect from the Sounds folder, caches it under its key, and
        /// pre-creates its reusable instance.
        /// </summary>
        private static void loadSoundList(ContentManager content, Dictionary<SoundList.Sounds, string> soundList)
        {
            //have to iterate since we dont have intelligent dictionary merging
            foreach (KeyValuePair<SoundList.Sounds, string> pair in soundList)
            {
                string soundPath = "Sounds/" + pair.Value;
                var sound = content.Load<SoundEffect>(soundPath);
                soundCache.Add(pair.Key, sound);

                // Created once at load time so that an untracked PlaySound can replay it without
                // allocating a new instance.
                var instance = sound.CreateInstance();
                instance.IsLooped = false;
                instance.Stop();//catch this now so we won't need to check any time we play a sound
                soundInstanceCache.Add(pair.Key, instance);
            }
        }

        #endregion Loading Functions

        #region Game State Manager Functions
        #region List of Sprites

        /// <summary>
        /// Loaded by LoadEverything, LoadFreezeEverything and LoadMoreFreezeEverything.
        /// </summary>
        private static readonly List<string> eskoSpritesList = new List<string>
        {
            "Sprites/Player/Attack", "Sprites/Player/PunchDown", "Sprites/Player/Blast", "Sprites/Player/Burn", 
            "Sprites/Player/Celebrate", "Sprites/Player/Crack", "Sprites/Player/Die", "Sprites/Player/Fish", 
            "Sprites/Player/FishRot", "Sprites/Player/Freeze", "Sprites/Player/Idle", "Sprites/Player/Jump", 
            "Sprites/Player/LivesHead", "Sprites/Player/OnFireJump", "Sprites/Player/Pole", 
            "Sprites/Player/Power", "Sprites/Player/PowerUpJump", "Sprites/Player/ReVive", "Sprites/Player/Run"
        };

        /// <summary>
        /// Loaded by LoadEverything and LoadMoreFreezeEverything.
        /// </summary>
        private static readonly List<string> glacieSpritesList = new List<string>
        {
            "Sprites/Player2/Blast", "Sprites/Player2/PunchDown", "Sprites/Player2/Burn", "Sprites/Player2/Celebrate", "Sprites/Player2/Die", 
            "Sprites/Player2/Fish", "Sprites/Player2/FishRot", "Sprites/Player2/Freeze", "Sprites/Player2/Idle", 
            "Sprites/Player2/Jump", "Sprites/Player2/LivesHead", "Sprites/Player2/OnFireJump", "Sprites/Player2/Power", 
            "Sprites/Player2/PowerUpJump", "Sprites/Player2/Run", "Sprites/Player2/Attack", "Sprites/Player2/Crack", 
            "Sprites/Player2/ReVive", "Sprites/Player2/Pole"
        };

        /// <summary>
        /// Loaded by LoadEverything and LoadShootEverything.
        /// </summary>
        private static readonly List<string> fernieSpritesList = new List<string>
        {       
            "Sprites/Player3/Attack", "Sprites/Player3/BulletCase", "Sprites/Player3/Burn", "Sprites/Player3/Celebrate", 
            "Sprites/Player3/Die", "Sprites/Player3/Fish", "Sprites/Player3/FishRot", "Sprites/Player3/Freeze", 
            "Sprites/Player3/Idle", "Sprites/Player3/Jump", "Sprites/Player3/LivesHead", "Sprites/Player3/OnFireJump", 
            "Sprites/Player3/Pole", "Sprites/Player3/Power", "Sprites/Player3/PowerUpJump", "Sprites/Player3/Run", "Sprites/Player3/ReVive" 
        };

        //Files every level with freeze everything abilities must have loaded to display correctly.
        private static readonly List<string> freezeEverythingSprites = new List<string>
        {
            "Sprites/Boss/AttractAttackK", "Sprites/Boss/AuraPitchForkK", "Sprites/Boss/CelebrateK",
            "Sprites/Boss/DamagedFrozenK", "Sprites/Boss/DeathK", "Sprites/Boss/DisappearK","Sprites/Boss/EatAttackK",
            "Sprites/Boss/FishEyedHurtK", "Sprites/Boss/FreezedK", "Sprites/Boss/FrozenK", "Sprites/Boss/FrozenMeltK", 
            "Sprites/Boss/GrabAttackK", "Sprites/Boss/LaughingAttackK", "Sprites/Boss/PitchFork MidAttackK", "Sprites/Boss/PitchForkK", 
            "Sprites/Boss/ProtectiveFlameK", "Sprites/Boss/ReappearK", "Sprites/Boss/StabDownAttackK", "Sprites/Boss/ThrowK",
            "Sprites/Boss/BigFireBallK", "Sprites/Boss/RunK", "Sprites/Boss/FlyingK", "Sprites/Boss/M.BisonAttackK",
            "Sprites/Boss/BlankaAttackK", "Sprites/Boss/SmallFireBallsK", "Sprites/Boss/SmallFireBallsFadeK",
            "Sprites/Boss/ShoulderAttack LongAttackK", "Sprites/Boss/IdleK",      
            "Sprites/Fruits/Banana", "Sprites/Fruits/Cherry", "Sprites/Fruits/Grapes","Sprites/Fruits/GreenApple", 
            "Sprites/Fruits/Peach","Sprites/Fruits/Pear",  "Sprites/Fruits/RedApple"    
        };

        /// <summary>
        /// Paired in LoadMoreFreezeEverything with both the Sprites/Player and the Sprites/Player2
        /// lists.
        /// </summary>
        private static readonly List<string> moreFreezeEverythingSprites = new List<string>
        {
            "Sprites/GhostBaddie/AttractAttackGB", "Sprites/GhostBaddie/AuraPitchForkGB", "Sprites/GhostBaddie/BigFireBallGB",
            "Sprites/GhostBaddie/BlankaAttackGB", "Sprites/GhostBaddie/CelebrateGB", "Sprites/GhostBaddie/DamagedFrozenGB", 
            "Sprites/GhostBaddie/DeathGB", "Sprites/GhostBaddie/DisappearGB", "Sprites/GhostBaddie/EatAttackGB", 
            "Sprites/GhostBaddie/FishEyedHurtGB", "Sprites/GhostBaddie/FlyingGB", "Sprites/GhostBaddie/FreezedGB", 
            "Sprites/GhostBaddie/FrozenGB", "Sprites/GhostBaddie/FrozenMeltGB", "Sprites/GhostBaddie/GrabAttackGB", 
            "Sprites/GhostBaddie/IdleGB", "Sprites/GhostBaddie/LaughingAttackGB", "Sprites/GhostBaddie/M.BisonAttackGB", 
            "Sprites/GhostBaddie/PitchFork MidAttackGB", "Sprites/GhostBaddie/PitchForkGB", "Sprites/GhostBaddie/ProtectiveFlameGB", 
            "Sprites/GhostBaddie/ReappearGB", "Sprites/GhostBaddie/RunGB", "Sprites/GhostBaddie/ShoulderAttack LongAttackGB", 
            "Sprites/GhostBaddie/SmallFireBallsFadeGB", "Sprites/GhostBaddie/SmallFireBallsGB", "Sprites/GhostBaddie/StabDownAttackGB", 
            "Sprites/GhostBaddie/ThrowGB",
            "Sprites/Fruits/Treat1", "Sprites/Fruits/Treat2", "Sprites/Fruits/Treat3", "Sprites/Fruits/Treat4", 
            "Sprites/Fruits/Treat5", "Sprites/Fruits/Treat6", "Sprites/Fruits/Treat7"
        };

        /// <summary>
        /// Paired in LoadShootEverything with the Sprites/Player3 list only.
        /// </summary>
        private static readonly List<string> shootEverythingSprites = new List<string>
        {
            "Sprites/DeerBoss/AttractAttackDB", "Sprites/DeerBoss/BigFireBallDB", "Sprites/DeerBoss/BlankaAttackDB",
            "Sprites/DeerBoss/CelebrateDB", "Sprites/DeerBoss/DamagedFrozenDB", "Sprites/DeerBoss/DeathDB", 
            "Sprites/DeerBoss/DisappearDB", "Sprites/DeerBoss/EatAttackDB", "Sprites/DeerBoss/FishEyedHurtDB", 
            "Sprites/DeerBoss/FlyingDB", "Sprites/DeerBoss/FreezedDB", "Sprites/DeerBoss/FrozenDB", 
            "Sprites/DeerBoss/SmallFireBallsFadeDB","Sprites/DeerBoss/AuraPitchForkDB", "Sprites/DeerBoss/FrozenMeltDB",
            "Sprites/DeerBoss/GrabAttackDB", "Sprites/DeerBoss/IdleDB", "Sprites/DeerBoss/LaughingAttackDB", 
            "Sprites/DeerBoss/M.BisonAttackDB", "Sprites/DeerBoss/PitchFork MidAttackDB", "Sprites/DeerBoss/PitchForkDB", 
            "Sprites/DeerBoss/ProtectiveFlameDB", "Sprites/DeerBoss/ReappearDB", "Sprites/DeerBoss/RunDB", 
            "Sprites/DeerBoss/ShoulderAttack LongAttackDB", "Sprites/DeerBoss/SmallFireBallsDB", "Sprites/DeerBoss/StabDownAttackDB", 
            "Sprites/DeerBoss/ThrowDB",
            "Sprites/Fruits/Snack1", "Sprites/Fruits/Snack2", "Sprites/Fruits/Snack3", "Sprites/Fruits/Snack4", 
            "Sprites/Fruits/Snack5", "Sprites/Fruits/Snack6", "Sprites/Fruits/Snack7"
        };

        #endregion

        /// <summary>
        /// Loads all seven sprite lists, the music and the sounds into the static manager, so
        /// SetContent must have run first; with the content field still null, the first load
        /// throws. Names shared between lists are read from disk once, because the manager caches
        /// assets by name.
        /// </summary>
        public static void LoadEverything()
        {
            loadSpriteList(content, globalSprites);
            loadSpriteList(content, freezeEverythingSprites);
            loadSpriteList(content, moreFreezeEverythingSprites);
            loadSpriteList(content, shootEverythingSprites);
            loadSpriteList(content, eskoSpritesList);
            loadSpriteList(content, glacieSpritesList);
            loadSpriteList(content, fernieSpritesList);
            loadMusicList(content);
            loadSoundList(content, SoundList.SoundFileNames);
        }
       
        /// <summary>
        /// Loads into the caller's manager, not the static one, so the ContentManager property does
        /// not expose these textures. As with every loader, the sound step succeeds only once per
        /// run.
        /// </summary>
        public static void LoadFreezeEverything(ContentManager content)
        {
            loadSpriteList(content, globalSprites);
            loadSpriteList(content, freezeEverythingSprites);
            loadSpriteList(content, eskoSpritesList);
            loadMusicList(content);
            loadSoundList(content, SoundList.SoundFileNames);
        }

        /// <summary>
        /// Same steps as LoadFreezeEverything, with the moreFreezeEverythingSprites set and two
        /// player lists instead of one.
        /// </summary>
        public static void LoadMoreFreezeEverything(ContentManager content)
        {
            loadSpriteList(content, globalSprites);
            loadSpriteList(content, moreFreezeEverythingSprites);
            loadSpriteList(content, eskoSpritesList);
            loadSpriteList(content, glacieSpritesList);
            loadMusicList(content);
            loadSoundList(content, SoundList.SoundFileNames);
        }

        /// <summary>
        /// Same steps again, with the shootEverythingSprites set and the Sprites/Player3 list.
        /// </summary>
        public static void LoadShootEverything(ContentManager content)
        {
            loadSpriteList(content, globalSprites);
            loadSpriteList(content, shootEverythingSprites);
            loadSpriteList(content, fernieSpritesList);
            loadMusicList(content);
            loadSoundList(content, SoundList.SoundFileNames);
        }

        #endregion

        static TimeSpan ts = TimeSpan.Zero;
        public static void UpdateEverything(GameTime gt)
        {
        }

        /// <summary>
        /// Stops each tracked instance that is playing or paused before disposing it, then empties
        /// the list.
        /// </summary>
        public static void UnloadTempSounds()
        {
            foreach (var instance in trackedSounds)
            {
                // Instances disposed elsewhere stay in the list; skipping them keeps State and
                // Stop from being touched on a disposed instance.
                if (instance.IsDisposed)
                {
                    continue;
                }
                //check if its playing
                if (instance.State != SoundState.Stopped)
                {
                    instance.Stop();
                }
                instance.Dispose();
            }
            // The count includes entries skipped as already disposed, and Debug.WriteLine output
            // appears only in builds with DEBUG defined.
            Debug.WriteLine("Disposed of {0} tracked sounds in unload temps", trackedSounds.Count);
            trackedSounds.Clear();
        }
    }
}
