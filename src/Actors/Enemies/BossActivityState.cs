/*
 * Lists every boss state, numbered 0 to 19 with no gaps, so a default value reads as Idle.
 */
namespace FreezeEverything.Actors.Enemies
{
    internal enum BossActivityState
    {
        Idle = 0,
        Stunned = 1,
        Run = 2,
        Flying = 3,
        Frozen = 4,
        Celebrate = 5,
        Dead = 6,
        Disappear = 7,
        Reappear = 8,
        /// <summary>
        /// Each value from here to the end of the enum has a name ending in Attack.
        /// </summary>
        AttractAttack = 9,
        BlankaAttack = 10,
        EatAttack = 11,
        GrabAttack = 12,
        LaughingAttack = 13,
        MBisonAttack = 14,
        PitchForkThrowAttack = 15,
        PitchForkHitAttack = 16,
        ShoulderAttack = 17,
        StabDownAttack = 18,
        ThrowFireAttack = 19
    }
}
