/*
 * Serializable server settings: a named configuration with engine options, and server-wide ad hoc,
 * cloud and migration settings. Initializers create each nested section object and set the 2.5
 * second trace interval, so a newly created object has all of its sections present.
 */
using System;

namespace Seldevel.Settings.Server
{
    public class ServerConfiguration
    {
        public string ID { get; set; }
        public EngineConfiguration Engine { get; set; } = new EngineConfiguration();
    }

    public class EngineConfiguration
    {
        public TimeSpan TraceInterval { get; set; } = TimeSpan.FromSeconds(2.5);
    }

    public class ServerSettings
    {
        public AdHocSettings AdHocSettings { get; set; } = new AdHocSettings();
        public CloudServerSettings CloudServerSettings { get; set; } = new CloudServerSettings();
        public bool FlexMigrationEnabled { get; set; }
    }

    public class AdHocSettings
    {
        public bool StartNewSessionsAdHocMode { get; set; }
    }

    public class CloudServerSettings
    {
        public string AgentName { get; set; }
        public string AgentLinkID { get; set; }
    }
}
