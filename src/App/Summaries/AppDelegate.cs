/*
 * Opens and reuses summary windows, creates and deletes sentinels through the server, and exports
 * a document window as a PNG to a file or to the clipboard. The shared SummaryWindows() list ties
 * these together: each new controller is added to it, its close actions drop closed windows and
 * store the window frame, and OpenSummaryWindow checks it for a visible window before creating
 * one.
 */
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
            // Only a visible window is reused, so windows still in the list but hidden do not
            // block a new one.
            var existingWindow = SummaryWindows().FirstOrDefault(x => x.Window.IsVisible);
            if (existingWindow != null)
            {
                existingWindow.Window.MakeKeyAndOrderFront(Instance());
                return existingWindow;
            }
            else
            {
                // With no visible window, the server's all-targets summary supplies the name; a
                // null summary or name means no window is opened and null is returned.
                var sum = await Server().GetAllTargetsSummaryAsync();
                var name = sum?.GetName();

                if (name != null)
                {
                    return await CreateSummaryWindow(null, name);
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
            // Outside pro mode no summary is created on the server and callers get null, so every
            // caller must handle a null controller.
            if (!D().IsProMode())
            {
                return null;
            }

            ISummary newSummary;
            // A given summary wins over a name, and a name wins over server auto-naming.
            if (summary != null)
            {
                newSummary = summary;
            }
            else if (summaryName != null)
            {
                newSummary = await Server().CreateNewSummaryAsync(summaryName);
            }
            else
            {
                newSummary = await Server().CreateNewSummaryAutoNamedAsync();
            }

            // The saved frame is read before the new controller registers its own close action.
            var savedFrame = SavedSummaryWindowFrame();
            var controller = new SummaryWindowController(newSummary);
            await controller.ViewModel.SetTraceIntervalAsync(Settings().DefaultTraceInterval);
            // The close action removes closed controllers from the shared list, so a closed window
            // is not reused.
            controller.Window.Delegate.AddCloseAction(DropClosedSummaryWindows);
            CenterWindow(controller.Window);

            // The saved frame is applied after centering, so centering only shows when that frame
            // does not move the window.
            controller.GetContentController().GetWindow().SetFrame(savedFrame);
            controller.Window.MakeKeyAndOrderFront(Instance());
            controller.AddCloseAction(KeepSummaryWindowFrame);
            // Adding the controller here is what lets OpenSummaryWindow find and reuse it.
            SummaryWindows().Add(controller);
            return controller;
        }

        public async Task CreateSentinel(string sentinelName)
        {
            await Server().CreateSentinel(sentinelName);
            // Reloading afterwards keeps the local sentinel list in step with the server.
            await ReloadSentinels();
        }

        public async Task DeleteSentinel(string name)
        {
            // The list is fetched before the dialog, and the sentinel is then matched by exact,
            // case-sensitive name.
            var sentinels = await Server().GetSentinels();
            var question = $"{jr.abs.fB()}{name}{jr.abs.bd()}";
            var confirmed = ConfirmDialog.Ask(jr.abs.fa(), question);
            if (confirmed)
            {
                ClientSentinelInfo sentinel = sentinels.FirstOrDefault(x => x.Name.Equals(name));
                await Server().DeleteSentinel(sentinel.UniqueID, false);
                await ReloadSentinels();
            }
        }

        /// <summary>
        /// Being async void, it catches its own errors, because callers cannot await it or observe
        /// its exceptions.
        /// </summary>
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
                    // A cancelled picker is meant to land in the OperationCanceledException
                    // handler below, which ignores it.
                    var dialog = new FilePickerDialog(Strings.ImageExportDialogTitle, window.Window, new string[] { jr.abs.fA() });
                    string opened = await dialog.RunAsync();
                    stream = File.Open(opened, FileMode.Create);
                }
                else
                {
                    stream = new MemoryStream();
                }
                // Disposed when the try block ends, so the chosen file is closed even if the export throws.
                using Stream ownedStream = stream;
                await ImageExporter.ExportPngAsync(window, stream);
                await stream.FlushAsync();
                if (copyToClipboard)
                {
                    // The cast holds because the clipboard branch always uses a MemoryStream.
                    NSImage image = new NSImage(NSData.FromArray((stream as MemoryStream).ToArray()));
                    // The pasteboard is cleared first, so the image replaces its old contents.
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
                // Any other failure is reported against the source window.
                ModalWindows.ErrorReporter.Instance().Report(ex, false, window.Window, null, null);
            }
        }
    }
}
