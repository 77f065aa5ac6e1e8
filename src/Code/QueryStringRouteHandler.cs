/*
 * Maps a friendly URL onto a page by copying the route's values into the query string and building
 * the page at VirtualPath. The page then reads those values the same way it reads ordinary
 * query-string parameters.
 */
using System;
using System.Web;
using System.Web.Compilation;
using System.Web.Routing;
using System.Web.UI;

namespace WebApplication.Code
{
    /// <summary>Serves a friendly URL with a page that reads the route's values ({Key}, ...) from its query string.</summary>
    public class QueryStringRouteHandler : IRouteHandler
    {
        public QueryStringRouteHandler(string virtualPath)
        {
            VirtualPath = virtualPath;
        }

        public string VirtualPath { get; private set; }

        public IHttpHandler GetHttpHandler(RequestContext requestContext)
        {
            HttpContextBase context = requestContext.HttpContext;
            var query = HttpUtility.ParseQueryString(context.Request.Url.Query);
            // Route values overwrite query parameters of the same key. For example, route value
            // ShopId=5 on a request with "?tab=2" gives "tab=2&ShopId=5".
            foreach (var value in requestContext.RouteData.Values)
                query[value.Key] = Convert.ToString(value.Value);
            // The path is rewritten before the page is created, so the page sees the merged query
            // string in its request.
            context.RewritePath(VirtualPath, "", query.ToString());
            return (IHttpHandler)BuildManager.CreateInstanceFromVirtualPath(VirtualPath, typeof(Page));
        }
    }
}
