/*
 * A window whose typed properties cast the base content controller, content view and delegate to
 * app-specific types. It consults BetterModalController on focus changes. While modality is
 * enforced, the window refuses key and main status and has ordering enforced instead.
 */
using System;
using System.Reflection;
using AppKit;
using CoreGraphics;
using Foundation;

namespace ModalWindows {
    public class ModalWindow : NSWindow {
        /// <summary>
        /// Assigned only through the ContentViewController setter, so GetContentController returns
        /// the last controller given there.
        /// </summary>
        ContentController contentController;

        [Obfuscation(Exclude = true)]
        public ContentController ContentViewController {
            // The cast throws InvalidCastException if the base holds a controller of another type.
            get { return (ContentController)base.ContentViewController; }
            set {
                this.SetContentController(value);
                base.ContentViewController = value;
            }
        }

        public ContentController GetContentController() {
            return contentController;
        }

        void SetContentController(ContentController controller) {
            this.contentController = controller;
        }

        [Obfuscation(Exclude = true)]
        public BaseTraceWindowContentView ContentView {
            get { return (BaseTraceWindowContentView)base.ContentView; }
            set { base.ContentView = value; }
        }

        [Obfuscation(Exclude = true)]
        public ModalWindowDelegate Delegate {
            get { return (ModalWindowDelegate)base.Delegate; }
            set { base.Delegate = value; }
        }

        public ModalWindow()
        : base(CGRect.Empty, NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable | NSWindowStyle.Resizable, NSBackingStore.Buffered, false, NSScreen.MainScreen) {
            this.AutorecalculatesKeyViewLoop = true;
        }

        public override void BecomeKeyWindow() {
            base.BecomeKeyWindow();
            // Runs after the base handling, each time this window becomes key.
            BetterModalController.CloseAll();
        }

        public override bool CanBecomeKeyWindow {
            get {
                // While modality is enforced, ordering is re-enforced and key status refused.
                // CanBecomeMainWindow below applies the same rule to main status.
                if (BetterModalController.IsModalityEnforced) {
                    BetterModalController.EnforceOrdering();

                    return false;
                }
                return true;
            }
        }
        public override bool CanBecomeMainWindow {
            get {
                if (BetterModalController.IsModalityEnforced) {
                    BetterModalController.EnforceOrdering();

                    return false;
                }
                return true;
            }
        }
    }
}
