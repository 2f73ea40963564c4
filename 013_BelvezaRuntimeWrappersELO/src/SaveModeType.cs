/*
 * Mode argument for SaveObject; its two values are 1 and 2, and no member is 0.
 */
using System.Runtime.InteropServices;

namespace Belveza.Runtime.Wrappers.ELO
{
	[ComVisible(true)]
	public enum SaveModeType
	{
		Backup = 1,
		Restore = 2
	}
}
