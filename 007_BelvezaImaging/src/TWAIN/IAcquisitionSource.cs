using System;

namespace Belveza.Imaging.TWAIN
{
	/// <summary>
	/// a source that acquires page images into a target directory
	/// </summary>
	public interface IAcquisitionSource
	{
		string TargetDir { get; set; }

		bool Start(IntPtr windowHandle);
		bool Scan();
		bool Stop();
	}
}
