using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MagHubClient;
using MagHubShared.Messaging.Messages.MagnetoMessages;
using Seldevel.Common;

namespace Seldevel.Controller.Service
{
    /// <summary>
    /// The sessions the hub holds, read through the hub handler's current client.
    /// </summary>
    internal class HubSessions
    {
        private readonly MagHubClientHandler handler;

        public HubSessions(MagHubClientHandler handler)
        {
            this.handler = handler;
        }

        public Task<IEnumerable<ISessionSnapshot>> GetSessionSnapshotsAsync(string magnetoUniqueID) =>
            handler.MagnetoClient.GetSessionSnapshots(magnetoUniqueID);

        /// <summary>
        /// The time range the hub holds of a session; default when the hub has none or no client is
        /// connected.
        /// </summary>
        public async Task<DateTimeRange> GetSessionRangeAsync(string sessionID)
        {
            MagnetoClient client = handler.MagnetoClient;
            if (client == null)
            {
                return default;
            }

            SessionSnapshot snapshot = (await client.GetSessionSnapshots(client.MagnetoUniqueID))
                .OfType<SessionSnapshot>()
                .FirstOrDefault(s => s.HubSessionID == sessionID);
            return snapshot == null ? default : new DateTimeRange { Start = snapshot.Start, End = snapshot.End };
        }
    }
}
