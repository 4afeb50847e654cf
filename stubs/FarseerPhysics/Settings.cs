// Stand-in for Farseer Physics: a small replacement written for this project from its callers.
namespace FarseerPhysics
{
    /// <summary>Global solver settings. The game writes them once at start-up.</summary>
    public static class Settings
    {
        /// <summary>Accepted for the callers; this library keeps no diagnostics.</summary>
        public static bool EnableDiagnostics = false;

        /// <summary>Positional correction passes per sub-step (at least one is always run).</summary>
        public static int PositionIterations = 3;

        /// <summary>Velocity impulse passes per sub-step (at least one is always run).</summary>
        public static int VelocityIterations = 8;
    }
}

// The game imports this namespace without using anything from it. A compiled library only
// carries namespaces that hold a type, hence this empty one. (FarseerPhysics.Collision, also
// imported for nothing, holds the collision code.)
namespace FarseerPhysics.Common.Decomposition
{
    internal static class NamespaceAnchor
    {
    }
}
