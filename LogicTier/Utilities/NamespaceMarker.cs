// The namespace LogicTier.Utilities, which the pages import without naming any of its types.
namespace LogicTier.Utilities { internal static class NamespaceMarker { } }
