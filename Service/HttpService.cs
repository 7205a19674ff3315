using RestSharp;
using Tool.Common;
using Tool.Models;

namespace Tool.Service
{
    /// <summary>
    /// Requests with the settings of AppState.RequestModel.
    /// </summary>
    internal class HttpService
    {
        /// <summary>
        /// Requests an object's address and notes the status code on it.
        /// </summary>
        internal static IRestResponse GetRequest(IDbObject model)
        {
            return GetRequest(model, "*/*");
        }

        internal static IRestResponse GetRequestCss(IDbObject model)
        {
            return GetRequest(model, "text/css,*/*;q=0.1");
        }

        private static IRestResponse GetRequest(IDbObject model, string accept)
        {
            var options = AppState.RequestModel;
            var client = new RestClient(model.ObjectUrl) { UserAgent = options.UserAgent, Timeout = options.Timeout };
            var response = client.Execute(new RestRequest(Method.GET).AddHeader("Accept", accept));
            model.StatusCode = (int)response.StatusCode;
            return response;
        }
    }
}
