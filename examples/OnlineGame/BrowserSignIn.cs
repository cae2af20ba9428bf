/*
 * Signs in without a WebBrowser: the login page is downloaded as text with a user query value, and
 * the token JSON is cut out of its window.external.notify call. completed receives null on
 * success, or the first failure: a failed list request, no such provider, a failed download, a
 * page without the notify call, or JSON that fails to parse.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;

using BlackjackStreakClient.Authentication;
using BlackjackStreakClient.Platform;

namespace OnlineGame
{
    /// <summary>
    /// Signs in as the phone's SignIn control and its WebBrowser do: the identity provider list, the Facebook
    /// provider's sign-in page, and the token response that the page notifies (ScriptNotify) into the store.
    /// </summary>
    public static class BrowserSignIn
    {
        /// <summary>
        /// Group 1 is the text between the quotes; .* is greedy within a line, so
        /// notify('{"securityToken":"x"}') yields {"securityToken":"x"}.
        /// </summary>
        private static readonly Regex Notify = new Regex(@"window\.external\.notify\('(.*)'\)");

        public static void Start(string baseURI, string user, RequestSecurityTokenResponseStore store, Action<Exception> completed)
        {
            JSONIdentityProviderDiscoveryClient discovery = new JSONIdentityProviderDiscoveryClient();
            discovery.GetIdentityProviderListCompleted += delegate(object sender, GetIdentityProviderListEventArgs e)
            {
                // The provider list is only searched when the request succeeded, so a failure and
                // a missing provider both take the branch below.
                IdentityProviderInformation facebook = e.Error == null ? e.IdentityProviderList.Find(p => p.Name == "Facebook") : null;
                if (facebook == null)
                {
                    completed(e.Error ?? new Exception("The service offers no Facebook sign-in"));
                    return;
                }

                WebClient browser = new WebClient();
                browser.DownloadStringCompleted += delegate(object s, DownloadStringCompletedEventArgs page)
                {
                    // A failed download gives Match.Empty, whose Success is false, so it is
                    // reported through the same branch as a page without the call.
                    Match notified = page.Error == null ? Notify.Match(page.Result) : Match.Empty;
                    if (!notified.Success)
                    {
                        completed(page.Error ?? new Exception("The sign-in page notified no token"));
                        return;
                    }
                    try
                    {
                        store.RequestSecurityTokenResponse = JSONSerialize.FromJSon<RequestSecurityTokenResponse>(notified.Groups[1].Value);
                    }
                    catch (Exception ex)
                    {
                        completed(ex);
                        return;
                    }
                    completed(null);
                };
                // EscapeDataString keeps characters such as spaces or '&' inside the user value.
                browser.DownloadStringAsync(new Uri(facebook.LoginUrl + "?user=" + Uri.EscapeDataString(user)));
            };
            discovery.GetIdentityProviderListAsync(new Uri(baseURI + "identityproviders"));
        }
    }
}
