// Namespaces the pages import whose members are not used by name.
namespace WebApplication.Models { internal static class NamespaceMarker { } }
namespace WebApplication.Common { internal static class NamespaceMarker { } }
namespace WebApplication.Code.Helper { internal static class NamespaceMarker { } }
namespace WebApplication.Controllers { internal static class NamespaceMarker { } }
