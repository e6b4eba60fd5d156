// Stand-in for the Net.Permebility.Helpers HTTP helper: real HTTP (GET, or POST with the body) through HttpClient,
// which honours the standard HTTP_PROXY setting; the callback runs on the main thread in the next frame, and
// frames pass in real time while a request is in flight.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Net.Permebility.Helpers
{
    public delegate void DownloadStringCompleted(Exception error, string content);

    public static class Http
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public static void DownloadStringAsync(string url, DownloadStringCompleted completed, byte[] postData, Dictionary<string, string> headers = null)
        {
            Interlocked.Increment(ref PlayerLoop.InFlight);
            Task.Run(async () =>
            {
                Exception error = null;
                string content = null;
                try
                {
                    var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                    if (postData != null) request.Content = new ByteArrayContent(postData);
                    if (headers != null) foreach (var h in headers) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    var response = await Client.SendAsync(request);
                    response.EnsureSuccessStatusCode();
                    content = await response.Content.ReadAsStringAsync();
                }
                catch (Exception e) { error = e; }
                PlayerLoop.Post(() =>
                {
                    Interlocked.Decrement(ref PlayerLoop.InFlight);
                    if (completed != null) completed(error, content);
                });
            });
        }
    }
}
