namespace WebApplication.Services
{
    /// <summary>The namespace of the site's web services, which pages import.</summary>
    internal static class NamespaceMarker { }
}
