/*
 * Represents one boss attack as a duration and a list of relative points; the constructor turns
 * seconds into a TimeSpan and appends every given point to the list.
 */
using System;
using System.Collections.Generic;
using FarseerPhysics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Renderers;

namespace FreezeEverything.Actors.Enemies
{
    class BossAttack
    {
        public TimeSpan Duration = TimeSpan.Zero;
        public List<Vector2> RelativePoints = new List<Vector2>();

        public BossAttack(double durationInSeconds, params Vector2[] relPoints)
        {
            // TimeSpan.FromSeconds throws on NaN or on values too large for a TimeSpan.
            Duration = TimeSpan.FromSeconds(durationInSeconds);
            RelativePoints.AddRange(relPoints);
        }
    }
}
