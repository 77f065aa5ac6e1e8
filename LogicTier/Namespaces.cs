// Namespaces the pages import without naming any of their types.
namespace LogicTier.Utils { internal static class NamespaceMarker { } }
namespace LogicTier.Manager { internal static class NamespaceMarker { } }
