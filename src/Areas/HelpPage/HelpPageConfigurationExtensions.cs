using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Web.Http;

namespace webapiControl.Areas.HelpPage
{
    /// <summary>
    /// Keeps the help page samples in the Web API configuration, keyed by media type.
    /// </summary>
    public static class HelpPageConfigurationExtensions
    {
        private const string SamplesKey = "webapiControl.HelpPage.Samples";

        public static void SetSampleForMediaType(this HttpConfiguration config, object sample, MediaTypeHeaderValue mediaType)
        {
            config.GetSamples()[mediaType.MediaType] = sample;
        }

        public static IDictionary<string, object> GetSamples(this HttpConfiguration config)
        {
            return (IDictionary<string, object>)config.Properties.GetOrAdd(SamplesKey, k => new Dictionary<string, object>());
        }
    }
}
