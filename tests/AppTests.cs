/*
 * Drives the macOS app layer (AppDelegate, window controllers, modal windows and the program entry
 * point) against ControllerService. Static switches script the user's choices before each call:
 * NSAlert.Answer sets how the delete confirmation is answered, and NSSavePanel.ChosenPath sets
 * what the save panel picks. Poll waits for file and clipboard results that may land after a call
 * returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using App;
using App.Summaries;
using AppKit;
using CoreGraphics;
using ModalWindows;
using Seldevel.Controller.Service;
using Seldevel.Model;
using Xunit;

// AppDelegate and the AppKit stand-ins keep static state, so these tests share one class and never
// run at once.
public class AppTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own unused temporary
    /// folder path.
    /// </summary>
    private readonly string folder = ControllerServiceTests.NewFolder();

    // A file that is still open for writing cannot be read yet; that counts as not done.
    private static bool Poll(Func<bool> done)
    {
        // Wraps the check so an IOException from a half-written file counts as not done instead of
        // failing the test.
        bool Done()
        {
            try { return done(); } catch (IOException) { return false; }
        }
        // Tries up to 100 times with 50 ms pauses, so the wait tops out at about 5 seconds.
        for (int i = 0; i < 100 && !Done(); i++)
        {
            Thread.Sleep(50);
        }
        // A last check after the loop lets a result that arrives during the final pause still
        // pass.
        return Done();
    }

    [Fact]
    public async Task SentinelsAreCreatedAndDeletedOnlyWhenConfirmed()
    {
        var service = new ControllerService(folder);
        await service.UseMagHubConfigUrlAsync("maghub:test", false);
        var app = new AppDelegate(service);
        var hub = service.hubHandler.MagnetoClient;

        await app.CreateSentinel("s1");
        Assert.Equal("s1", Assert.Single(await hub.GetClusterSentinels()).Name);
        Assert.Equal("s1", Assert.Single(app.Sentinels).Name);

        // Answering with the second button declines the confirmation, so the sentinel must stay on
        // the hub.
        NSAlert.Answer = NSAlertButtonReturn.Second;
        await app.DeleteSentinel("s1");
        Assert.Single(await hub.GetClusterSentinels());

        // The first button confirms, and the sentinel then disappears from both the hub and the
        // delegate's own list.
        NSAlert.Answer = NSAlertButtonReturn.First;
        await app.DeleteSentinel("s1");
        Assert.Empty(await hub.GetClusterSentinels());
        Assert.Empty(app.Sentinels);
    }

    [Fact]
    public async Task SummaryWindowsAreRefusedWithoutTheLicence()
    {
        // The delegate is built only for the static state the static summary methods read. In a
        // fresh folder each method is expected to return null and leave no window tracked.
        new AppDelegate(new ControllerService(folder));
        Assert.Null(await AppDelegate.OpenSummaryWindow());
        Assert.Null(await AppDelegate.ShowNewSummaryWindow());
        Assert.Null(await AppDelegate.CreateSummaryWindow(new Summary("s")));
        Assert.Empty(AppDelegate.SummaryWindows());
    }

    [Fact]
    public void CopyImageWritesAPngFileOrTheClipboard()
    {
        var window = new DocumentWindowController();
        window.Window.SetFrame(new CGRect(0, 0, 40, 30));
        var pasteboard = NSPasteboard.GeneralPasteboard;
        pasteboard.ClearContents();
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
        // Checks the first four bytes of the PNG signature.
        bool IsPng(byte[] bytes) => bytes.Take(4).SequenceEqual(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' });

        // A null window must be handled without throwing and without putting anything on the
        // pasteboard.
        AppDelegate.CopyImage(null, true);
        // A null chosen path acts as a cancelled save panel, so no file is written.
        NSSavePanel.ChosenPath = null;
        AppDelegate.CopyImage(window, false);
        Assert.Empty(pasteboard.Items);

        NSSavePanel.ChosenPath = path;
        AppDelegate.CopyImage(window, false);
        // The write may finish after the call returns, so the check polls until the file exists
        // and starts with the PNG signature.
        Assert.True(Poll(() => File.Exists(path) && IsPng(File.ReadAllBytes(path))));
        Assert.Empty(pasteboard.Items);

        AppDelegate.CopyImage(window, true);
        Assert.True(Poll(() => pasteboard.Items.Count == 1));
        Assert.True(IsPng(Assert.IsType<NSImage>(pasteboard.Items[0]).Data.ToArray()));
    }

    [Fact]
    public void ModalWindowGivesWayToOpenDialogs()
    {
        var window = new ModalWindow();
        var dialog = new ModalWindow();
        // While the dialog is shown, the other modal window must refuse to become key or main.
        BetterModalController.Show(dialog);
        Assert.False(window.CanBecomeKeyWindow);
        Assert.False(window.CanBecomeMainWindow);

        // Forcing the window key is expected to hide the open dialog and then let the window take
        // key status.
        window.BecomeKeyWindow();
        Assert.False(dialog.IsVisible);
        Assert.True(window.CanBecomeKeyWindow && window.IsKeyWindow);
    }

    [Fact]
    public void TheStartMakesTheSettingsFolder()
    {
        // The folder argument becomes the settings folder, and Main must create it and register
        // the singleton delegate with the shared application.
        MainClass.Main(new[] { folder });
        Assert.True(Directory.Exists(folder));
        Assert.Same(AppDelegate.Instance(), NSApplication.SharedApplication.Delegate);
    }
}
