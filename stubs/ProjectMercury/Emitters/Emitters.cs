// Stand-in for the Mercury particle library, written for this project. The game only imports this
// namespace (using ProjectMercury.Emitters;) and uses nothing in it; a namespace exists in an
// assembly only through a type, hence this empty one.
namespace ProjectMercury.Emitters
{
    internal static class NamespaceAnchor
    {
    }
}
