/*
 * A ScannerProfile subclass that adds nothing; its constructor only calls the base constructor.
 */
namespace Belveza.Imaging
{
	public class GenericScannerProfile : ScannerProfile
	{
		public GenericScannerProfile() : base() {}
	}
}
