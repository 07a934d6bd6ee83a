/*
 * Holds app-wide state behind static accessors: the most recently constructed delegate, the open
 * summary window controllers, the app settings and the licence service, along with the server
 * passed to the constructor. Instance() and Server() read the shared field, so a delegate has to
 * be constructed before either is called. ReloadSentinels replaces the cached sentinel list with
 * what the server returns.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Licensing;
using ModalWindows;
using Seldevel.Controller;
using Seldevel.Model;

namespace App.Summaries
{
    public partial class AppDelegate
    {
        /// <summary>
        /// Every constructor overwrites this, so the last AppDelegate built is the one the static
        /// accessors use.
        /// </summary>
        static AppDelegate shared;
        /// <summary>
        /// DropClosedSummaryWindows removes each controller whose window is not visible, so a
        /// window that is hidden but still open is dropped as well.
        /// </summary>
        static readonly List<SummaryWindowController> summaryWindows = new List<SummaryWindowController>();
        static readonly AppSettings settings = new AppSettings();
        static readonly LicenseService license = new LicenseService();
        readonly IPingServer server;

        public AppDelegate(IPingServer server)
        {
            this.server = server;
            shared = this;
        }

        public List<ClientSentinelInfo> Sentinels { get; } = new List<ClientSentinelInfo>();

        public static AppDelegate Instance() => shared;

        public static IPingServer Server() => shared.server;

        public static LicenseService D() => license;

        public static List<SummaryWindowController> SummaryWindows() => summaryWindows;

        public static AppSettings Settings() => settings;

        public static CGRect SavedSummaryWindowFrame() => settings.SummaryWindowFrame;

        public static void CenterWindow(NSWindow window) => window.Center();

        /// <summary>
        /// Drops the closed summary windows.
        /// </summary>
        public static void DropClosedSummaryWindows() => summaryWindows.RemoveAll(controller => !controller.Window.IsVisible);

        /// <summary>
        /// Keeps the window's frame for the next summary window.
        /// </summary>
        public static void KeepSummaryWindowFrame(DocumentWindowController controller) => settings.SummaryWindowFrame = controller.Window.Frame;

        public async Task ReloadSentinels()
        {
            // The list is cleared only after the server answers, so if GetSentinels throws, the
            // old sentinels stay.
            IEnumerable<ClientSentinelInfo> sentinels = await Server().GetSentinels();
            Sentinels.Clear();
            Sentinels.AddRange(sentinels);
        }
    }
}
