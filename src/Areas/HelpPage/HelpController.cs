using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.Mvc;

namespace webapiControl.Areas.HelpPage
{
    /// <summary>
    /// The API help pages: Index lists every action of the Web API configuration, and Api shows
    /// one of them, found by its friendly id, with the samples that HelpPageConfig sets.
    /// </summary>
    public class HelpController : Controller
    {
        public ActionResult Index()
        {
            ViewBag.Title = "webapiControl API";
            return View(GlobalConfiguration.Configuration.Services.GetApiExplorer().ApiDescriptions);
        }

        public ActionResult Api(string apiId)
        {
            ApiDescription api = GlobalConfiguration.Configuration.Services.GetApiExplorer().ApiDescriptions
                .FirstOrDefault(d => d.GetFriendlyId() == apiId);
            if (api == null)
                return HttpNotFound();

            ViewBag.Title = api.HttpMethod.Method + " " + api.RelativePath;
            ViewBag.Samples = GlobalConfiguration.Configuration.GetSamples();
            return View(api);
        }
    }
}
