/*
 * Starts the macOS application with a controller service rooted at a settings folder, and supplies
 * small AppKit helpers around it: an OK/Cancel confirmation, a save panel exposed as a task, a PNG
 * export of a window's content view, a window frame setter and app-level settings. Main creates
 * the shared application, then sets its delegate, and only then hands control to
 * NSApplication.Main. FilePickerDialog turns the panel's completion callback into a task by way of
 * a TaskCompletionSource.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using App.Summaries;
using AppKit;
using CoreGraphics;
using ModalWindows;
using Seldevel.Controller.Service;

namespace App
{
    static class MainClass
    {
        /// <summary>
        /// The start: the settings folder is the first argument, else one under the user's
        /// application data.
        /// </summary>
        public static void Main(string[] args)
        {
            // Init has to run first, because it creates SharedApplication, which the line that
            // sets the delegate reads.
            NSApplication.Init();
            // Only the first argument picks the folder. With no arguments the folder is "App"
            // under the user's application data, and all arguments still go on to
            // NSApplication.Main.
            string folder = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "App");
            // The delegate sees the service only as an IPingServer, and constructing AppDelegate
            // also makes it the shared instance.
            NSApplication.SharedApplication.Delegate = new AppDelegate(new ControllerService(folder));
            NSApplication.Main(args);
        }
    }

    public static class ConfirmDialog
    {
        /// <summary>
        /// Asks with OK and Cancel; true for OK.
        /// </summary>
        public static bool Ask(string title, string question)
        {
            var alert = new NSAlert { MessageText = title, InformativeText = question };
            alert.AddButton("OK");
            alert.AddButton("Cancel");
            // OK was added first, so it maps to First. Every other return, Cancel included, gives
            // false.
            return alert.RunModal() == (nint)NSAlertButtonReturn.First;
        }
    }

    public class FilePickerDialog
    {
        private readonly string title;
        private readonly NSWindow parent;
        private readonly string[] fileTypes;

        public FilePickerDialog(string title, NSWindow parent, string[] fileTypes)
        {
            this.title = title;
            this.parent = parent;
            this.fileTypes = fileTypes;
        }

        /// <summary>
        /// The chosen path; a cancelled panel throws OperationCanceledException.
        /// </summary>
        public Task<string> RunAsync()
        {
            // The sheet callback completes this source once, so awaiting callers get either the
            // path or a cancelled task.
            var chosen = new TaskCompletionSource<string>();
            NSSavePanel panel = NSSavePanel.SavePanel;
            panel.Title = title;
            panel.AllowedFileTypes = fileTypes;
            panel.BeginSheet(parent, result =>
            {
                // A result of 1 means a path was chosen. Any other result, such as 0, cancels.
                if (result == 1)
                {
                    chosen.SetResult(panel.Url.Path);
                }
                else
                {
                    chosen.SetCanceled();
                }
            });
            return chosen.Task;
        }
    }

    public static class ImageExporter
    {
        /// <summary>
        /// Draws the window's content view into a bitmap and writes it to the stream as a PNG.
        /// </summary>
        public static async Task ExportPngAsync(DocumentWindowController window, Stream stream)
        {
            NSView view = window.Window.ContentView;
            // The bitmap is sized to the view's bounds before CacheDisplay draws into it, so the
            // image has the size of the content view.
            NSBitmapImageRep bitmap = view.BitmapImageRepForCachingDisplayInRect(view.Bounds);
            view.CacheDisplay(view.Bounds, bitmap);
            // The whole PNG is built in memory and written in a single call. The stream is neither
            // flushed nor closed here and stays the caller's.
            await stream.WriteAsync(bitmap.RepresentationUsingTypeProperties(NSBitmapImageFileType.Png).ToArray());
        }
    }

    public static class WindowExtensions
    {
        public static void SetFrame(this NSWindow window, CGRect frame)
        {
            // Passing true asks the window to redraw at once.
            window.SetFrame(frame, true);
        }
    }

    public class AppSettings
    {
        /// <summary>
        /// A trace interval of 2.5 seconds until it is changed.
        /// </summary>
        public TimeSpan DefaultTraceInterval { get; set; } = TimeSpan.FromSeconds(2.5);
        /// <summary>
        /// Holds the default value until KeepSummaryWindowFrame stores a window's frame.
        /// </summary>
        public CGRect SummaryWindowFrame { get; set; }
    }
}
