#region Using Directives

using BlackjackStreakGame.Datatypes;

#endregion

namespace BlackjackStreakClient.ServiceEndpoints
{
    /// <summary>
    /// Service endpoint for returning the top score lists of today, this week and all time.
    /// </summary>
    public class GetTopScoresSummaryEndpoint : ServiceEndpoint<TopScoresSummary>
    {
        /// <summary>
        /// Initializes a new instance of the GetTopScoresSummaryEndpoint class.
        /// </summary>
        public GetTopScoresSummaryEndpoint()
            : base("scores/top", RequestType.GET)
        {
        }
    }
}
