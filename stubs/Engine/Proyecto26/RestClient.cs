// Stand-in for the RestClient for Unity library (Proyecto26): synchronous HTTP through HttpClient, answered by a settled RSG promise.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using RSG;

namespace Proyecto26
{
    public class RequestHelper
    {
        public string Uri;
        public string Method = "GET";
        public string BodyString;
        public string ContentType = "application/json";
        public int Timeout;
    }

    public class ResponseHelper
    {
        public long StatusCode;
        public string Error;
        public string Text;
        public byte[] Data;
    }

    public class RequestException : Exception
    {
        public RequestException(string message, long statusCode, string response) : base(message)
        {
            StatusCode = statusCode;
            Response = response;
        }

        public long StatusCode { get; }
        public string Response { get; }
    }

    public static class RestClient
    {
        private static readonly HttpClient s_Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        /// <summary>
        /// Blocks the caller until the HTTP exchange ends and returns an already settled promise,
        /// while the library's Request returns at once and settles its promise later from a
        /// UnityWebRequest coroutine.
        /// </summary>
        public static IPromise<ResponseHelper> Request(RequestHelper options)
        {
            ResponseHelper response = Send(options);
            if (response.Error == null)
            {
                return Promise<ResponseHelper>.Resolved(response);
            }
            return Promise<ResponseHelper>.Rejected(new RequestException(response.Error, response.StatusCode, response.Text));
        }

        private static ResponseHelper Send(RequestHelper options)
        {
            ResponseHelper response = new ResponseHelper();
            try
            {
                using HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(options.Method ?? "GET"), options.Uri);
                string contentType = options.ContentType ?? "application/json";
                if (options.BodyString != null)
                {
                    request.Content = new ByteArrayContent(Encoding.UTF8.GetBytes(options.BodyString));
                    request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
                }
                using CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(options.Timeout > 0 ? options.Timeout : 100));
                using HttpResponseMessage reply = s_Client.SendAsync(request, cts.Token).GetAwaiter().GetResult();
                response.StatusCode = (long)reply.StatusCode;
                response.Data = reply.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                response.Text = Encoding.UTF8.GetString(response.Data);
                if (!reply.IsSuccessStatusCode)
                {
                    response.Error = "HTTP/1.1 " + response.StatusCode + " " + reply.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                response.StatusCode = 0;
                response.Error = e is OperationCanceledException ? "Request timeout" : e.Message;
            }
            return response;
        }
    }
}
