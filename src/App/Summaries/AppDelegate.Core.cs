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
        static AppDelegate shared;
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

        public static AppDelegate A() => shared;

        public static IPingServer B() => shared.server;

        public static LicenseService D() => license;

        public static List<SummaryWindowController> F() => summaryWindows;

        public static List<SummaryWindowController> G() => summaryWindows;

        public static AppSettings h() => settings;

        public static CGRect ag() => settings.SummaryWindowFrame;

        public static Task<SummaryWindowController> A(string summaryName, ISummary summary) => CreateSummaryWindow(summary, summaryName);

        public static void A(NSWindow window) => window.Center();

        /// <summary>
        /// Drops the closed summary windows.
        /// </summary>
        public static void X() => summaryWindows.RemoveAll(controller => !controller.Window.IsVisible);

        /// <summary>
        /// Keeps the window's frame for the next summary window.
        /// </summary>
        public static void A(DocumentWindowController controller) => settings.SummaryWindowFrame = controller.d().Frame;

        public async Task aL()
        {
            IEnumerable<ClientSentinelInfo> sentinels = await B().GetSentinels();
            Sentinels.Clear();
            Sentinels.AddRange(sentinels);
        }
    }
}
