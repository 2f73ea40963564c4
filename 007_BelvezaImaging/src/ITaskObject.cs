namespace Belveza.Imaging
{
	/// <summary>
	/// a task that works through a list of items one by one (as OCRRecognitionTask does)
	/// </summary>
	public interface ITaskObject
	{
		string Caption { get; }
		string Description { get; }
		string ItemCaption { get; }
		int ItemIndex { get; }
		int TotalCount { get; }

		void CollectItems();
		bool ProcessNextItem();
	}
}
