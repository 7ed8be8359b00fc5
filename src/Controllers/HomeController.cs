/*
 * Serves the MVC home view, setting its page title through ViewBag.
 */
using System.Web.Mvc;

namespace webapiControl.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            ViewBag.Title = "Home Page";

            return View();
        }
    }
}
