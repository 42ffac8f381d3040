using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DidYouLikeIt.Tests
{
    /// <summary>
    /// Each test runs the app on the stand-in phone, as a user does, against the back end's
    /// replacement started once in this process; the app's requests reach it through the proxy.
    /// </summary>
    public abstract class PhoneTests : IDisposable
    {
        protected const string Prompt = "Point camera to a Did you like it? QR code to cast your response to the poll";
        protected static readonly string ResponseError = DyliAppResources.DyliBackEndResponseError;
        private static readonly StringWriter Output = new StringWriter();
        private static readonly TextWriter SynchronizedOutput = TextWriter.Synchronized(Output);
        protected static readonly WebProxy BackEnd = StartBackEnd();
        protected readonly Phone Phone = new Phone();
        private int mark;

        static PhoneTests()
        {
            Console.SetOut(SynchronizedOutput);
        }

        protected PhoneTests()
        {
            WebRequest.DefaultWebProxy = BackEnd;
            Phone.Launch();
            Until(Prompt);
        }

        private static WebProxy StartBackEnd()
        {
            var url = "http://127.0.0.1:" + FreePort();
            var entry = Assembly.Load("DyliBackEnd").EntryPoint;
            new Thread(() => entry.Invoke(null, new object[] { new[] { "--urls", url } })) { IsBackground = true }.Start();
            var watch = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    new TcpClient("127.0.0.1", new Uri(url).Port).Dispose();
                    return new WebProxy(url);
                }
                catch (SocketException) when (watch.Elapsed < TimeSpan.FromSeconds(30))
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Sends the app's next requests to a back end that answers each of them with the body.
        /// </summary>
        protected static void BackEndAnswers(string body)
        {
            var url = "http://127.0.0.1:" + FreePort();
            var app = WebApplication.Create(new[] { "--urls", url });
            app.Run(context => context.Response.WriteAsync(body));
            app.StartAsync().Wait();
            WebRequest.DefaultWebProxy = new WebProxy(url);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Types a command into the phone; Printed looks only at what is printed after it.
        /// </summary>
        protected void Do(string command)
        {
            mark = PrintedText().Length;
            Phone.Do(command);
        }

        /// <summary>
        /// Waits until the screen shows every text, and returns it.
        /// </summary>
        protected string Until(params string[] texts)
        {
            var watch = Stopwatch.StartNew();
            string screen;
            while (!Array.TrueForAll(texts, (screen = Phone.Show()).Contains))
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "The screen never showed " + string.Join(", ", texts) + ":\n" + screen);
                Thread.Sleep(50);
            }
            return screen;
        }

        /// <summary>
        /// Waits until the phone has printed the text since the last command, and returns all it printed since.
        /// </summary>
        protected string Printed(string text)
        {
            var watch = Stopwatch.StartNew();
            while (!PrintedText().Substring(mark).Contains(text))
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "The phone never printed " + text + ":\n" + PrintedText().Substring(mark));
                Thread.Sleep(50);
            }
            return PrintedText().Substring(mark);
        }

        /// <summary>
        /// All the phone printed; the synchronized writer locks itself while it writes.
        /// </summary>
        private static string PrintedText()
        {
            lock (SynchronizedOutput)
                return Output.ToString();
        }

        public void Dispose()
        {
            Phone.Do("point");
            while (!Phone.Closed)
                Phone.Do("back");
            WebRequest.DefaultWebProxy = BackEnd;
        }
    }
}
