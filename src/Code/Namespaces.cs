// Namespaces the pages import whose members are not used by name.
namespace WebApplication.Models { internal static class NamespaceMarker { } }
namespace WebApplication.Global0.Acount { internal static class NamespaceMarker { } }
