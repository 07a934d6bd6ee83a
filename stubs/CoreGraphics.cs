// Stand-in for macOS CoreGraphics (Xamarin.Mac names and shapes), which does not exist here.
namespace CoreGraphics
{
	public record struct CGRect(double X, double Y, double Width, double Height)
	{
		public static readonly CGRect Empty;
	}
}
