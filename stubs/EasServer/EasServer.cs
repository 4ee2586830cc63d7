// Stand-in for the EAS service, which answers a battery failure with the address of its support
// page. It listens on this machine only and answers POST <prefix>GetNextPage with
// {"sections":[{"Url":"<prefix>Support?failureId=..."}]}, made from the posted failureId; it keeps
// each request body it received and writes it to standard output.
// Run: mono EasServer.exe http://127.0.0.1:8765/   (stops with Ctrl+C)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace EasServer
{
    public class EasServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string prefix;
        /// <summary>The request bodies received, in order.</summary>
        public readonly List<string> Received = new List<string>();

        public EasServer(string prefix)
        {
            this.prefix = prefix;
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            var serializer = new JavaScriptSerializer();
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                lock (Received)
                    Received.Add(body);
                Console.WriteLine(body);
                if (context.Request.HttpMethod != "POST" || !context.Request.Url.AbsolutePath.EndsWith("/GetNextPage"))
                    context.Response.StatusCode = 404;
                else
                    try
                    {
                        var entry = (Dictionary<string, object>)((Dictionary<string, object>)serializer.DeserializeObject(body))["EntryGroup"];
                        string page = prefix + "Support?failureId=" + Uri.EscapeDataString((string)entry["failureId"]);
                        byte[] answer = Encoding.UTF8.GetBytes(serializer.Serialize(new { sections = new[] { new { Url = page } } }));
                        context.Response.ContentType = "application/json";
                        context.Response.OutputStream.Write(answer, 0, answer.Length);
                    }
                    catch (Exception)
                    {
                        context.Response.StatusCode = 400;
                    }
                context.Response.Close();
            }
        }

        public static void Main(string[] args)
        {
            new EasServer(args.Length > 0 ? args[0] : "http://127.0.0.1:8765/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
