// Stand-in for macOS Foundation (Xamarin.Mac names and shapes), which does not exist here: only the
// members the project calls.
namespace Foundation
{
	public class NSObject { }

	public class NSData : NSObject
	{
		private byte[] bytes;

		public static NSData FromArray(byte[] buffer) => new NSData { bytes = (byte[])buffer.Clone() };

		public byte[] ToArray() => (byte[])bytes.Clone();
	}

	public class NSUrl : NSObject
	{
		private NSUrl(string path)
		{
			Path = path;
		}

		public string Path { get; }

		public static NSUrl FromFilename(string path) => new NSUrl(path);
	}

	public class NSNotification : NSObject { }
}
