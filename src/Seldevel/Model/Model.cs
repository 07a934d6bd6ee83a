/*
 * Model types shared by the controller and the UI: collector and persistence modes, summaries
 * known only by a name, session info that pairs a session ID with a time, and a client-side
 * sentinel record.
 */
using System;

namespace Seldevel.Model
{
    public interface IComment { }

    public enum CommentAction { }

    public enum CollectorMode
    {
        LND,
        Magneto,
    }

    public enum SessionPersistenceMode
    {
        AdHoc,
        PersistLocally,
    }

    public interface ISummary
    {
        /// <summary>
        /// The summary's name.
        /// </summary>
        string GetName();
    }

    public class Summary : ISummary
    {
        private readonly string name;

        public Summary(string name)
        {
            this.name = name;
        }

        public string GetName() => name;
    }

    public interface ICloudConnectSessionInfo
    {
        string SessionID { get; }
        DateTime Since { get; }
    }

    /// <summary>
    /// Both values are fixed at construction and cannot change afterwards.
    /// </summary>
    public class CloudConnectSessionInfo : ICloudConnectSessionInfo
    {
        public CloudConnectSessionInfo(string sessionID, DateTime since)
        {
            SessionID = sessionID;
            Since = since;
        }

        public string SessionID { get; }
        public DateTime Since { get; }
    }

    /// <summary>
    /// ControllerService.ConvertSentinelInfo fills this from the hub's SentinelInfo, and
    /// MagHubClientSettings keeps a list of them.
    /// </summary>
    public class ClientSentinelInfo
    {
        public long UniqueID { get; set; }
        public string Name { get; set; }
        public string ShortenedLink { get; set; }
    }
}
