/*
 * Posts a parameter map to a URL and returns the decoded JSON object. It returns null when the
 * response is null, when it contains an errorHttpService key, or when the call throws, and each of
 * these cases is logged.
 */
using Newtonsoft.Json;
using CalraNor.Common.Http;
using CalraNor.Common.Log;
using System;
using System.Collections.Generic;

namespace CalraNor.Views.Common.Http
{
    class HttpRequest
    {
        /// <summary>
        /// Http服务请求
        /// </summary>
        public static Dictionary<string,object> Request(string url, Dictionary<string, object> maps)
        {
            Dictionary<string, object> result = null;
            try
            {
                result = HttpClientHelper.PostResponse<Dictionary<string,object>>(url,maps);
                if (result == null)
                {
                    Logger.LogError(nameof(HttpRequest), "Http server error: response is null");
                    return null;
                }
                if (result.ContainsKey("errorHttpService"))
                {
                    // The server's message entry is logged when present, otherwise null is logged.
                    Logger.LogError(nameof(HttpRequest), "Http server error: " + (result.ContainsKey("message") ? result["message"] : null));
                    return null;
                }
            }
            catch (Exception e)
            {
                Logger.LogError(nameof(HttpRequest),"Http request error:" + e.Message);
            }
            // After an exception, result is still null, because it is assigned only when
            // PostResponse returns normally.
            return result;
        }
    }
}
