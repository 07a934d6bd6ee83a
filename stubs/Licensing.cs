// Stand-in for the licence service, which does not exist here: it grants no pro mode, and nothing
// can set it.
namespace Licensing
{
	public class LicenseService
	{
		public bool IsProMode() => false;
	}
}
