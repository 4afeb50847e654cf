// Stand-in for the Mercury particle library, written for this project: not the real engine, only
// the members the game calls.
namespace ProjectMercury.Renderers
{
    /// <summary>Draws particle effects.</summary>
    public abstract class Renderer
    {
        /// <summary>Draws every live particle of the effect.</summary>
        public abstract void RenderEffect(ParticleEffect effect);
    }
}
