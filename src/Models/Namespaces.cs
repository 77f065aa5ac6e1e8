// Namespaces the pages import without naming any of their types.
namespace WebApplication.Models.ListDBSource { internal static class NamespaceMarker { } }
