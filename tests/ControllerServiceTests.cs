/*
 * Tests ControllerService through its IPingServer and IPingServerSettings interfaces, each test
 * with its own temporary folder. A fresh SettingsManager on that folder reads back what the
 * service saved. After the service connects through the test config URL, hubHandler.MagnetoClient
 * exposes Sessions, Received and an outbox queue, which the tests seed or inspect. Sessions are
 * added with AddSession, giving an id, a CollectorMode and a hub session id. The mode and the hub
 * session id decide what the collecting methods return.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MagHubShared.Messaging.Messages.MagnetoMessages;
using MagHubShared.Messaging.Messages.SentinelMessages;
using Seldevel.Controller;
using Seldevel.Controller.Service;
using Seldevel.Model;
using Seldevel.Persistence;
using Xunit;

public class ControllerServiceTests
{
    /// <summary>
    /// Only builds a unique path from a GUID in "N" form (32 hex digits) and does not create the
    /// directory. AppTests reuses it.
    /// </summary>
    internal static string NewFolder() => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

    private readonly string folder = NewFolder();

    /// <summary>
    /// Connects through the test config URL so hubHandler.MagnetoClient is set before the test
    /// starts.
    /// </summary>
    private async Task<ControllerService> ConnectedService()
    {
        var service = new ControllerService(folder);
        await service.UseMagHubConfigUrlAsync("maghub:test", false);
        return service;
    }

    [Fact]
    public async Task ApplyCloudAgentConfigConnectsSavesAndRaisesOnceForANewLink()
    {
        var service = new ControllerService(folder);
        IPingServerSettings settings = service;
        int enabledEvents = 0;
        // Counts only events that report enabling, so the tally shows how many times the agent was
        // switched on.
        service.AgentEnablementChanged += args => enabledEvents += args.Enabled ? 1 : 0;

        // A first link ID must connect a client, save the agent name and link ID, and raise
        // exactly one enabled event.
        await settings.ApplyCloudAgentConfigAsync(new CloudConnectAgentConfig { ConfigLinkID = "L1", AgentName = "agent" });
        var client = service.hubHandler.MagnetoClient;
        Assert.NotNull(client);
        var saved = new SettingsManager(folder).GetServerSettings().CloudServerSettings;
        Assert.Equal(("agent", "L1"), (saved.AgentName, saved.AgentLinkID));
        Assert.Equal(1, enabledEvents);

        // Repeating link L1, even with another agent name, keeps the same client and raises no
        // further event.
        await settings.ApplyCloudAgentConfigAsync(new CloudConnectAgentConfig { ConfigLinkID = "L1", AgentName = "other" });
        Assert.Same(client, service.hubHandler.MagnetoClient);
        Assert.Equal(1, enabledEvents);

        // An empty link ID must throw and leave the saved link at L1 with no event.
        await Assert.ThrowsAsync<Exception>(() => settings.ApplyCloudAgentConfigAsync(new CloudConnectAgentConfig { ConfigLinkID = "", AgentName = "none" }));
        Assert.Equal("L1", new SettingsManager(folder).GetServerSettings().CloudServerSettings.AgentLinkID);
        Assert.Equal(1, enabledEvents);
    }

    [Fact]
    public async Task GetSentinelsSortsAndSavesTheHubsSentinels()
    {
        var service = new ControllerService(folder);
        IPingServer server = service;
        // Without a hub connection, the service yields null sentinels and a count of zero.
        Assert.Null(await server.GetSentinels());
        Assert.Equal(0, await server.CountSentinelsAsync());

        await service.UseMagHubConfigUrlAsync("maghub:test", true);
        foreach (var name in new[] { "a", "b", "c", "d" })
        {
            await server.CreateSentinel(name);
        }

        // The expected names follow the hub's sentinels ordered by ShortenedLink, not by creation
        // order.
        var expected = (await service.hubHandler.MagnetoClient.GetClusterSentinels()).OrderBy(s => s.ShortenedLink).Select(s => s.Name);
        Assert.Equal(expected, (await server.GetSentinels()).Select(s => s.Name));
        // The saved SentinelInfos keep the same order as the returned list.
        Assert.Equal(expected, new SettingsManager(folder).GetMagHubClientSettings().SentinelInfos.Select(s => s.Name));
        Assert.Equal(4, await server.CountSentinelsAsync());
        // A new service on the same folder gets a client at construction, so the connection is
        // restored from saved settings.
        Assert.NotNull(new ControllerService(folder).hubHandler.MagnetoClient);
    }

    [Fact]
    public async Task LndRequestIsAcceptedAndStopReachesTheHub()
    {
        IPingServer unconnected = new ControllerService(folder);
        // An unconnected service must throw instead of returning false.
        await Assert.ThrowsAsync<Exception>(() => unconnected.SendLndRequestAsync(1, "g", true, true, true, true));

        var service = await ConnectedService();
        IPingServer server = service;
        var sentinel = await server.CreateSentinel("s");
        // Both calls only report acceptance; what reaches the hub is checked after disposal.
        Assert.True(await server.SendLndRequestAsync(sentinel.UniqueID, "g1", true, false, true, false));
        Assert.True(await server.SendLndStopAsync(sentinel.UniqueID, "g2"));

        var client = service.hubHandler.MagnetoClient;
        // Awaiting the outbox queue's Completion after Dispose waits until queued messages have
        // gone out, so Received is complete when read.
        service.Dispose();
        await client.MagnetoMessageOutboxQueue.Completion;
        // Only the stop message is expected on the hub, carrying the sentinel ID, its request GUID
        // and the client's Magneto ID.
        var stop = Assert.IsType<LndStopMessage>(Assert.Single(client.Received));
        Assert.Equal((sentinel.UniqueID, "g2", client.MagnetoUniqueID), (stop.SentinelID, stop.RequestGuid, stop.MagnetoUniqueID));
    }

    [Fact]
    public async Task CollectSessionInfosGivesOneInfoPerLndSessionSinceTheHubsEnd()
    {
        var service = await ConnectedService();
        var end = new DateTime(2026, 12, 1, 8, 0, 0);
        // A hub snapshot for "lnd" whose End is the time every Since value is measured from.
        service.hubHandler.MagnetoClient.Sessions.Add(new SessionSnapshot { HubSessionID = "lnd", Start = end.AddHours(-1), End = end });
        service.AddSession(new CollectorSession(service, "lnd", CollectorMode.LND, "h1"));
        // The Magneto session is added to show that it produces no info.
        service.AddSession(new CollectorSession(service, "magneto", CollectorMode.Magneto, "h2"));

        // Exactly one info is expected, for the LND session, with Since equal to the snapshot's
        // End.
        var info = Assert.Single(await ((IPingServer)service).CollectSessionInfosAsync());
        Assert.Equal(("lnd", end), (info.SessionID, info.Since));
    }

    [Fact]
    public async Task LoadSessionSnapshotsKeepsThoseOfThisServicesMagnetoSessions()
    {
        IPingServer unconnected = new ControllerService(folder);
        // Without a client there are no snapshots to load, so the result is empty, not null.
        Assert.Empty(await unconnected.LoadSessionSnapshotsAsync());

        var service = await ConnectedService();
        foreach (var id in new[] { "h1", "h2", "h3" })
        {
            // h3 matches no session, and h2 belongs to an LND session, so only h1 should come
            // back.
            service.hubHandler.MagnetoClient.Sessions.Add(new SessionSnapshot { HubSessionID = id });
        }
        service.AddSession(new CollectorSession(service, "magneto", CollectorMode.Magneto, "h1"));
        service.AddSession(new CollectorSession(service, "lnd", CollectorMode.LND, "h2"));

        var snapshot = Assert.Single(await ((IPingServer)service).LoadSessionSnapshotsAsync());
        Assert.Equal("h1", snapshot.HubSessionID);
    }

    [Fact]
    public async Task ApplySettingsConfiguresSessionsAndFollowsTheSettings()
    {
        var interval = TimeSpan.FromSeconds(7);
        var service = new ControllerService(folder);
        // Relies on the constructor above having created the folder, since File.WriteAllText does
        // not create directories. The "00:00:07" interval equals the 7 seconds set above.
        File.WriteAllText(Path.Combine(folder, "ServerConfiguration.json"), "{\"ID\":\"server\",\"Engine\":{\"TraceInterval\":\"00:00:07\"}}");
        var manager = new SettingsManager(folder);
        var serverSettings = manager.GetServerSettings();
        // Saving through SettingsManager keeps the ID and trace interval from the hand-written
        // file while turning on flex migration.
        serverSettings.FlexMigrationEnabled = true;
        manager.SaveServerSettings(serverSettings);
        var sessions = new[] { new CollectorSession(service, "a", CollectorMode.LND, null), new CollectorSession(service, "b", CollectorMode.Magneto, null) };
        foreach (var session in sessions)
        {
            service.AddSession(session);
        }
        int changed = 0;
        // Counts SettingsChanged events; the handler returns a Task because the event expects an
        // asynchronous handler.
        service.SettingsChanged += args => { changed++; return Task.CompletedTask; };

        await ((IPingServerSettings)service).ApplySettingsAsync();
        // With ad-hoc mode off, every session takes the 7-second interval and persists locally.
        Assert.All(sessions, s => Assert.Equal((interval, SessionPersistenceMode.PersistLocally), (s.Configuration.TraceInterval, s.PersistenceMode)));
        // One apply is expected to read the ID, raise one event, push one hub update and start
        // flex migration.
        Assert.Equal(("server", 1, 1, true), (service.ServerID, changed, service.hubHandler.Updates, service.FlexMigrationRunning));

        serverSettings.FlexMigrationEnabled = false;
        // Turning on ad-hoc mode for new sessions should affect the session added next.
        serverSettings.AdHocSettings.StartNewSessionsAdHocMode = true;
        manager.SaveServerSettings(serverSettings);
        var adHoc = new CollectorSession(service, "c", CollectorMode.LND, null);
        service.AddSession(adHoc);
        await ((IPingServerSettings)service).ApplySettingsAsync();
        // The session added after the change is expected to run ad hoc with the same interval, and
        // turning flex migration off stops it.
        Assert.Equal((interval, SessionPersistenceMode.AdHoc), (adHoc.Configuration.TraceInterval, adHoc.PersistenceMode));
        Assert.False(service.FlexMigrationRunning);
    }
}
