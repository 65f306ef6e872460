// Stand-in for CurlThin (a thin libcurl binding), which is not used from a registry here: the callers
// only import CurlThin.Enums, CurlThin.Helpers and CurlThin.SafeHandles. The easy handle keeps the
// options set on it and Perform hands the HTTP work to HttpClient; the data callback helper collects
// the response body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace CurlThin.Enums
{
    public enum CURLcode { OK = 0, UNSUPPORTED_PROTOCOL = 1, URL_MALFORMAT = 3, COULDNT_CONNECT = 7, HTTP_RETURNED_ERROR = 22, OPERATION_TIMEDOUT = 28 }

    public enum CURLoption { URL = 10002, POSTFIELDS = 10015, HTTPHEADER = 10023, CUSTOMREQUEST = 10036, TIMEOUT = 13, POST = 47 }

    public enum CURLINFO { RESPONSE_CODE = 0x200002 }
}

namespace CurlThin.Helpers
{
    /// <summary>Collects the bytes of a response body.</summary>
    public class DataCallbackCopier : IDisposable
    {
        public MemoryStream Stream { get; } = new MemoryStream();

        public void Write(byte[] data) => Stream.Write(data, 0, data.Length);

        public byte[] ReadAsBytes() => Stream.ToArray();

        public string ReadAsString() => Encoding.UTF8.GetString(Stream.ToArray());

        public void Dispose() => Stream.Dispose();
    }
}

namespace CurlThin.SafeHandles
{
    using CurlThin.Enums;
    using CurlThin.Helpers;

    /// <summary>An easy handle: options, then Perform (through HttpClient).</summary>
    public sealed class SafeEasyHandle : IDisposable
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly Dictionary<CURLoption, object> options = new Dictionary<CURLoption, object>();

        public void SetOpt(CURLoption option, object value) => options[option] = value;

        public int ResponseCode { get; private set; }

        public CURLcode Perform(DataCallbackCopier output)
        {
            if (!options.TryGetValue(CURLoption.URL, out var url) || !Uri.TryCreate(Convert.ToString(url), UriKind.Absolute, out var uri))
                return CURLcode.URL_MALFORMAT;
            var method = options.TryGetValue(CURLoption.CUSTOMREQUEST, out var m) ? new HttpMethod(Convert.ToString(m))
                : options.ContainsKey(CURLoption.POSTFIELDS) ? HttpMethod.Post : HttpMethod.Get;
            using var request = new HttpRequestMessage(method, uri);
            if (options.TryGetValue(CURLoption.POSTFIELDS, out var body))
                request.Content = new StringContent(Convert.ToString(body), Encoding.UTF8, "application/json");
            if (options.TryGetValue(CURLoption.HTTPHEADER, out var headers) && headers is IEnumerable<string> list)
            {
                foreach (var h in list)
                {
                    int i = h.IndexOf(':');
                    if (i <= 0) continue;
                    string name = h.Substring(0, i).Trim(), value = h.Substring(i + 1).Trim();
                    if (!request.Headers.TryAddWithoutValidation(name, value))
                        request.Content?.Headers.TryAddWithoutValidation(name, value);
                }
            }
            try
            {
                using var cts = options.TryGetValue(CURLoption.TIMEOUT, out var t) ? new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(Convert.ToInt32(t))) : new System.Threading.CancellationTokenSource();
                using var response = Http.Send(request, cts.Token);
                ResponseCode = (int)response.StatusCode;
                output?.Write(response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
                return CURLcode.OK;
            }
            catch (OperationCanceledException) { return CURLcode.OPERATION_TIMEDOUT; }
            catch (HttpRequestException) { return CURLcode.COULDNT_CONNECT; }
        }

        public void Dispose() => options.Clear();
    }
}
