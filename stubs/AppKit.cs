// Stand-in for macOS AppKit (Xamarin.Mac names and shapes), which does not exist here: only the
// members the project calls. There is no screen and no event loop: windows keep their frame,
// visibility and key state; a view renders as a blank PNG of its size; the answer a person would
// give to an alert or a save panel is a static value set before it opens (default: cancel).
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using SkiaSharp;

namespace AppKit
{
	public class NSApplicationDelegate : NSObject { }

	public class NSApplication : NSObject
	{
		public static NSApplication SharedApplication { get; private set; }
		public NSApplicationDelegate Delegate { get; set; }

		public static void Init() => SharedApplication = new NSApplication();

		// No event loop: returns at once.
		public static void Main(string[] args) { }
	}

	[Flags]
	public enum NSWindowStyle { Titled = 1, Closable = 2, Miniaturizable = 4, Resizable = 8 }

	public enum NSBackingStore { Buffered = 2 }

	public class NSScreen : NSObject
	{
		public static NSScreen MainScreen => null;
	}

	public class NSViewController : NSObject { }

	public class NSWindowDelegate : NSObject
	{
		public virtual void WillClose(NSNotification notification) { }
	}

	public class NSWindow : NSObject
	{
		public NSWindow(CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation, NSScreen screen)
		{
			Frame = contentRect;
		}

		public NSViewController ContentViewController { get; set; }
		public NSView ContentView { get; set; }
		public NSWindowDelegate Delegate { get; set; }
		public bool AutorecalculatesKeyViewLoop { get; set; }
		public bool IsVisible { get; private set; }
		public bool IsKeyWindow { get; private set; }
		public CGRect Frame { get; private set; }

		public void SetFrame(CGRect frameRect, bool display)
		{
			Frame = frameRect;
			if (ContentView != null)
			{
				ContentView.Frame = new CGRect(0, 0, frameRect.Width, frameRect.Height);
			}
		}

		// With no screen to centre on, the frame stays.
		public void Center() { }

		public void OrderFront(NSObject sender) => IsVisible = true;

		public void MakeKeyAndOrderFront(NSObject sender)
		{
			OrderFront(sender);
			if (CanBecomeKeyWindow)
			{
				BecomeKeyWindow();
			}
		}

		public void Close()
		{
			IsVisible = IsKeyWindow = false;
			Delegate?.WillClose(new NSNotification());
		}

		public virtual void BecomeKeyWindow() => IsKeyWindow = true;
		public virtual bool CanBecomeKeyWindow => true;
		public virtual bool CanBecomeMainWindow => true;
	}

	public class NSView : NSObject
	{
		public CGRect Frame { get; set; }
		public CGRect Bounds => new CGRect(0, 0, Frame.Width, Frame.Height);

		public NSBitmapImageRep BitmapImageRepForCachingDisplayInRect(CGRect rect) =>
			new NSBitmapImageRep { Bitmap = new SKBitmap((int)rect.Width, (int)rect.Height) };

		// Nothing is drawn: the view renders blank.
		public void CacheDisplay(CGRect rect, NSBitmapImageRep bitmapImageRep) => bitmapImageRep.Bitmap.Erase(SKColors.White);
	}

	public enum NSBitmapImageFileType { Png = 4 }

	public class NSBitmapImageRep : NSObject
	{
		internal SKBitmap Bitmap;

		public NSData RepresentationUsingTypeProperties(NSBitmapImageFileType storageType)
		{
			using SKData data = Bitmap.Encode(SKEncodedImageFormat.Png, 100);
			return NSData.FromArray(data.ToArray());
		}
	}

	public interface INSPasteboardWriting { }

	public class NSImage : NSObject, INSPasteboardWriting
	{
		public NSImage(NSData data)
		{
			Data = data;
		}

		public NSData Data { get; }
	}

	public class NSPasteboard : NSObject
	{
		public static NSPasteboard GeneralPasteboard { get; } = new NSPasteboard();
		public List<INSPasteboardWriting> Items { get; } = new List<INSPasteboardWriting>();

		public void ClearContents() => Items.Clear();

		public bool WriteObjects(INSPasteboardWriting[] objects)
		{
			Items.AddRange(objects);
			return true;
		}
	}

	public enum NSAlertButtonReturn { First = 1000, Second = 1001 }

	public class NSAlert : NSObject
	{
		// The button a person would press: the second, Cancel, unless set.
		public static NSAlertButtonReturn Answer = NSAlertButtonReturn.Second;

		public string MessageText { get; set; }
		public string InformativeText { get; set; }

		public void AddButton(string title) { }

		public nint RunModal() => (nint)Answer;
	}

	public class NSSavePanel : NSObject
	{
		// The path a person would choose: null, a cancel, unless set.
		public static string ChosenPath;

		public static NSSavePanel SavePanel => new NSSavePanel();
		public string Title { get; set; }
		public string[] AllowedFileTypes { get; set; }
		public NSUrl Url { get; private set; }

		public void BeginSheet(NSWindow window, Action<nint> onComplete)
		{
			Url = ChosenPath == null ? null : NSUrl.FromFilename(ChosenPath);
			onComplete(Url == null ? 0 : 1);
		}
	}
}
