// The namespace LogicTier.Configuration, which PC_OnlineTraining imports without naming any of its types.
namespace LogicTier.Configuration { internal static class NamespaceMarker { } }
