using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Belveza.Imaging
{
	public class ClipPagesOptions
	{
		/// <summary>
		/// Constructs a new options object
		/// </summary>
		public ClipPagesOptions() { }

		/// <summary>
		/// Constructs a new options object and sets the file names and deletion flag
		/// </summary>
		/// <param name="files">the files to clip</param>
		/// <param name="outputfilename">the output filename</param>
		/// <param name="deletefiles">the delete flag for the original files</param>
		public ClipPagesOptions(string[] files,string outputfilename,bool deletefiles = false) { 
			m_inputFileNames = files;
			m_outputFileName = outputfilename;
			m_deleteFiles = deletefiles;
		}

		/// <summary>
		/// Set to true to merge back sides of duplex scans (default=false)
		/// </summary>
		public bool BackSideMerge { get { return m_backSideMerge; } set { m_backSideMerge = value; } }

		/// <summary>
		/// the JPEG quality to use for clipping (default=80)
		/// </summary>
		public int ClipJpegQuality { get { return m_clipJpegQuality; } set { m_clipJpegQuality = value; } }

		/// <summary>
		/// whether to delete the files that are clipped (default=false);
		/// </summary>
		public bool DeleteFiles { get { return m_deleteFiles; } set { m_deleteFiles = value; } }

		/// <summary>
		/// The caption to use for the error pages (default="Fehlerhafte Bildseite")
		/// </summary>
		public string ErrPageCaption { get { return m_errPageCaption; } set { m_errPageCaption = value; } }
		
		/// <summary>
		/// the location text for the error pages (default="Ursprünglicher Speicherort:")
		/// </summary>
		public string ErrPageLocationText { get { return m_errPageLocationText; } set { m_errPageLocationText = value; } }
		
		/// <summary>
		/// the size text for the error pages (default="Dateigröße:")
		/// </summary>
		public string ErrPageSizeText { get { return m_errPageSizeText; } set { m_errPageSizeText = value; } }
		
		/// <summary>
		/// The text to use for the error pages (deffault="Die ursprüngliche Bildseite konnte nicht in das TIF Image eingebettet werden, 
		///	da diese defekt war.\nStatt dessen wurde diese Fehlerseite hinzugefügt.")
		/// </summary>
		public string ErrPageText { get { return m_errPageText; } set { m_errPageText = value; } }
		
		/// <summary>
		/// An array of file names to process
		/// </summary>
		public string[] InputFileNames { get { return m_inputFileNames; } set { m_inputFileNames = value; } }

		/// <summary>
		/// An array of byte arrays to process
		/// </summary>
		public IEnumerable<byte[]> InputFileData { get { return m_inputFileData; } set { m_inputFileData = value; } }

		/// <summary>
		/// the tolerance in which pages are checked for identity (default=8000)
		/// </summary>
		public int FileReplaceTolerance { get { return m_fileReplaceTolerance; } set { m_fileReplaceTolerance = value; } }

		/// <summary>
		/// Whether the settings contain input files that can be processed
		/// </summary>
		public bool HasInputFiles { get { return m_inputFileNames != null && m_inputFileNames.Length != 0; } }

		/// <summary>
		/// Whether the settings contain input data that can be processed
		/// </summary>
		public bool HasInputFileData { get { return m_inputFileData != null && m_inputFileData.Count() > 0; } }

		/// <summary>
		/// the InvalidFileHandling (Default = ThrowError)
		/// </summary>
		public InvalidFileHandling InvalidFileHandling { get { return m_invalidFileHandling; } set { m_invalidFileHandling = value; } }

		/// <summary>
		/// Contains one filename for each file that caused partial results in the fileoperation
		/// </summary>
		public StringCollection InvalidFileNames { get { return m_invalidFileNames; } }
		
		/// <summary>
		/// the name of the file that the results are written to
		/// </summary>
		public string OutputFileName { get { return m_outputFileName; } set { m_outputFileName = value; } }
		
		/// <summary>
		/// the result of the operation - possible values are NoError and PartialResult, 
		///		Errors result in an exception
		/// </summary>
		public ImageOperationResult Result { get { return m_result; } set { m_result = value; } }
		
		/// <summary>
		/// sets generating a PDFA format export
		/// </summary>
		public bool UsePDFAFormat { get { return m_usePDFAFormat; } set { m_usePDFAFormat = value; } }
		
		private bool m_backSideMerge = false;
		private int m_clipJpegQuality = 80;
		private bool m_deleteFiles = false;
		private string m_errPageCaption = "Fehlerhafte Bildseite";
		private string m_errPageText = "Die ursprüngliche Bildseite konnte nicht in das TIF Image eingebettet werden, " 
			+"da diese defekt war.\nStatt dessen wurde diese Fehlerseite hinzugefügt.";
		private string m_errPageLocationText = "Ursprünglicher Speicherort:";
		private string m_errPageSizeText = "Dateigröße:";
		private string[] m_inputFileNames = new string[] {};
		private IEnumerable<byte[]> m_inputFileData = null;
		private int m_fileReplaceTolerance = 8000;
		private InvalidFileHandling m_invalidFileHandling = InvalidFileHandling.ThrowError;
		private StringCollection m_invalidFileNames = new StringCollection();
		private string m_outputFileName = string.Empty;
		private ImageOperationResult m_result = ImageOperationResult.NoError;
		private bool m_usePDFAFormat = false;
	}
}
