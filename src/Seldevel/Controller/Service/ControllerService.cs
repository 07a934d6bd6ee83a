/*
 * Applies server settings and cloud-agent configuration to the controller's collector sessions,
 * and talks to the hub through the shared hubHandler and hubSessions objects. Settings go from the
 * settings manager into each session in the shared sessions dictionary, then out through the
 * SettingsChanged event and the hub clients. Session infos and snapshots are read from hubSessions
 * and narrowed to this controller's sessions by collector mode. Sentinel lists from the Magneto
 * client are sorted and written into the hub client settings, while discovery start and stop
 * messages go out through the same client; start waits for an acceptance reply and stop is only
 * queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Accounts;
using Seldevel.Common;
using MagHubClient;
using MagHubShared.Messaging.Messages.MagnetoMessages;
using MagHubShared.Messaging.Messages.SentinelMessages;
using Remoting;
using Seldevel.Controller;
using Seldevel.Model;
using Seldevel.Persistence;
using Seldevel.Settings;
using Seldevel.Settings.Server;

namespace Seldevel.Controller.Service
{
	public partial class ControllerService : RemotableService, IPingServer, IPingServerSettings, IDisposable
	{
		private async Task ApplySettingsAsync()
		{
			ServerConfiguration serverConfiguration = GetSettingsManager().GetServerConfiguration(null);
			SetServerID(serverConfiguration.ID);
			SetTraceInterval(serverConfiguration.Engine.TraceInterval);
			bool startNewSessionsAdHoc = GetSettingsManager().GetServerSettings().AdHocSettings.StartNewSessionsAdHocMode;
			// Every session gets a freshly built configuration. Persistence is forced to local
			// storage only when ad-hoc mode is off; with it on, each session keeps its current
			// mode.
			foreach (KeyValuePair<string, CollectorSession> sessionInterfaceByID in sessions)
			{
				await sessionInterfaceByID.Value.SetConfigurationAsync(sessionInterfaceByID.Value.CreateConfiguration());

				if (!startNewSessionsAdHoc)
				{
					await sessionInterfaceByID.Value.SetPersistenceModeAsync(SessionPersistenceMode.PersistLocally);
				}
			}

			if (SettingsChanged != null)
			{
				await SettingsChanged(new SettingsChangedEventArgs());
			}

			// Skipped when hubHandler is null.
			hubHandler?.UpdateMagHubClients(true);

			var flexMigrationEnabled = GetSettingsManager().GetServerSettings().FlexMigrationEnabled;
			StartFlexMigration(flexMigrationEnabled);
		}

		private async Task ApplyCloudAgentConfigAsync(CloudConnectAgentConfig config)
		{
			// A matching link ID means this config was already saved, so nothing is fetched or
			// changed.
			if (config.ConfigLinkID == GetSettingsManager().GetServerSettings().CloudServerSettings.AgentLinkID)
			{
				return;
			}

			// A service fault is reported and, like any other exception (including the empty-URL
			// one), skips the save and the event, so the config is applied again when it comes back.
			try
			{
				// Unlike the snapshot and sentinel methods, hubHandler is used here without a null
				// check.
				string configUrl = await hubHandler.GetAutoSentinelLinkFromConfig(config);
				if (string.IsNullOrEmpty(configUrl))
				{
					throw new Exception(ErrorMessages.QE());
				}

				await UseMagHubConfigUrlAsync(configUrl, true);
			}
			catch (ServiceFaultException ex)
			{
				ReportFault(ex);
				return;
			}

			// Reached only after the URL was applied, so the saved link ID marks a config as done
			// and makes the next identical one return early.
			ServerSettings serverSettings = GetSettingsManager().GetServerSettings();
			CloudServerSettings cloudServerSettings = serverSettings.CloudServerSettings;
			cloudServerSettings.AgentName = config.AgentName;
			cloudServerSettings.AgentLinkID = config.ConfigLinkID;
			GetSettingsManager().SaveServerSettings(serverSettings);
			AgentEnablementChanged?.Invoke(new AgentEnablementChangedArgs
			{
				Enabled = true
			});
		}

		private async Task<ICloudConnectSessionInfo[]> CollectSessionInfosAsync()
		{
			List<ICloudConnectSessionInfo> loadSessionInfos = new List<ICloudConnectSessionInfo>();
			// Only LND-mode sessions are included, and each one is awaited in turn.
			foreach (CollectorSession lndSessionProvider in sessions.Values.Where((CollectorSession js) => js.Mode == CollectorMode.LND))
			{
				DateTimeRange dateTimeRange = await hubSessions.GetSessionRangeAsync(lndSessionProvider.GetID());
				// The info is taken as of the end of the hub's range for that session.
				ICloudConnectSessionInfo cloudConnectSessionInfo = await lndSessionProvider.GetSessionInfoAsync(dateTimeRange.End);
				loadSessionInfos.Add(cloudConnectSessionInfo);
			}

			return loadSessionInfos.ToArray();
		}

		/// <summary>
		/// Returns the Magneto session snapshots from the Hub which belong to sessions of this controller.
		/// </summary>
		/// <returns></returns>
		private async Task<ISessionSnapshot[]> LoadSessionSnapshotsAsync()
		{
			if (hubHandler?.MagnetoClient == null)
			{
				// Returns an empty array rather than null, so callers can enumerate the result
				// directly.
				return new ISessionSnapshot[0];
			}

			var magnetoUniqueID = hubHandler?.MagnetoClient?.MagnetoUniqueID;
			// Covers a client that exists but has no unique ID yet.
			if (magnetoUniqueID == null) return new ISessionSnapshot[0];

			var allSnapshots = await hubSessions.GetSessionSnapshotsAsync(magnetoUniqueID);

			// A snapshot is kept when any Magneto-mode session has the same hub session ID.
			var snapshotsInThisLibrary = allSnapshots
				.Where(ss => sessions.Values
					.Any(sessionProvider => sessionProvider.Mode == CollectorMode.Magneto && sessionProvider.GetHubSessionID() == ss.HubSessionID));

			return snapshotsInThisLibrary.ToArray();
		}

		public async Task<IEnumerable<ClientSentinelInfo>> GetSentinels()
		{
			MagnetoClient magnetoClient = hubHandler?.MagnetoClient;
			if (magnetoClient == null)
			{
				// Null rather than empty when there is no client; CountSentinelsAsync turns this
				// into 0.
				return null;
			}

			var sentinelInfos = await magnetoClient.GetClusterSentinels();

			// Get a fresh copy of the sentinels from the hub and save them to settings in a background thread.
			List<ClientSentinelInfo> clientSentinelInfos = sentinelInfos?.Select(si => ConvertSentinelInfo(si)).ToList();
			if (clientSentinelInfos != null)
			{
				// Sorted by ShortenedLink, so the cached list and the returned list share one
				// order.
				clientSentinelInfos = clientSentinelInfos.OrderBy(info => info.ShortenedLink).ToList();
				// The save is awaited, so the caller still waits for it. Failures go to
				// ErrorOccurred through the handler passed to TaskHelper.CatchAsync.
				await TaskHelper.CatchAsync(Task.Run(delegate
				{
					MagHubClientSettings magHubClientSettings = GetSettingsManager().GetMagHubClientSettings();
					// Clear, refill and save run under one lock on the settings object, so
					// overlapping refreshes cannot interleave their lists.
					lock (magHubClientSettings)
					{
						magHubClientSettings.SentinelInfos.Clear();
						magHubClientSettings.SentinelInfos.AddRange(clientSentinelInfos);
						GetSettingsManager().SaveMagHubClientSettings(magHubClientSettings);
					}
				}), ex => ErrorOccurred?.Invoke(ex));
			}

			return clientSentinelInfos;
		}

		private async Task<int> CountSentinelsAsync()
		{
			IEnumerable<ClientSentinelInfo> enumerable = await GetSentinels();
			return enumerable?.Count() ?? 0;
		}

		private async Task<bool> SendLndRequestAsync(long sentinelId, string requestGuid, bool useArp, bool useSsdp, bool useSubnetPing, bool useZeroconf)
		{
			var magnetoClient = hubHandler?.MagnetoClient;
			if (magnetoClient == null)
			{
				throw new Exception(ErrorMessages.Qe());
			}

			var lndRequestMessage = new LndRequestMessage
			{
				SentinelID = sentinelId,
				MagnetoUniqueID = magnetoClient.MagnetoUniqueID,
				RequestGuid = requestGuid,
				UseProtocolArp = useArp,
				UseProtocolSsdp = useSsdp,
				UseProtocolSubnetPing = useSubnetPing,
				UseProtocolZeroconf = useZeroconf
			};
			// The 10-second token limits the wait for an LndRequestAcceptedMessage whose
			// RequestGuid matches this request. True is returned only after that await completes.
			await magnetoClient.SendMessageWithExpectedResponse<LndRequestAcceptedMessage>(
				new CancellationTokenSource(TimeSpan.FromSeconds(10.0)).Token,
				lndRequestMessage,
				ma => ma.RequestGuid == lndRequestMessage.RequestGuid,
				true);

			return true;
		}

		private async Task<bool> SendLndStopAsync(long sentinelId, string requestGuid)
		{
			var magnetoClient = hubHandler?.MagnetoClient;
			if (magnetoClient == null)
			{
				throw new Exception(ErrorMessages.Qe());
			}

			// Only posts to the outbox queue and waits for no reply; the result is SendAsync's
			// flag for whether the queue accepted the message.
			return await DataflowBlock.SendAsync<object>(magnetoClient.MagnetoMessageOutboxQueue,
				new LndStopMessage
				{
					SentinelID = sentinelId,
					MagnetoUniqueID = magnetoClient.MagnetoUniqueID,
					RequestGuid = requestGuid
				});
		}
	}
}
