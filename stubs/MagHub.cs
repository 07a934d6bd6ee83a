// Stand-in for the hub service and its client library (MagHubClient, MagHubShared): the hub is a
// server that commands sentinels on other machines and is not rebuilt here. This one keeps its
// sentinels and session snapshots in memory, answers an LND request for a sentinel it holds, and
// receives what is posted to the client's outbox.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using MagHubShared.Messaging.Messages.MagnetoMessages;
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace MagHubShared.Messaging.Messages.MagnetoMessages
{
	public class SentinelInfo
	{
		public long UniqueID { get; set; }
		public string Name { get; set; }
		public string ShortenedLink { get; set; }
	}

	public class CloudConnectAgentConfig
	{
		public string ConfigLinkID { get; set; }
		public string AgentName { get; set; }
	}

	public interface ISessionSnapshot
	{
		string HubSessionID { get; }
	}

	public class SessionSnapshot : ISessionSnapshot
	{
		public string HubSessionID { get; set; }
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
	}
}

namespace MagHubShared.Messaging.Messages.SentinelMessages
{
	public class LndRequestMessage
	{
		public long SentinelID { get; set; }
		public string MagnetoUniqueID { get; set; }
		public string RequestGuid { get; set; }
		public bool UseProtocolArp { get; set; }
		public bool UseProtocolSsdp { get; set; }
		public bool UseProtocolSubnetPing { get; set; }
		public bool UseProtocolZeroconf { get; set; }
	}

	public class LndRequestAcceptedMessage
	{
		public string RequestGuid { get; set; }
	}

	public class LndStopMessage
	{
		public long SentinelID { get; set; }
		public string MagnetoUniqueID { get; set; }
		public string RequestGuid { get; set; }
	}
}

namespace MagHubClient
{
	public class MagHubClientHandler
	{
		public MagnetoClient MagnetoClient { get; private set; }

		public int Updates { get; private set; }

		public void Connect(string configUrl) => MagnetoClient = new MagnetoClient();

		public void UpdateMagHubClients(bool force) => Updates++;

		/// <summary>
		/// The link the hub keeps for a config's link ID; empty when the config has none.
		/// </summary>
		public Task<string> GetAutoSentinelLinkFromConfig(CloudConnectAgentConfig config) =>
			Task.FromResult(string.IsNullOrEmpty(config.ConfigLinkID) ? "" : "maghub:" + config.ConfigLinkID);
	}

	public class MagnetoClient
	{
		private readonly List<SentinelInfo> sentinels = new List<SentinelInfo>();
		private long lastSentinelID;

		public MagnetoClient()
		{
			MagnetoMessageOutboxQueue = new ActionBlock<object>(message => Received.Add(message));
		}

		public string MagnetoUniqueID { get; } = Guid.NewGuid().ToString();

		public ITargetBlock<object> MagnetoMessageOutboxQueue { get; }

		/// <summary>
		/// What the hub has received from the outbox.
		/// </summary>
		public List<object> Received { get; } = new List<object>();

		public List<SessionSnapshot> Sessions { get; } = new List<SessionSnapshot>();

		public Task<IEnumerable<SentinelInfo>> GetClusterSentinels() =>
			Task.FromResult<IEnumerable<SentinelInfo>>(sentinels.ToList());

		public Task<SentinelInfo> CreateSentinel(string name)
		{
			var sentinel = new SentinelInfo { UniqueID = ++lastSentinelID, Name = name, ShortenedLink = Guid.NewGuid().ToString("N").Substring(0, 8) };
			sentinels.Add(sentinel);
			return Task.FromResult(sentinel);
		}

		public Task DeleteSentinel(long uniqueID, bool deleteData)
		{
			sentinels.RemoveAll(s => s.UniqueID == uniqueID);
			return Task.CompletedTask;
		}

		public Task<IEnumerable<ISessionSnapshot>> GetSessionSnapshots(string magnetoUniqueID) =>
			Task.FromResult(magnetoUniqueID == MagnetoUniqueID ? Sessions.ToList<ISessionSnapshot>() : Enumerable.Empty<ISessionSnapshot>());

		/// <summary>
		/// Waits for the hub's answer to a message until the token is cancelled; then throws when
		/// throwOnTimeout is set, else gives default.
		/// </summary>
		public async Task<T> SendMessageWithExpectedResponse<T>(CancellationToken token, object message, Func<T, bool> isExpected, bool throwOnTimeout)
		{
			object answer = message is LndRequestMessage request && sentinels.Any(s => s.UniqueID == request.SentinelID)
				? new LndRequestAcceptedMessage { RequestGuid = request.RequestGuid }
				: null;
			if (answer is T response && isExpected(response))
			{
				return response;
			}

			try
			{
				await Task.Delay(Timeout.Infinite, token);
			}
			catch (OperationCanceledException) when (!throwOnTimeout)
			{
			}

			return default;
		}
	}
}
