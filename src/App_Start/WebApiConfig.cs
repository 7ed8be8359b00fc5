using System.Web.Http;

namespace webapiControl
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Several controllers hold more than one POST action, so the action is part of the route.
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{action}");
        }
    }
}
