/*
 * Checks the game's network and ad behaviour from outside. Proxy listens on a loopback port the
 * system picks, and its Env entries, passed to PlayerRun.Launch, send the game's HTTP traffic
 * there. A background loop records each request target and answers every call with a fixed 200
 * "ok". The tracker test shows a record kept on disk until a launch can send it, and the banner
 * test reads ad log lines from the run's error stream.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace Game.Tests
{
    public class ServiceTests
    {
        /// <summary>A listener on this machine that the game's HTTP calls reach through HTTP_PROXY; it answers "ok".</summary>
        private sealed class Proxy : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system choose a free port, which Env reads back.
            /// </summary>
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            /// <summary>
            /// Filled by the accept loop while the game runs, and read by the test after Launch
            /// returns.
            /// </summary>
            public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

            public Proxy()
            {
                _listener.Start();
                // Handles one connection at a time: read the request line, drain the headers,
                // reply, close.
                Task.Run(async () =>
                {
                    while (true)
                    {
                        using (var client = await _listener.AcceptTcpClientAsync())
                        using (var stream = client.GetStream())
                        {
                            var reader = new StreamReader(stream);
                            // The second field of the request line is the target, which through a
                            // proxy carries the full URL; the tests match on how it starts.
                            Requests.Enqueue((await reader.ReadLineAsync()).Split(' ')[1]);
                            // Headers end at the blank line, and a null at end of stream also
                            // stops the loop.
                            while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
                            // Content-Length 2 matches the body "ok", and Connection: close tells
                            // the client not to reuse a socket that the using block closes.
                            var answer = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok");
                            await stream.WriteAsync(answer, 0, answer.Length);
                        }
                    }
                });
            }

            public Dictionary<string, string> Env
            {
                get
                {
                    var url = "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port + "/";
                    // Both spellings of the variable are set, so the proxy applies whichever one
                    // is read.
                    return new Dictionary<string, string> { { "HTTP_PROXY", url }, { "http_proxy", url } };
                }
            }

            /// <summary>
            /// Stopping the listener ends accepting for the loop above.
            /// </summary>
            public void Dispose() { _listener.Stop(); }
        }

        [Fact]
        public void TheTrackerSendsTheFirstLaunchRecordOrKeepsItForTheNextLaunch()
        {
            var dir = PlayerRun.NewDataDir();
            // This launch gets no proxy, and the GameInitial record stays in __trackingdata.
            PlayerRun.Launch(dir, "wait 2");
            Assert.Contains("GameInitial", File.ReadAllText(Path.Combine(dir, "__trackingdata")));

            using (var proxy = new Proxy())
            {
                // Through the proxy, the next launch sends that record and fetches ad config, and
                // once it is sent the record is gone from the file.
                PlayerRun.Launch(dir, "wait 2", env: proxy.Env);
                Assert.Contains(proxy.Requests, r => r.StartsWith("http://stats.example/v1") && r.Contains("GameInitial"));
                Assert.Contains(proxy.Requests, r => r.StartsWith("http://adconfig.example/bubble/ad"));
            }
            Assert.DoesNotContain("GameInitial", File.ReadAllText(Path.Combine(dir, "__trackingdata")));
        }

        [Fact]
        public void TheBannerHidesWhileTheStoreIsOpen()
        {
            var dir = PlayerRun.NewDataDir();
            var run = PlayerRun.Launch(dir, "wait 1;tap HelpPop/bg/btnLeft;wait 1;tap HomePage/bg/btnShop;wait 1;key escape;wait 1");
            Assert.Contains("#### AdHub banner loaded.", run.Errors);
            Assert.Contains("#### AdHub interstitial loaded.", run.Errors);
            // Starts at the last "banner hidden" line, written when the shop opened; a "banner
            // shown" after it proves the banner came back once escape closed the store. With no
            // hidden line, LastIndexOf gives −1 and Substring throws.
            var shop = run.Errors.Substring(run.Errors.LastIndexOf("#### AdHub banner hidden.", StringComparison.Ordinal));
            Assert.Contains("#### AdHub banner shown.", shop);
        }
    }
}
