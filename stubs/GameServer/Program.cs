// Stand-in for the Blackjack Streak web service, its Facebook sign-in (through an access control service),
// the time server and the location lookup: answers the calls of the client's ServiceEndpoints, sign-in parts and
// NetworkTimeClient on 127.0.0.1 from what it holds in memory (GameService.Handle). Not the real service.
using System;
using System.Globalization;
using System.Net;
using System.Text;

using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakService
{
    public class Program
    {
        /// <summary>
        /// GameServer --port N [--round-length S] [--stats-time S] [--between-rounds S]
        /// </summary>
        public static void Main(string[] args)
        {
            int port = 8088;
            Constants constants = new Constants();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                TimeSpan seconds = TimeSpan.FromSeconds(double.Parse(args[i + 1], CultureInfo.InvariantCulture));
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                    case "--round-length": constants.RoundLength = seconds; break;
                    case "--stats-time": constants.StatsCalculationTime = seconds; break;
                    case "--between-rounds": constants.TimeBetweenRounds = seconds; break;
                    default: throw new ArgumentException("Unknown option " + args[i]);
                }
            }
            Constants.Values = constants;

            string baseAddress = "http://127.0.0.1:" + port + "/";
            GameService service = new GameService(baseAddress, constants, DateTime.UtcNow);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(baseAddress);
            listener.Start();
            Console.WriteLine("Blackjack Streak service stand-in on " + baseAddress);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                GameService.Answer answer;
                try
                {
                    string body = new System.IO.StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    answer = service.Handle(context.Request.HttpMethod, context.Request.Url,
                        context.Request.Headers["Authorization"], body);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    answer = new GameService.Answer(500, e.Message);
                }
                context.Response.StatusCode = answer.Status;
                context.Response.ContentType = answer.ContentType;
                context.Response.Headers["Time"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
                byte[] bytes = Encoding.UTF8.GetBytes(answer.Body);
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }
    }
}
