// Stand-in for the Blackjack Streak web service: the calls of the client's ServiceEndpoints, sign-in parts and
// NetworkTimeClient, answered from memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

using BlackjackStreakGame.Common;
using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakService
{
    /// <summary>
    /// Rounds, players and kept scores, and the answer to each call.
    /// </summary>
    public class GameService
    {
        public class Answer
        {
            public int Status;
            public string Body;
            public string ContentType = "application/json; charset=utf-8";

            public Answer(int status, string body)
            {
                Status = status;
                Body = body;
            }
        }

        /// <summary>
        /// An identity provider as the client's IdentityProviderInformation reads it.
        /// </summary>
        [DataContract]
        public class IdentityProvider
        {
            [DataMember]
            public string Name;
            [DataMember]
            public string LoginUrl;
            [DataMember]
            public string ImageUrl = "";
        }

        /// <summary>
        /// The token response that the sign-in page notifies.
        /// </summary>
        [DataContract]
        public class TokenResponse
        {
            [DataMember]
            public string securityToken;
        }

        private class Player
        {
            public int PlayerID;
            public string UserID;
            public string Nickname = "";
        }

        private class KeptScore
        {
            public int GameID;
            public Player Player;
            public OnlineHighScoreListEntry Entry;
        }

        private class City
        {
            public string Name;
            public string Country;
            public double Latitude;
            public double Longitude;

            public City(string name, string country, double latitude, double longitude)
            {
                Name = name;
                Country = country;
                Latitude = latitude;
                Longitude = longitude;
            }
        }

        private const string NameIdentifierClaim = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier";
        private const string AccessTokenClaim = "http://www.facebook.com/claims/AccessToken";

        private static readonly City[] Cities =
        {
            new City("Seattle", "United States", 47.61, -122.33),
            new City("New York", "United States", 40.71, -74.01),
            new City("London", "United Kingdom", 51.51, -0.13),
            new City("Paris", "France", 48.86, 2.35),
            new City("Tokyo", "Japan", 35.68, 139.69),
            new City("Sydney", "Australia", -33.87, 151.21),
            new City("Sao Paulo", "Brazil", -23.55, -46.63),
            new City("Johannesburg", "South Africa", -26.20, 28.05),
        };

        private readonly string baseAddress;
        private readonly Constants constants;
        private readonly DateTime start;
        private readonly Dictionary<int, CardShoe> shoes = new Dictionary<int, CardShoe>();
        private readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        private readonly List<KeptScore> kept = new List<KeptScore>();

        public GameService(string baseAddress, Constants constants, DateTime start)
        {
            this.baseAddress = baseAddress;
            this.constants = constants;
            this.start = start;
        }

        public Answer Handle(string method, Uri url, string authorization, string body)
        {
            string[] path = url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            string call = method + " " + string.Join("/", path.Take(2));

            switch (call)
            {
                case "GET ":
                    return new Answer(200, "Blackjack Streak") { ContentType = "text/plain" };
                case "GET identityproviders":
                    return Json(new List<IdentityProvider> { new IdentityProvider { Name = "Facebook", LoginUrl = baseAddress + "signin/facebook" } });
                case "GET signin/facebook":
                    return SignInPage(url);
                case "GET gameplay/state":
                    return Json(State(RoundAt(DateTime.UtcNow)));
                case "GET gameplay/parameters":
                    int round = RoundAt(DateTime.UtcNow);
                    return Json(new CurrentGameParameters { GameID = round, Shoe = ShoeOf(round) });
                case "GET scores/game":
                    return Json(Summary(int.Parse(path[2], CultureInfo.InvariantCulture)));
                case "GET scores/top":
                    return Json(TopScores());
            }
            if (call.StartsWith("GET location/"))
            {
                return Json(Locate(path[1]));
            }

            Player player = PlayerOf(authorization);
            if (player == null && (path[0] == "players" || call == "POST gameplay/results"))
            {
                return new Answer(401, "");
            }
            if (call == "POST gameplay/results")
            {
                return Json(TakeResults(player, FromJson<ResultsInfo>(body)));
            }
            if (call == "GET players/me" && path.Length == 2)
            {
                return Json(new MeRequestInfo { MinClientVersion = constants.MinSupportedClient, PlayerID = player.PlayerID, Nickname = player.Nickname, IdentityProvider = "Facebook", IdentityUserID = player.UserID });
            }
            if (call == "GET players/me" && path.Length == 3 && path[2] == "friends")
            {
                return Json(Friends());
            }
            if (call == "POST players/me" && path.Length == 4 && path[2] == "nickname")
            {
                Player other = PlayerNamed(path[3]);
                if (other != null && other != player)
                {
                    return new Answer(409, "");
                }
                player.Nickname = path[3];
                return Json(AccountOf(player));
            }
            if (method == "GET" && path[0] == "players" && path.Length == 2)
            {
                Player named = PlayerNamed(path[1]);
                return named == null ? new Answer(404, "") : Json(AccountOf(named));
            }
            return new Answer(404, "");
        }

        #region Sign-in

        private Answer SignInPage(Uri url)
        {
            string user = ValueOf(url.Query.TrimStart('?'), "user");
            if (string.IsNullOrEmpty(user))
                user = Guid.NewGuid().ToString("N");

            long expires = DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeSeconds();
            string token = string.Join("&", new[]
            {
                Claim(NameIdentifierClaim, user),
                Claim(AccessTokenClaim, Guid.NewGuid().ToString("N")),
                Claim("Issuer", baseAddress),
                Claim("ExpiresOn", expires.ToString(CultureInfo.InvariantCulture)),
            });
            string rstr = ToJson(new TokenResponse { securityToken = token });
            return new Answer(200, "<html><body><script type=\"text/javascript\">window.external.notify('" + rstr + "');</script></body></html>") { ContentType = "text/html" };
        }

        private static string Claim(string name, string value)
        {
            return Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value);
        }

        /// <summary>
        /// The player of the request's token, made on its first call; null when there is no token to read.
        /// </summary>
        private Player PlayerOf(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("OAuth "))
                return null;
            string userID = ValueOf(authorization.Substring(6), NameIdentifierClaim);
            if (string.IsNullOrEmpty(userID))
                return null;

            Player player;
            if (!players.TryGetValue(userID, out player))
            {
                player = new Player { PlayerID = players.Count + 1, UserID = userID };
                players.Add(userID, player);
            }
            return player;
        }

        /// <summary>
        /// The value of name in URL-encoded name=value pairs joined by '&amp;' (a query or a token's claims), or null.
        /// </summary>
        private static string ValueOf(string pairs, string name)
        {
            foreach (string pair in pairs.Split('&'))
            {
                int separator = pair.IndexOf('=');
                if (separator > 0 && Uri.UnescapeDataString(pair.Substring(0, separator)) == name)
                    return Uri.UnescapeDataString(pair.Substring(separator + 1));
            }
            return null;
        }

        private Player PlayerNamed(string nickname)
        {
            return players.Values.FirstOrDefault(p => p.Nickname.Equals(nickname, StringComparison.OrdinalIgnoreCase));
        }

        private PlayerAccountInfo AccountOf(Player player)
        {
            return new PlayerAccountInfo
            {
                PlayerID = player.PlayerID,
                Nickname = player.Nickname,
                IdentityProvider = "Facebook",
                IdentityUserID = player.UserID,
                TopScore = TopScoreOf(player),
            };
        }

        #endregion

        #region Rounds

        private TimeSpan Period
        {
            get { return constants.RoundLength + constants.TimeBetweenRounds; }
        }

        private int RoundAt(DateTime now)
        {
            return (int)((now - start).Ticks / Period.Ticks) + 1;
        }

        private GameStateInfo State(int round)
        {
            DateTime roundStart = start + TimeSpan.FromTicks(Period.Ticks * (round - 1));
            GameStateInfo state = new GameStateInfo();
            state.GameID = round;
            state.ServerTimeUtcNow = DateTime.UtcNow;
            state.EndTime = roundStart + constants.RoundLength;
            state.StatsAvailableTime = state.EndTime + constants.StatsCalculationTime;
            state.NextRoundStartTime = state.EndTime + constants.TimeBetweenRounds;
            state.Constants = constants;
            return state;
        }

        private CardShoe ShoeOf(int round)
        {
            CardShoe shoe;
            if (!shoes.TryGetValue(round, out shoe))
            {
                shoe = CardShoe.GenerateShoe(constants.DecksPerShoe);
                shoes.Add(round, shoe);
            }
            return shoe;
        }

        private GameStateInfo TakeResults(Player player, ResultsInfo results)
        {
            GameStateInfo state = State(RoundAt(DateTime.UtcNow));
            if (DateTime.UtcNow >= state.StatsAvailableTime || results.Actions == null || results.Actions.Count == 0)
                return state;

            GameScore score = Scoring.ScoreActionList(results.Actions, ShoeOf(state.GameID));
            Console.WriteLine("Round " + state.GameID + ", player " + player.PlayerID + ": " + score.Validity + " " + score.RoundScore);
            if (score.Validity != GameScore.ValidEnum.Valid)
                return state;

            kept.RemoveAll(k => k.GameID == state.GameID && k.Player == player);
            kept.Add(new KeptScore
            {
                GameID = state.GameID,
                Player = player,
                Entry = new OnlineHighScoreListEntry
                {
                    Score = score.RoundScore,
                    Longest16PlusStreak = score.Longest16PlusStreak,
                    HighestHit = score.HighestHit,
                    TotalHandsPlayed = score.TotalHandsPlayed,
                    LetItRideTimes = score.LetItRideTimes,
                    HighestLetItRideWager = score.HighestLetItRideWager,
                    Nickname = player.Nickname,
                    PlayerID = player.PlayerID,
                    City = results.City,
                    CountryTerritory = results.CountryTerritory,
                    UtcDate = DateTime.UtcNow,
                },
            });
            return state;
        }

        #endregion

        #region Score lists

        private IEnumerable<OnlineHighScoreListEntry> ScoresOf(Player player)
        {
            return kept.Where(k => k.Player == player).Select(k => k.Entry);
        }

        private int TopScoreOf(Player player)
        {
            return ScoresOf(player).Select(s => s.Score).DefaultIfEmpty(0).Max();
        }

        private static List<OnlineHighScoreListEntry> Best(IEnumerable<OnlineHighScoreListEntry> scores, int count)
        {
            return scores.OrderByDescending(s => s.Score).Take(count).ToList();
        }

        private PastGameSummary Summary(int round)
        {
            return new PastGameSummary
            {
                GameID = round,
                EndTime = State(round).EndTime,
                Scores = Best(kept.Where(k => k.GameID == round).Select(k => k.Entry), int.MaxValue),
            };
        }

        private TopScoresSummary TopScores()
        {
            DateTime today = DateTime.UtcNow.Date;
            List<OnlineHighScoreListEntry> all = kept.Select(k => k.Entry).ToList();
            return new TopScoresSummary
            {
                Top5Today = Best(all.Where(s => s.UtcDate >= today), 5),
                Top5ThisWeek = Best(all.Where(s => s.UtcDate >= DateTime.UtcNow.AddDays(-7)), 5),
                Top10AllTime = Best(all, 10),
                Top10MeanScoreAllTime = kept.GroupBy(k => k.Player).Select(g => new AggregateScoreListEntry
                {
                    Nickname = g.Key.Nickname,
                    MeanScore = (int)g.Average(k => k.Entry.Score),
                    TotalGamesPlayed = g.Count(),
                    TotalHands = g.Sum(k => k.Entry.TotalHandsPlayed),
                    TotalLetItRideTimes = g.Sum(k => k.Entry.LetItRideTimes),
                    Longest16PlusStreak = g.Max(k => k.Entry.Longest16PlusStreak),
                }).OrderByDescending(a => a.MeanScore).Take(10).ToList(),
            };
        }

        private List<FriendInfo> Friends()
        {
            return players.Values.Where(p => p.Nickname != "").Select(p => new FriendInfo
            {
                PlayerID = p.PlayerID,
                Nickname = p.Nickname,
                IdentityProvider = "Facebook",
                IdentityUserID = p.UserID,
                TopScore = TopScoreOf(p),
                MeanScore = (int)ScoresOf(p).Select(s => s.Score).DefaultIfEmpty(0).Average(),
                RealName = p.Nickname,
            }).ToList();
        }

        #endregion

        private static LocationInfo Locate(string position)
        {
            string[] latLong = position.Split(',');
            double latitude = double.Parse(latLong[0], CultureInfo.InvariantCulture);
            double longitude = double.Parse(latLong[1], CultureInfo.InvariantCulture);
            City nearest = Cities.OrderBy(c => Math.Pow(c.Latitude - latitude, 2) + Math.Pow(c.Longitude - longitude, 2)).First();
            return new LocationInfo { City = nearest.Name, Country = nearest.Country };
        }

        private static Answer Json<T>(T value)
        {
            return new Answer(200, ToJson(value));
        }

        private static string ToJson<T>(T value)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new DataContractJsonSerializer(typeof(T)).WriteObject(ms, value);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        private static T FromJson<T>(string json)
        {
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(ms);
            }
        }
    }
}
