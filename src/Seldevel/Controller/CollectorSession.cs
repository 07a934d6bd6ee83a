/*
 * One collector session of a controller, with its own ID, a hub session ID and a mode fixed at
 * construction. The async setters keep the configuration and the persistence mode in memory and
 * complete at once. CreateConfiguration reads the controller's trace interval when it is called,
 * so a later SetTraceInterval does not change configurations already made.
 */
using System;
using System.Threading.Tasks;
using Seldevel.Controller.Service;
using Seldevel.Model;

namespace Seldevel.Controller
{
    public class CollectorSession
    {
        private readonly ControllerService controller;
        private readonly string id;
        private readonly string hubSessionID;

        public readonly CollectorMode Mode;

        public CollectorSession(ControllerService controller, string id, CollectorMode mode, string hubSessionID)
        {
            this.controller = controller;
            this.id = id;
            this.Mode = mode;
            this.hubSessionID = hubSessionID;
        }

        /// <summary>
        /// Null until SetConfigurationAsync is called.
        /// </summary>
        public SessionConfiguration Configuration { get; private set; }

        /// <summary>
        /// AdHoc, the enum's first value, until SetPersistenceModeAsync is called.
        /// </summary>
        public SessionPersistenceMode PersistenceMode { get; private set; }

        public string GetID() => id;

        public string GetHubSessionID() => hubSessionID;

        /// <summary>
        /// A new configuration with the controller's current trace interval.
        /// </summary>
        public SessionConfiguration CreateConfiguration() => new SessionConfiguration { TraceInterval = controller.TraceInterval };

        /// <summary>
        /// The info is built from this session's own ID, not the hub session ID, together with the
        /// given time.
        /// </summary>
        public Task<ICloudConnectSessionInfo> GetSessionInfoAsync(DateTime since) =>
            Task.FromResult<ICloudConnectSessionInfo>(new CloudConnectSessionInfo(id, since));

        public Task SetConfigurationAsync(SessionConfiguration configuration)
        {
            Configuration = configuration;
            return Task.CompletedTask;
        }

        public Task SetPersistenceModeAsync(SessionPersistenceMode mode)
        {
            PersistenceMode = mode;
            return Task.CompletedTask;
        }
    }
}
