/*
 * Runs OCR over TIFF files taken from the ELO client's post box, filling in page text only where a
 * page has none. CollectItems must run first; it walks the client's list and records each TIFF
 * path with its list line. ProcessNextItem then handles one file per call. It reads the existing
 * text of each frame, has the client orient and OCR the pages without text, writes that text back
 * into the file and appends an OCRResultEntry to m_results. The client connection is opened on
 * first use through EloServer and kept for later calls.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Belveza.Runtime.Wrappers.ELO;

namespace Belveza.Imaging.OCR.ELO
{
	public class ELOClientOCRRecognitionTask : OCRRecognitionTask
	{
		private ELOAutomationObject	m_elo			= null;
		private List<string>		m_fileNames		= null;
		private List<int>			m_lineNumbers	= null;

		public ELOClientOCRRecognitionTask() : base()
		{
			m_caption		= "ELO Client OCR Recognition";
			m_description	= "OCR Information wird Hilfe des ELO Clients ausgelesen und in die TIFF-Dateien übertragen";
		}
		/// <summary>
		/// Rückgabe ELOAutomationObject
		/// </summary>
		protected ELOAutomationObject EloServer 
		{
			get 
			{
				if(m_elo == null) 
				{
					// The connection opens on first access. If no user is logged on, it is
					// disposed and cleared before throwing, so the next access tries again.
					m_elo = new ELOAutomationObject("ELO.professional");
					if(m_elo.ActiveUserId == -1) 
					{
						m_elo.Dispose();
						m_elo = null;
						throw new Exception("Error while accessing ELO client. No user logged on to repository");
					}
				}
				return m_elo;
			}
		}
		/// <summary>
		/// Somit können Items aufgebaut werden. sie dient dem Zweck, das sie die auszugebenden Eckdaten wie Anzahl
		/// Item-Caption erstellt.
		/// </summary>
		public override void CollectItems() 
		{
			int		eloResult	= 0;
			int		lineNumber	= 0;
			List<string>	fileNames	= new List<string>();
			List<int>		eloLines	= new List<int>();

			while(true) 
			{
				// Line numbers advance until the client returns -6 for the end of the list, and
				// only results -5 and -7 are read as entries with a post file. Non-TIFF files are
				// skipped but still use up a line number, so each stored line matches its position
				// in the client's list.
				eloResult = EloServer.PrepareObjectEx(-1, lineNumber, 0);

				if(eloResult == -6)
					break; // End of list reached => break while loop

				if(eloResult == -5 || eloResult == -7)
				{
					string fileName = EloServer.ActivePostFile;
					if (fileName.EndsWith(".tif", true, null) || fileName.EndsWith(".tiff", true, null))
					{
						fileNames.Add(EloServer.ActivePostFile);
						eloLines.Add(lineNumber);
					}
				} 
				lineNumber++;
			}

			m_fileNames		= fileNames;
			m_itemIndex		= 0;
			m_totalCount	= fileNames.Count;
			m_lineNumbers	= eloLines;

			if(m_fileNames.Count > 0)
				m_itemCaption	= Path.GetFileName(m_fileNames[0]);

		}

		/// <summary>
		/// ProcessNextItem verarbeitet den nächsten Auftrag, beziehungsweise den nächsten Task. Dieser Task wird bei einem erfolgreichen
		/// Befehl mit True, ansonsten mit False zurückgeben.
		/// </summary>
		/// <returns>true if success</returns>
		public override bool ProcessNextItem() 
		{
			bool retValue	= false;

			// Returns false once every collected file has been handled, and also when a file fails
			// to load. The index still advances in that case, so the next call moves on to the
			// next file.
			if(m_itemIndex < m_fileNames.Count) 
			{
				ImageDocument	image			= new ImageDocument();
				OCRResultEntry	ocrItem		 	= new OCRResultEntry();

				ocrItem.FileName				= m_fileNames[m_itemIndex];
				ocrItem.FileID					= m_lineNumbers[m_itemIndex];

				if(image.Load(ocrItem.FileName)) 
				{
					bool missingFound	= false;
					int	 frameCount		= image.FrameCount;

					for(int i = 0; i < frameCount; i++) 
					{
						image.FrameIndex				= i;

						OCRPageItem ocrPageItem			= new OCRPageItem();
						ocrPageItem.PageIndex			= i;
						ocrPageItem.Text				= image.GetFullTextInfo();
						ocrPageItem.Width				= image.Width;
						ocrPageItem.Height				= image.Height;

						// Pages with empty text are marked so that only they are sent to OCR
						// later.
						if(ocrPageItem.Text == "") 
						{
							ocrPageItem.IsMissing		= true;
							missingFound				= true;
						}
						ocrItem.Pages.Add(ocrPageItem);
					}
					// The file is unloaded before OrientFile and OCR run against it, and it is
					// loaded again afterwards for writing.
					image.Unload();

					if(missingFound) 
					{
						int	 resultCode	= 0;

						// OrientFile must return 1; anything else throws before m_itemIndex
						// advances, so a repeated call retries the same file.
						if((resultCode = EloServer.OrientFile(ocrItem.FileName)) == 1) 
						{
							for(int i = 0; i < frameCount; i++) 
							{
								// Pages were added in frame order, so Pages[i] is frame i.
								OCRPageItem ocrPageItem		= ocrItem.Pages[i];

								if(ocrPageItem.IsMissing) 
								{
									int elapsedTime			= Environment.TickCount;

									EloServer.OcrClearRect();
									EloServer.OcrAddRect("0,0,999,999");
									EloServer.OcrAnalyze(ocrItem.FileName, i);
									ocrPageItem.Text		= EloServer.OcrGetText(0);

									elapsedTime				= Environment.TickCount - elapsedTime;
								}
							}
							if(image.Load(ocrItem.FileName)) 
							{
								for(int i = 0; i < frameCount; i++) 
								{
									OCRPageItem ocrPageItem	= ocrItem.Pages[i];

									if(ocrPageItem.IsMissing) 
									{
										image.FrameIndex		= i;
										image.SetFullTextInfo(ocrPageItem.Text);

										// The sizes are read again from the reloaded file, after
										// orientation.
										ocrPageItem.Width		= image.Width;
										ocrPageItem.Height		= image.Height;
										ocrPageItem.IsMissing	= false;
									}
								}
								image.Save();
								image.Unload();

								retValue	= true;
							}
						} 
						else 
						{
							throw new Exception(string.Format("Error orientieng the file '{0}', ResultCode := {1}", ocrItem.FileName, resultCode));
						}
					} 
					else 
					{
						retValue	= true;
					}
					// The entry is recorded even when the reload fails and the method returns
					// false.
					m_results.Add(ocrItem);
				}
				m_itemIndex++;

				if(m_itemIndex < m_fileNames.Count)
					m_itemCaption	= Path.GetFileName(m_fileNames[m_itemIndex]);
			}
			return retValue;
		}
	}
}
