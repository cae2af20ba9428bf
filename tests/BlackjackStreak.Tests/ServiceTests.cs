/*
 * Calls the client's endpoints and helpers directly against the service that ServiceFixture runs.
 * The tests cover identity provider discovery and sign-in, looking up and claiming nicknames,
 * friends and top scores, finding a location from a position set in an environment variable, the
 * network clock, error statuses, and how often an endpoint calls back. Several tests await
 * ServiceFixture.Request. The last one drives its endpoints through a UiThread and restores the
 * test's synchronization context afterwards.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BlackjackStreakClient;
using BlackjackStreakClient.Authentication;
using BlackjackStreakClient.Platform;
using BlackjackStreakClient.ServiceEndpoints;
using BlackjackStreakGame.Common;
using BlackjackStreakGame.Datatypes;
using OnlineGame;
using Xunit;

namespace BlackjackStreak.Tests
{
    [Collection("service")]
    public class ServiceTests
    {
        private readonly ServiceFixture service;

        public ServiceTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public async Task SignInStoresTheTokenOfANewPlayerWithNoNickname()
        {
            TaskCompletionSource<GetIdentityProviderListEventArgs> providers = new TaskCompletionSource<GetIdentityProviderListEventArgs>();
            JSONIdentityProviderDiscoveryClient discovery = new JSONIdentityProviderDiscoveryClient();
            discovery.GetIdentityProviderListCompleted += (s, e) => providers.TrySetResult(e);
            discovery.GetIdentityProviderListAsync(new Uri(service.BaseURI + "identityproviders"));
            GetIdentityProviderListEventArgs list = await providers.Task.WaitAsync(ServiceFixture.Wait);
            Assert.Null(list.Error);
            // Exactly one identity provider must be listed.
            IdentityProviderInformation facebook = Assert.Single(list.IdentityProviderList);
            Assert.Equal("Facebook", facebook.Name);

            await service.SignInAs("signin-test");

            Assert.NotNull(TokenValidator.GetFacebookToken(service.Store.SecurityToken));
            MeRequestInfo me = await ServiceFixture.Request(new MeEndpoint());
            // A player who has never set a nickname has an empty one.
            Assert.Equal("", me.Nickname);
            Assert.Equal("signin-test", me.IdentityUserID);
            Assert.Equal("1.4.0.0", me.MinClientVersion);
        }

        [Fact]
        public async Task AFreeNicknameIsNotFoundThenTakenThenFound()
        {
            await service.SignInAs("nickname-test");

            // Looking up a nickname nobody holds gives NotFound, which surfaces as
            // EndpointError.Status.
            EndpointError free = await Assert.ThrowsAsync<EndpointError>(() => ServiceFixture.Request(new GetPlayerAccountInfo(), "Nick"));
            Assert.Equal(HttpStatusCode.NotFound, free.Status);

            PlayerAccountInfo taken = await ServiceFixture.Request(new UpdatePlayerAccountInfo(), "Nick");
            Assert.Equal("Nick", taken.Nickname);

            // A lookup with a different case finds the same PlayerID.
            PlayerAccountInfo found = await ServiceFixture.Request(new GetPlayerAccountInfo(), "nick");
            Assert.Equal(taken.PlayerID, found.PlayerID);

            // Signing in again switches the player on whose behalf the next requests are made.
            await service.SignInAs("another-player");
            // A second player asking for "NICK" gets Conflict, so a taken name is matched
            // regardless of case.
            EndpointError conflict = await Assert.ThrowsAsync<EndpointError>(() => ServiceFixture.Request(new UpdatePlayerAccountInfo(), "NICK"));
            Assert.Equal(HttpStatusCode.Conflict, conflict.Status);
        }

        [Fact]
        public async Task FriendsPageGetsTheFriendsAndTheTopScores()
        {
            await service.SignInAs("friends-test");
            await ServiceFixture.Request(new UpdatePlayerAccountInfo(), "Friendly");

            List<FriendInfo> friends = await ServiceFixture.Request(new GetFriendsEndpoint());
            Assert.Contains(friends, f => f.Nickname == "Friendly" && f.IdentityUserID == "friends-test");

            TopScoresSummary top = await ServiceFixture.Request(new GetTopScoresSummaryEndpoint());
            Assert.NotNull(top.Top5Today);
            Assert.NotNull(top.Top10MeanScoreAllTime);
        }

        [Fact]
        public async Task SharedLocationGivesTheCityAndCountryOfThePhonesPosition()
        {
            // The position is given through the variable that GeoCoordinateWatcher reads, and the
            // finally block clears it.
            Environment.SetEnvironmentVariable(GeoCoordinateWatcher.PositionVariable, "51.5,-0.1");
            try
            {
                Location.StaticInitialize();
                // Polls up to 100 times at 100 ms, about ten seconds, until City is set.
                for (int i = 0; i < 100 && Location.City == null; i++)
                    await Task.Delay(100);
                Assert.Equal("London", Location.City);
                Assert.Equal("United Kingdom", Location.Country);
                Assert.True(GlobalState.ShareLocation);

                // Stop must clear City and turn ShareLocation off.
                Location.Stop();
                Assert.Null(Location.City);
                Assert.False(GlobalState.ShareLocation);
            }
            finally
            {
                Environment.SetEnvironmentVariable(GeoCoordinateWatcher.PositionVariable, null);
            }
        }

        [Fact]
        public async Task NetworkClockTakesTheServicesTime()
        {
            TaskCompletionSource<Exception> done = new TaskCompletionSource<Exception>();
            NetworkTimeClient client = new NetworkTimeClient();
            client.RequestCompleted += (e, utc) => done.TrySetResult(e);
            client.GetTime();

            Assert.Null(await done.Task.WaitAsync(ServiceFixture.Wait));
            // The service runs on this machine, so its time must be within 5 seconds of the local
            // clock.
            Assert.InRange(client.CurrentTimeUtc, DateTime.UtcNow.AddSeconds(-5), DateTime.UtcNow.AddSeconds(5));
        }

        [Fact]
        public async Task EndpointErrorsGiveTheirStatus()
        {
            // A path the service does not know gives NotFound.
            EndpointError unknown = await Assert.ThrowsAsync<EndpointError>(
                () => ServiceFixture.Request(new ServiceEndpoint<MeRequestInfo>("no/such/call", ServiceEndpoint<MeRequestInfo>.RequestType.GET)));
            Assert.Equal(HttpStatusCode.NotFound, unknown.Status);

            // An endpoint with an empty path must be reported with BadRequest.
            EndpointError notJson = await Assert.ThrowsAsync<EndpointError>(
                () => ServiceFixture.Request(new ServiceEndpoint<MeRequestInfo>("", ServiceEndpoint<MeRequestInfo>.RequestType.GET)));
            Assert.Equal(HttpStatusCode.BadRequest, notJson.Status);
        }

        [Fact]
        public void AnEndpointCallsBackOnceForEachAnswer()
        {
            SynchronizationContext testContext = SynchronizationContext.Current;
            UiThread ui = new UiThread(TimeSpan.FromMilliseconds(30));
            List<string> calls = new List<string>();
            try
            {
                // the same endpoint started again completes once for each start
                GetTopScoresSummaryEndpoint top = new GetTopScoresSummaryEndpoint();
                top.RequestComplete += (result, context) => calls.Add("complete");
                top.Error += (status, error) => calls.Add("error");
                // The second start begins only after the first answer has been counted, because
                // ui.Run waits until calls holds start entries.
                for (int start = 1; start <= 2; start++)
                {
                    top.Start(null);
                    Assert.True(ui.Run(() => { }, () => calls.Count >= start, ServiceFixture.Wait));
                }
                // Two starts give exactly two completions and no error.
                Assert.Equal(new[] { "complete", "complete" }, calls);

                // an answer that is not JSON is an error only, not also a completion
                calls.Clear();
                ServiceEndpoint<MeRequestInfo> notJson = new ServiceEndpoint<MeRequestInfo>("", ServiceEndpoint<MeRequestInfo>.RequestType.GET);
                notJson.RequestComplete += (result, context) => calls.Add("complete");
                notJson.Error += (status, error) => calls.Add("error");
                notJson.Start(null);
                Assert.True(ui.Run(() => { }, () => calls.Count > 0, ServiceFixture.Wait));
                // The not-JSON answer adds only "error".
                Assert.Equal(new[] { "error" }, calls);
            }
            finally
            {
                // Restored even when an assert fails.
                SynchronizationContext.SetSynchronizationContext(testContext);
            }
        }
    }
}
