/*
 * Serves test pages over HttpListener on a free loopback port and answers each request with the
 * string from the test's page function. Every request is logged in Requests for later assertions.
 * The constructor points ExWebClient at this server, so the code under test fetches these pages
 * instead of the real sites.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using VELREVAN_Appli;

namespace Tests
{
    /// <summary>
    /// テストのページを返す小さな HTTP サーバー (ExWebClient.SetSite でオークションサイトの要求をここへ向ける)
    /// </summary>
    public class TestSite : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Func<HttpListenerContext, string> pages;

        /// <summary>
        /// 受けた要求 ("GET /ホスト/パス?クエリ" と Cookie)
        /// </summary>
        public List<string> Requests { get; } = new List<string>();

        public TestSite(Func<HttpListenerContext, string> pages)
        {
            this.pages = pages;
            // Port 0 lets the system pick a free port. Stopping the TcpListener frees that port so
            // HttpListener can bind to it.
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            var port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            var root = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(root);
            listener.Start();
            listener.BeginGetContext(Serve, null);
            ExWebClient.SetSite(root);
        }

        private void Serve(IAsyncResult result)
        {
            HttpListenerContext context;
            // EndGetContext throws once the listener is closed, and returning then ends the serve
            // loop.
            try { context = listener.EndGetContext(result); }
            catch { return; }
            // Waiting for the next request is set up before this one is handled, so requests keep
            // being accepted while this one is served.
            listener.BeginGetContext(Serve, null);
            // The callback may run on different threads, so Requests is locked while it is
            // changed.
            lock (Requests) Requests.Add($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery} {context.Request.Headers["Cookie"]}");
            var body = pages(context);
            // Paths ending in .csv are sent as Shift-JIS to match the CSV files; everything else
            // is sent as UTF-8.
            var encoding = context.Request.Url.AbsolutePath.EndsWith(".csv") ? Encoding.GetEncoding("Shift-JIS") : Encoding.UTF8;
            var bytes = encoding.GetBytes(body ?? "Not Found");
            // A null from the page function becomes a 404 response with a "Not Found" body.
            context.Response.StatusCode = body == null ? 404 : 200;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
