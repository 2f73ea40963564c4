namespace Belveza.Imaging
{
	/// <summary>result of an image file operation</summary>
	public enum ImageOperationResult
	{
		NoError,
		PartialResult
	}

	/// <summary>what to do with an input file that can't be read</summary>
	public enum InvalidFileHandling
	{
		ThrowError
	}

	/// <summary>colour mode of a scanner profile</summary>
	public enum ScannerColor
	{
		TrueColor
	}

	/// <summary>output format of a scanner profile</summary>
	public enum ScannerOutputFormat
	{
		PDF
	}

	/// <summary>how ImageDocument rotates: RotateVirtual turns the displayed frame, not the file</summary>
	public enum ImagingRotationMode
	{
		RotateVirtual
	}

	/// <summary>zoom modes of the image control</summary>
	public enum ImagingZoomMode
	{
		ImgZoomNone,
		ImgZoomFit,
		ImgZoomFitWidth
	}
}
