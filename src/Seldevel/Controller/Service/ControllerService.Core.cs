/*
 * The core of the controller service behind IPingServer. It owns the settings manager, a hub
 * client handler, a reader for hub sessions and a map of collector sessions by ID. The constructor
 * loads the hub client settings and connects the handler when a config URL is stored. Sentinel
 * calls go straight to the handler's current client, so they need a connection first. Summaries
 * are built in memory, and several interface members are implemented explicitly by forwarding to
 * same-named members.
 */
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
		/// <summary>
		/// The handler is shared with hubSessions, so a client made by a later Connect is seen by
		/// both.
		/// </summary>
		internal readonly MagHubClientHandler hubHandler = new MagHubClientHandler();
		private readonly HubSessions hubSessions;
		/// <summary>
		/// Keyed by session ID. AddSession replaces any existing entry with the same ID.
		/// </summary>
		private readonly Dictionary<string, CollectorSession> sessions = new Dictionary<string, CollectorSession>();
		/// <summary>
		/// Counts auto-named summaries, so the first name made is "Summary 1".
		/// </summary>
		private int autoNamedSummaries;

		public event Func<SettingsChangedEventArgs, Task> SettingsChanged;
		public event Action<AgentEnablementChangedArgs> AgentEnablementChanged;
		public event Action<Exception> ErrorOccurred;

		public ControllerService(string settingsFolder)
		{
			settingsManager = new SettingsManager(settingsFolder);
			hubSessions = new HubSessions(hubHandler);
			// This works only because settingsManager is assigned first. hubSessions reads the
			// handler's client on each call, so it picks up the connection made below.
			string configUrl = GetSettingsManager().GetMagHubClientSettings().ConfigUrl;
			// With no stored URL, no client exists until UseMagHubConfigUrlAsync connects one.
			if (!string.IsNullOrEmpty(configUrl))
			{
				hubHandler.Connect(configUrl);
			}
		}

		public string ServerID { get; private set; }

		public TimeSpan TraceInterval { get; private set; }

		public bool FlexMigrationRunning { get; private set; }

		public SettingsManager GetSettingsManager() => settingsManager;

		public void SetServerID(string id) => ServerID = id;

		public void SetTraceInterval(TimeSpan interval) => TraceInterval = interval;

		/// <summary>
		/// With no subscribers the fault is dropped.
		/// </summary>
		public void ReportFault(ServiceFaultException ex) => ErrorOccurred?.Invoke(ex);

		public void AddSession(CollectorSession session) => sessions[session.GetID()] = session;

		public void StartFlexMigration(bool enabled) => FlexMigrationRunning = enabled;

		public Task UseMagHubConfigUrlAsync(string url, bool save)
		{
			// The connect comes before the save, so if Connect throws, the URL is not stored.
			hubHandler.Connect(url);
			if (save)
			{
				// The settings file is read fresh and only ConfigUrl is changed before writing it
				// back, so other saved fields such as SentinelInfos keep their loaded values.
				MagHubClientSettings magHubClientSettings = GetSettingsManager().GetMagHubClientSettings();
				magHubClientSettings.ConfigUrl = url;
				GetSettingsManager().SaveMagHubClientSettings(magHubClientSettings);
			}

			return Task.CompletedTask;
		}

		/// <summary>
		/// Copies the three fields one to one.
		/// </summary>
		public static ClientSentinelInfo ConvertSentinelInfo(SentinelInfo info) =>
			new ClientSentinelInfo { UniqueID = info.UniqueID, Name = info.Name, ShortenedLink = info.ShortenedLink };

		public async Task<ClientSentinelInfo> CreateSentinel(string name) =>
			ConvertSentinelInfo(await hubHandler.MagnetoClient.CreateSentinel(name));

		public Task DeleteSentinel(long uniqueID, bool deleteData) => hubHandler.MagnetoClient.DeleteSentinel(uniqueID, deleteData);

		/// <summary>
		/// Each call builds a new in-memory summary named "All Targets".
		/// </summary>
		public Task<ISummary> GetAllTargetsSummaryAsync() => CreateNewSummaryAsync("All Targets");

		public Task<ISummary> CreateNewSummaryAsync(string name) => Task.FromResult<ISummary>(new Summary(name));

		/// <summary>
		/// Interlocked keeps names unique even when calls run at the same time: successive calls
		/// give "Summary 1", "Summary 2" and so on.
		/// </summary>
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
		public void Dispose() => hubHandler.MagnetoClient?.MagnetoMessageOutboxQueue.Complete();
	}
}
