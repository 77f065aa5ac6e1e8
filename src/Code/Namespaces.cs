// Namespaces the pages import without naming any of their types.
namespace WebApplication.Common { internal static class NamespaceMarker { } }
namespace WebApplication.Code.Helper { internal static class NamespaceMarker { } }
namespace WebApplication.Controllers { internal static class NamespaceMarker { } }
