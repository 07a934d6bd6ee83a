/*
 * Contracts between the UI and the controller: IPingServer covers sentinels, summaries, LND
 * requests and session data, and IPingServerSettings covers applying settings. Event argument and
 * configuration types go with them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MagHubShared.Messaging.Messages.MagnetoMessages;
using Seldevel.Model;

namespace Seldevel.Controller
{
    public interface ICommentChangeArgs { }

    public interface IHostHasAlertChangedArgs { }

    public class SettingsChangedEventArgs { }

    public class AgentEnablementChangedArgs
    {
        public bool Enabled { get; set; }
    }

    public class SessionConfiguration
    {
        /// <summary>
        /// CollectorSession.CreateConfiguration fills this from the controller's current interval.
        /// </summary>
        public TimeSpan TraceInterval { get; set; }
    }

    public interface IPingServer
    {
        Task<IEnumerable<ClientSentinelInfo>> GetSentinels();
        Task<ClientSentinelInfo> CreateSentinel(string name);
        Task DeleteSentinel(long uniqueID, bool deleteData);
        Task<ISummary> GetAllTargetsSummaryAsync();
        Task<ISummary> CreateNewSummaryAsync(string name);
        Task<ISummary> CreateNewSummaryAutoNamedAsync();
        Task<int> CountSentinelsAsync();
        Task<bool> SendLndRequestAsync(long sentinelId, string requestGuid, bool useArp, bool useSsdp, bool useSubnetPing, bool useZeroconf);
        Task<bool> SendLndStopAsync(long sentinelId, string requestGuid);
        Task<ICloudConnectSessionInfo[]> CollectSessionInfosAsync();
        Task<ISessionSnapshot[]> LoadSessionSnapshotsAsync();
    }

    public interface IPingServerSettings
    {
        Task ApplySettingsAsync();
        Task ApplyCloudAgentConfigAsync(CloudConnectAgentConfig config);
    }

    internal static class ErrorMessages
    {
        /// <summary>
        /// Each message is the accessor's own name; for example, QE() gives "QE".
        /// </summary>
        internal static string RequiresImportToStartException() => nameof(RequiresImportToStartException);
        internal static string QE() => nameof(QE);
        internal static string Qe() => nameof(Qe);
    }
}
