// The namespace LogicTier.Bases, which pages import without naming any of its types.
namespace LogicTier.Bases { internal static class NamespaceMarker { } }
