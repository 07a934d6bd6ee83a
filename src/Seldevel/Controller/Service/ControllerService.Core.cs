using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MagHubClient;
using MagHubShared.Messaging.Messages.MagnetoMessages;
using Remoting;
using Seldevel.Model;
using Seldevel.Persistence;
using Seldevel.Settings;

namespace Seldevel.Controller.Service
{
	public partial class ControllerService
	{
		private readonly SettingsManager settingsManager;
		internal readonly MagHubClientHandler aKh = new MagHubClientHandler();
		private readonly HubSessions aKH;
		private readonly Dictionary<string, CollectorSession> akJ = new Dictionary<string, CollectorSession>();
		private int autoNamedSummaries;

		public event Func<SettingsChangedEventArgs, Task> aKt;
		public event Action<AgentEnablementChangedArgs> akD;
		public event Action<Exception> aKu;

		public ControllerService(string settingsFolder)
		{
			settingsManager = new SettingsManager(settingsFolder);
			aKH = new HubSessions(aKh);
			string configUrl = d().GetMagHubClientSettings().ConfigUrl;
			if (!string.IsNullOrEmpty(configUrl))
			{
				aKh.Connect(configUrl);
			}
		}

		public string ServerID { get; private set; }

		public TimeSpan TraceInterval { get; private set; }

		public bool FlexMigrationRunning { get; private set; }

		public SettingsManager d() => settingsManager;

		public void A(string id) => ServerID = id;

		public void A(TimeSpan interval) => TraceInterval = interval;

		public void A(ServiceFaultException ex) => aKu?.Invoke(ex);

		public void AddSession(CollectorSession session) => akJ[session.B()] = session;

		public void StartFlexMigration(bool enabled) => FlexMigrationRunning = enabled;

		public Task UseMagHubConfigUrlAsync(string url, bool save)
		{
			aKh.Connect(url);
			if (save)
			{
				MagHubClientSettings magHubClientSettings = d().GetMagHubClientSettings();
				magHubClientSettings.ConfigUrl = url;
				d().SaveMagHubClientSettings(magHubClientSettings);
			}

			return Task.CompletedTask;
		}

		public static ClientSentinelInfo ConvertSentinelInfo(SentinelInfo info) =>
			new ClientSentinelInfo { UniqueID = info.UniqueID, Name = info.Name, ShortenedLink = info.ShortenedLink };

		public async Task<ClientSentinelInfo> CreateSentinel(string name) =>
			ConvertSentinelInfo(await aKh.MagnetoClient.CreateSentinel(name));

		public Task DeleteSentinel(long uniqueID, bool deleteData) => aKh.MagnetoClient.DeleteSentinel(uniqueID, deleteData);

		public Task<ISummary> GetAllTargetsSummaryAsync() => CreateNewSummaryAsync("All Targets");

		public Task<ISummary> CreateNewSummaryAsync(string name) => Task.FromResult<ISummary>(new Summary(name));

		public Task<ISummary> CreateNewSummaryAutoNamedAsync() =>
			CreateNewSummaryAsync("Summary " + Interlocked.Increment(ref autoNamedSummaries));

		Task<int> IPingServer.CountSentinelsAsync() => CountSentinelsAsync();

		Task<bool> IPingServer.SendLndRequestAsync(long sentinelId, string requestGuid, bool useArp, bool useSsdp, bool useSubnetPing, bool useZeroconf) =>
			SendLndRequestAsync(sentinelId, requestGuid, useArp, useSsdp, useSubnetPing, useZeroconf);

		Task<bool> IPingServer.SendLndStopAsync(long sentinelId, string requestGuid) => SendLndStopAsync(sentinelId, requestGuid);

		Task<ICloudConnectSessionInfo[]> IPingServer.CollectSessionInfosAsync() => CollectSessionInfosAsync();

		Task<ISessionSnapshot[]> IPingServer.LoadSessionSnapshotsAsync() => LoadSessionSnapshotsAsync();

		Task IPingServerSettings.ApplySettingsAsync() => ApplySettingsAsync();

		Task IPingServerSettings.ApplyCloudAgentConfigAsync(CloudConnectAgentConfig config) => ApplyCloudAgentConfigAsync(config);

		/// <summary>
		/// Completes the hub client's outbox, so what is queued is still delivered.
		/// </summary>
		public void Dispose() => aKh.MagnetoClient?.MagnetoMessageOutboxQueue.Complete();
	}
}
