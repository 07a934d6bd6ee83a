/*
 * Window plumbing for the app. DocumentWindowController builds a ModalWindow with a content
 * controller, a blank content view and a delegate that runs close actions. BetterModalController
 * tracks the dialogs it shows, so that while one is visible other windows can refuse key and main
 * status. ErrorReporter writes exceptions to standard error.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace ModalWindows {
    public class ContentController : NSViewController {
        readonly NSWindow window;

        /// <summary>
        /// The controller keeps a back-reference to its window, which GetWindow hands out.
        /// </summary>
        public ContentController(NSWindow window) => this.window = window;

        public NSWindow GetWindow() => window;
    }

    public class BaseTraceWindowContentView : NSView { }

    /// <summary>
    /// Runs the actions added with AddCloseAction when the window closes.
    /// </summary>
    public class ModalWindowDelegate : NSWindowDelegate {
        readonly List<Action> closeActions = new List<Action>();

        public void AddCloseAction(Action onClose) => closeActions.Add(onClose);

        /// <summary>
        /// Actions run in the order they were added, each time WillClose is called. An exception
        /// from one of them stops the ones after it.
        /// </summary>
        public override void WillClose(NSNotification notification) => closeActions.ForEach(action => action());
    }

    public class DocumentWindowController {
        public DocumentWindowController() {
            Window = new ModalWindow();
            Window.ContentViewController = new ContentController(Window);
            Window.ContentView = new BaseTraceWindowContentView();
            // This delegate runs the actions added through AddCloseAction, each wrapped so that it
            // receives this controller.
            Window.Delegate = new ModalWindowDelegate();
        }

        public ModalWindow Window { get; }

        public ContentController GetContentController() => Window.GetContentController();

        /// <summary>
        /// Runs the action with this controller when its window closes.
        /// </summary>
        public void AddCloseAction(Action<DocumentWindowController> onClose) => Window.Delegate.AddCloseAction(() => onClose(this));
    }

    public class ErrorReporter {
        static readonly ErrorReporter reporter = new ErrorReporter();

        public static ErrorReporter Instance() => reporter;

        /// <summary>
        /// Only the exception is written to standard error.
        /// </summary>
        public void Report(Exception ex, bool isFatal, NSWindow window, string title, string message) => Console.Error.WriteLine(ex);
    }

    /// <summary>
    /// The open dialogs: while any is visible, other windows refuse key and main status.
    /// </summary>
    public static class BetterModalController {
        static readonly List<NSWindow> dialogs = new List<NSWindow>();

        /// <summary>
        /// A dialog counts only while it is visible. A dialog closed directly, not through
        /// CloseAll, stays in the list but no longer enforces modality.
        /// </summary>
        public static bool IsModalityEnforced => dialogs.Exists(dialog => dialog.IsVisible);

        /// <summary>
        /// Showing the same dialog twice lists it twice.
        /// </summary>
        public static void Show(NSWindow dialog) {
            dialogs.Add(dialog);
            dialog.MakeKeyAndOrderFront(null);
        }

        public static void CloseAll() {
            // The list is copied and cleared before any dialog closes, so close actions that call
            // Show or CloseAll do not change the list being walked.
            NSWindow[] open = dialogs.ToArray();
            dialogs.Clear();
            foreach (NSWindow dialog in open) {
                dialog.Close();
            }
        }

        /// <summary>
        /// Orders each listed dialog to the front in the order they were shown, which leaves the
        /// newest frontmost.
        /// </summary>
        public static void EnforceOrdering() => dialogs.ForEach(dialog => dialog.OrderFront(null));
    }
}
