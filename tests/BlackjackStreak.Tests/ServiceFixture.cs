/*
 * Starts the game service as a separate dotnet process on a free loopback port and waits until it
 * prints its first line of output. It then points the network clock and GlobalStateController at
 * that service. xunit builds one instance for the "service" collection and shares it with every
 * test class in it, and Dispose kills the process. SignInAs and Request turn the client's
 * callback-based sign-in and endpoints into tasks that fail after Wait, which is 30 seconds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BlackjackStreakClient;
using BlackjackStreakClient.Authentication;
using BlackjackStreakClient.Platform;
using BlackjackStreakClient.ServiceEndpoints;
using BlackjackStreakGame.Common;
using OnlineGame;
using Xunit;

namespace BlackjackStreak.Tests
{
    /// <summary>
    /// The service stand-in in its own process on 127.0.0.1, with short rounds, and the client pointed at it
    /// as App.Application_Launching points it.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        public static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

        public readonly string BaseURI;
        public readonly RequestSecurityTokenResponseStore Store = new RequestSecurityTokenResponseStore();
        private readonly Process server;

        public ServiceFixture()
        {
            // Port 0 lets the operating system choose a free port, and the listener is stopped
            // again so the service can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseURI = "http://127.0.0.1:" + port + "/";

            ProcessStartInfo start = new ProcessStartInfo("dotnet");
            foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "GameServer.dll"), "--port", port.ToString(),
                "--round-length", "10", "--stats-time", "1", "--between-rounds", "4" })
                start.ArgumentList.Add(arg);
            start.RedirectStandardOutput = true;
            server = Process.Start(start);
            TaskCompletionSource<bool> started = new TaskCompletionSource<bool>();
            // Any first line of output counts as started, and TrySetResult ignores the lines after
            // it. The handler is attached before BeginOutputReadLine so the first line cannot be
            // missed.
            server.OutputDataReceived += (s, e) => started.TrySetResult(true);
            server.BeginOutputReadLine();
            Assert.True(started.Task.Wait(Wait), "the service stand-in did not start");

            NetworkTimeClient.NetworkTimeURI = new Uri(BaseURI);
            // Given the same Store that SignInAs passes to BrowserSignIn.
            GlobalStateController.Initialize(Store, BaseURI, new Version(1, 4, 0, 0));
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
        }

        /// <summary>
        /// Signs in as the console start does, as the phone's browser and SignIn do (BrowserSignIn).
        /// </summary>
        public async Task SignInAs(string user)
        {
            TaskCompletionSource<Exception> done = new TaskCompletionSource<Exception>();
            BrowserSignIn.Start(BaseURI, user, Store, error => done.TrySetResult(error));
            // A null error means success, any exception fails the test, and WaitAsync throws a
            // TimeoutException after Wait.
            Assert.Null(await done.Task.WaitAsync(Wait));
        }

        /// <summary>
        /// Starts the endpoint and waits for its answer; an endpoint error throws EndpointError.
        /// </summary>
        public static Task<T> Request<T>(ServiceEndpoint<T> endpoint, string parameters = null) where T : class
        {
            TaskCompletionSource<T> done = new TaskCompletionSource<T>();
            // Whichever of RequestComplete and Error fires first decides the task, because later
            // TrySet calls are ignored. An error becomes an EndpointError that carries the HTTP
            // status.
            endpoint.RequestComplete += (result, context) => done.TrySetResult(result);
            endpoint.Error += (status, error) => done.TrySetException(new EndpointError(status, error));
            endpoint.Start(null, parameters);
            return done.Task.WaitAsync(Wait);
        }
    }

    /// <summary>
    /// The message is the status name, and the endpoint's own exception becomes the inner
    /// exception.
    /// </summary>
    public class EndpointError : Exception
    {
        public readonly HttpStatusCode Status;

        public EndpointError(HttpStatusCode status, Exception error) : base(status.ToString(), error)
        {
            Status = status;
        }
    }

    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }
}
