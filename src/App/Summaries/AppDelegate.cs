using System;
using System.Linq;
using System.Threading.Tasks;
using Foundation;
using AppKit;
using Seldevel.Model;
using System.IO;
using LocalizationResources;
using Seldevel.Controller;

namespace App.Summaries
{
    public partial class AppDelegate : NSApplicationDelegate
    {
        public static async Task<SummaryWindowController> OpenSummaryWindow()
        {
            // Only the first visible window is reused. Hidden controllers are ignored and never
            // brought forward.
            var existingWindow = G().FirstOrDefault(x => x.Window.IsVisible);
            if (existingWindow != null)
            {
                existingWindow.Window.MakeKeyAndOrderFront(A());
                return existingWindow;
            }
            else
            {
                var sum = await B().GetAllTargetsSummaryAsync();
                var name = sum?.B();

                // With no name for the all-targets summary, no window is opened and the result is
                // null.
                if (name != null)
                {
                    return await A(name, null);
                }
                else
                {
                    return null;
                }
            }
        }

        public static async Task<SummaryWindowController> ShowNewSummaryWindow()
        {
            return await CreateSummaryWindow();
        }

        public static async Task<SummaryWindowController> CreateSummaryWindow(ISummary summary = null, string summaryName = null)
        {
            // Outside pro mode, no summary is created and callers receive null.
            if (!D().IsProMode())
            {
                return null;
            }

            ISummary newSummary;
            // A given summary takes precedence over a name. With neither, an automatically named
            // summary is created.
            if (summary != null)
            {
                newSummary = summary;
            }
            else if (summaryName != null)
            {
                newSummary = await B().CreateNewSummaryAsync(summaryName);
            }
            else
            {
                newSummary = await B().CreateNewSummaryAutoNamedAsync();
            }

            // The frame is read before the new controller exists and applied only after the window
            // is set up, so creating the window does not change the frame that gets restored.
            var savedFrame = ag();
            var controller = new SummaryWindowController(newSummary);
            await controller.ViewModel.A(h().DefaultTraceInterval);
            controller.Window.Delegate.B(new Action(X));
            A(controller.Window);

            controller.h().E().A(savedFrame);
            controller.Window.MakeKeyAndOrderFront(A());
            controller.A(new Action<ModalWindows.DocumentWindowController>(A));
            F().Add(controller);
            return controller;
        }

        public async Task CreateSentinel(string sentinelName)
        {
            ClientSentinelInfo sentinel = await B().CreateSentinel(sentinelName);
            await aL();
        }

        public async Task DeleteSentinel(string name)
        {
            var sentinels = await B().GetSentinels();
            var question = $"{jr.abs.fB()}{name}{jr.abs.bd()}";
            var confirmed = GO.A(jr.abs.fa(), question);
            if (confirmed)
            {
                // The name match is exact and case-sensitive. The list is fetched before the
                // prompt is shown.
                ClientSentinelInfo sentinel = sentinels.FirstOrDefault(x => x.Name.Equals(name));
                await B().DeleteSentinel(sentinel.UniqueID, false);
                await aL();
            }
        }

        public static async void CopyImage(ModalWindows.DocumentWindowController window = null, bool copyToClipboard = false)
        {
            if (window == null)
            {
                return;
            }

            try
            {
                Stream stream;
                if (!copyToClipboard)
                {
                    var dialog = new FilePickerDialog(Strings.ImageExportDialogTitle, window.d(), new string[] { jr.abs.fA() });
                    string opened = await dialog.a();
                    stream = File.Open(opened, FileMode.Create);
                }
                else
                {
                    stream = new MemoryStream();
                }
                // Disposed when the try block ends, so the chosen file is closed even if the export throws.
                using Stream ownedStream = stream;
                await ImageExporter.A(window, stream);
                await stream.FlushAsync();
                // The stream is flushed before reading, and only the in-memory branch is read
                // back, so the cast to MemoryStream matches how the stream was created.
                if (copyToClipboard)
                {
                    NSImage image = new NSImage(NSData.FromArray((stream as MemoryStream).ToArray()));
                    // Clearing the general pasteboard first means the image becomes its only
                    // content, rather than sitting alongside older items.
                    NSPasteboard.GeneralPasteboard.ClearContents();
                    NSPasteboard pasteboard = NSPasteboard.GeneralPasteboard;
                    INSPasteboardWriting[] items = new NSImage[] { image };
                    pasteboard.WriteObjects(items);
                }
            }
            catch (OperationCanceledException)
            {
                // Ignore
            }
            catch (Exception ex)
            {
                global::ModalWindows.ErrorReporter.b().A(ex, false, window.Window, null, null);
            }
        }
    }
}
