#region Using Directives

using System.Windows;
using System.Runtime.Serialization.Json;
using BlackjackStreakGame.Datatypes;

#endregion

namespace BlackjackStreakClient.ServiceEndpoints
{
	/// <summary>
	/// Service endpoint for returning information about the game's configuration at the current time.
	/// </summary>
	public class GameStateInfoEndpoint : ServiceEndpoint<GameStateInfo>
	{
		/// <summary>
		/// Initializes a new instance of the GameStateInfoEndpoint class.
		/// </summary>
		public GameStateInfoEndpoint()
			: base("gameplay/state", RequestType.GET)
		{
		}
	}
}
