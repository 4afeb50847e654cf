/*
 * Tracks timed, optionally pulsing gamepad vibrations under byte keys and folds them into one
 * rumble level per player on each Update. SetVibe records a request and returns its key, and Stop
 * drops a request early. Update advances every request's elapsed time, removes finished ones, and
 * takes the strongest pulse that is currently on for each player. It sends that level to the pad
 * only when it differs from the last value sent, while StopAll clears everything and zeroes all
 * four pads at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;


namespace FreezeEverything.Game
{
    /// <summary>
    /// One vibration request; the durations and pulse lengths are in milliseconds.
    /// </summary>
    public class GamePadVibe
    {
        public PlayerIndex PlayerIndex;
        public float Vibration;

        public double TotalDuration;
        public double ElapsedDuration;

        // Pulsing data
        public int VibeOn;
        public int VibeOff;
    }

    /// <summary>
    /// A general but limited vibration manager.
    /// </summary>
    public static class GamepadManager
    {
        static GamepadManager()
        {
            currentVibes = new Dictionary<byte, GamePadVibe>();
        }

        static Dictionary<byte, GamePadVibe> currentVibes;
        /// <summary>
        /// Wraps from 255 back to 0, so the 257th request reuses the first key and replaces that
        /// request if it is still running.
        /// </summary>
        static byte byteCounter = 0;

        /// <summary>
        /// Last level sent to each of the four pads, indexed by PlayerIndex, so unchanged levels
        /// are not sent again.
        /// </summary>
        private static float[] playerVibes = new float[]{ 0f, 0f, 0f, 0f };

        public static byte SetVibe(PlayerIndex playerIndex, float vibration, TimeSpan totalDuration)
        {
            // The on-time equals the whole duration and the off-time is zero, so the vibration
            // stays on until it ends.
            return SetVibe(playerIndex, vibration, totalDuration, (int)totalDuration.TotalMilliseconds, 0);
        }


        public static byte SetVibe(PlayerIndex playerIndex, float vibration, TimeSpan totalDuration, int msLengthOn, int msLengthOff)
        {
            if (vibration < 0.0f || vibration > 1.0f)
                throw new ArgumentException();

            byte key = byteCounter++;
            if (currentVibes.ContainsKey(key))
                currentVibes.Remove(key);

            var vibe = new GamePadVibe
                       {
                           PlayerIndex = playerIndex,
                           Vibration = vibration,
                           ElapsedDuration = 0,
                           TotalDuration = totalDuration.TotalMilliseconds,
                           VibeOn = msLengthOn,
                           VibeOff = msLengthOff,
                       };

            currentVibes.Add(key, vibe);

            System.Diagnostics.Debug.WriteLine(string.Format("Starting gamepad vibration {5} for player {0}: {1} for {2}ms ({3}/{4})", (int)playerIndex, vibration, totalDuration.TotalMilliseconds, msLengthOn, msLengthOff, key));

            return key;
        }


        public static void Stop(byte vibeKey)
        {
            if (currentVibes.ContainsKey(vibeKey))
                currentVibes.Remove(vibeKey);
        }


        public static void Update(TimeSpan elapsedTime)
        {
            var removedVibeKeys = new List<byte>();

            // For each player, indicate the maximum vibration expected currently
            var playerUpdate = new float[] { 0f, 0, 0, 0 };

            foreach (var kvp in currentVibes)
            {
                GamePadVibe vibe = kvp.Value;
                vibe.ElapsedDuration += elapsedTime.TotalMilliseconds;

                // A request is dropped in the frame its elapsed time reaches the total and
                // contributes nothing to that frame.
                if (vibe.ElapsedDuration >= vibe.TotalDuration)
                {
                    // Keys are collected and removed after the loop because the dictionary cannot
                    // change while it is being enumerated.
                    removedVibeKeys.Add(kvp.Key);
                }
                else
                {
                    int pulseLength = vibe.VibeOn + vibe.VibeOff;
                    // Position within the current on/off cycle; e.g. with on 100 and off 50, 220ms
                    // elapsed gives 70, inside the on part, while 280ms gives 130, in the off
                    // part.
                    double adjustedElapsed = vibe.ElapsedDuration % pulseLength;

                    if (adjustedElapsed < vibe.VibeOn)
                    {
                        int i = (int)vibe.PlayerIndex;
                        // Overlapping requests for one player do not add up; the strongest one
                        // that is currently on wins.
                        playerUpdate[i] = Math.Max(playerUpdate[i], vibe.Vibration);
                    }

                }
            }

            // Remove the finished vibrations
            foreach (var key in removedVibeKeys)
                currentVibes.Remove(key);

            // Update the players with the new vibration settings
            for (int i = 0; i < playerUpdate.Length; i++)
            {
                if (playerVibes[i] != playerUpdate[i])
                {
                    GamePad.SetVibration((PlayerIndex)i, playerUpdate[i], playerUpdate[i]);

                    System.Diagnostics.Debug.WriteLine(string.Format("Changed vibration for player {0} from {1} to {2}.", i, playerVibes[i], playerUpdate[i]));
                    playerVibes[i] = playerUpdate[i];
                }
            }

        }

        public static void StopAll()
        {
            currentVibes.Clear();

            for (int i = 0; i < playerVibes.Length; i++)
            {
                playerVibes[i] = 0;
                GamePad.SetVibration((PlayerIndex)i, 0f, 0f);
            }
        }
    }
}
