/*
 * Sends authenticated HTTP calls to an items-transfer API: it uploads a gzip-compressed stream as
 * a named blob, asks the server to consume a blob into a database, and checks connectivity. Each
 * call builds a URI with query values, creates a request with an optional bearer token, then reads
 * the response. Upload and consume return one string either way: the response body on success, or
 * a text naming the URI and the exception when the call failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Web;

namespace Sitecore.Migration.Legacy.Protobuf.Services
{
    public class HttpService
    {
        public string CreateRequestUri(string baseUri, string relativePath,
            IEnumerable<KeyValuePair<string, string>> requestQueryStrings = null)
        {
            // The collection made from an empty query string encodes its pairs as key=value joined
            // by & when turned to text. Because values are assigned by key, a repeated key keeps
            // only its last value.
            var queryString = HttpUtility.ParseQueryString(string.Empty);
            foreach (var requestQueryString in requestQueryStrings ?? Enumerable.Empty<KeyValuePair<string, string>>())
            {
                queryString[requestQueryString.Key] = requestQueryString.Value;
            }
            // Under standard URI resolution, a path starting with / replaces the base path, while
            // a path without it replaces only the segment after the base's last slash. The built
            // query replaces any query the base held.
            var uriBuilder = new UriBuilder(new Uri(new Uri(baseUri), relativePath))
            {
                Query = queryString.ToString()
            };
            return uriBuilder.ToString();
        }

        public string GetStatusDescription(string requestUri, string responseExceptionString)
        {
            return "Request " + requestUri + " | Response " + responseExceptionString;
        }

        public HttpWebRequest GetHttpWebRequest(string requestUri, string requestHttpMethod, string requestAuthorizationBearerToken)
        {
            var httpWebRequest = WebRequest.CreateHttp(requestUri);
            // The timeout is in milliseconds, so five minutes.
            httpWebRequest.Timeout = 300000;
            httpWebRequest.Method = requestHttpMethod;
            if (!string.IsNullOrWhiteSpace(requestAuthorizationBearerToken))
            {
                httpWebRequest.Headers["Authorization"] = $"Bearer {requestAuthorizationBearerToken}";
            }
            return httpWebRequest;
        }

        public (string Uri, string Response, string Exception) GetHttpWebResponse(HttpWebRequest request)
        {
            HttpWebResponse webResponse = null;
            try
            {
                var responseString = string.Empty;
                var exceptionString = string.Empty;
                try
                {
                    webResponse = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException webexception)
                {
                    // An error status arrives as a WebException that may still carry a response,
                    // so its body is read too. With no response, as on a timeout, the body stays
                    // empty.
                    webResponse = webexception.Response as HttpWebResponse;
                    exceptionString = webexception.ToString();
                }

                // A body is read only when a positive length is declared. A zero or unknown length
                // (-1) leaves Response empty.
                if (webResponse != null && webResponse.ContentLength > 0)
                {
                    using (var stream = webResponse.GetResponseStream())
                    using (var reader = new StreamReader(stream))
                    {
                        responseString = reader.ReadToEnd();
                    }
                }

                return (request.RequestUri.ToString(), responseString, exceptionString);
            }
            finally
            {
                webResponse?.Dispose();
            }
        }

        public string ConsumeBlob(string requestBaseUri, string requestAuthorizationBearerToken, string blobName, string databaseName)
        {
            var queryString = new Dictionary<string, string> { { "databaseName", databaseName }, { "fileName", $"blob://{blobName}" } };
            var requestUri = CreateRequestUri(requestBaseUri, @"/sitecore/shell/api/v2/ItemsTransfer/ConsumeFile", queryString);
            var request = GetHttpWebRequest(requestUri, "GET", requestAuthorizationBearerToken);
            var response = GetHttpWebResponse(request);
            if (string.IsNullOrWhiteSpace(response.Exception))
            {
                return response.Response;
            }
            return GetStatusDescription(response.Uri, response.Exception);
        }

        public string UploadBlob(string requestBaseUri, string requestAuthorizationBearerToken, MemoryStream raifMemoryStream, string blobName)
        {
            var queryString = new Dictionary<string, string> { { "blobName", blobName } };
            var requestUri = CreateRequestUri(requestBaseUri, @"/sitecore/shell/api/v2/ItemsTransfer/UploadBlob", queryString);
            var request = GetHttpWebRequest(requestUri, "POST", requestAuthorizationBearerToken);
            request.ContentType = "application/octet-stream";
            request.Headers["Content-Encoding"] = "gzip";
            using (var compressedStream = new MemoryStream())
            {
                // leaveOpen keeps compressedStream usable after the GZipStream is disposed.
                // Disposing it first writes the remaining compressed data and footer, so the
                // stream is complete before it is rewound and sent.
                using (var gzs = new GZipStream(compressedStream, CompressionMode.Compress, true))
                {
                    // Rewinding sends the whole source stream, whatever position the caller left
                    // it at.
                    raifMemoryStream.Position = 0;
                    raifMemoryStream.CopyTo(gzs);
                }
                compressedStream.Position = 0;
                using (var requestBody = request.GetRequestStream())
                {
                    compressedStream.CopyTo(requestBody);
                }
            }
            var response = GetHttpWebResponse(request);
            if (string.IsNullOrWhiteSpace(response.Exception))
            {
                return response.Response;
            }
            return GetStatusDescription(response.Uri, response.Exception);
        }

        public string TestConnection(string requestBaseUri, string requestAuthorizationBearerToken)
        {
            var queryString = new Dictionary<string, string>{{"blobName", string.Empty}};
            var requestUri = CreateRequestUri(requestBaseUri, @"sitecore/shell/api/itemstransfer/getblobstate", queryString);
            var request = GetHttpWebRequest(requestUri, "GET", requestAuthorizationBearerToken);
            // GetResponse throws a WebException for error statuses, so those leave this method as
            // exceptions. ERROR comes only from other statuses, such as 204.
            using (var response = (HttpWebResponse)request.GetResponse())
            {
                return response.StatusCode == HttpStatusCode.OK ? "OK" : "ERROR";
            }
        }
    }
}
