/*
 * Exports the sords of an existing index-server search to a spreadsheet or delimited text file.
 * ProcessRecord fetches results in pages of 200 and builds one header row. Each column is a field
 * path, and each data row is filled by evaluating those paths against a dictionary of the sord's
 * properties and index values. Rows go through an ExportDoc. An .xlsx file name selects the NPOI
 * workbook writer and any other name selects the quoted CSV writer. Unless KeepSearchOpen is set,
 * the search is closed at the end, even after a failure.
 */
using System;
using System.Linq;
using System.Text;
using System.Management.Automation;
using Belveza.Parsers.Expressions;
using JalteTia.IndexServer;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Assert = Belveza.Utils.Assert;

namespace CalriZa
{
	/// <summary>
	/// exports the result of a search to a csv file
	/// </summary>
	[Cmdlet(VerbsData.Export, "ELOSearchResult")]
	[CmdletDescription("Export a search result to a CSV file")]
	public class ExportELOSearchResultCmd : IXCmdlet
	{
		#region Parameters

		/// <summary>
		/// Search id of the elo search result to export
		/// </summary>
		[Parameter(Mandatory = true, HelpMessage = "Search ID of elo")]
		public string SearchId { get; set; }

		/// <summary>
		/// File name of the csv file
		/// </summary>
		[Parameter(Mandatory = true, HelpMessage = "Export filename")]
		public string FileName { get; set; }
		
		/// <summary>
		/// Include the short name
		/// </summary>
		[Parameter(Mandatory=false, HelpMessage = "Include the short name")]
		public SwitchParameter IncludeShortName { get; set; }

		/// <summary>
		/// Include the external date
		/// </summary>
		[Parameter(Mandatory=false, HelpMessage = "Include the external date")]
		public SwitchParameter IncludeExternalDate { get; set; }

		/// <summary>
		/// Include the insertion date
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Include the insertion date")]
		public SwitchParameter IncludeInsertDate { get; set; }

		/// <summary>
		/// Include field names of the mask
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Include field names of the mask")]
		public SwitchParameter IncludeMaskFields { get; set; }

		/// <summary>
		/// Field paths to include in export
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Field names")]
		public string[] FieldNames { get; set; } = new string[0];

		/// <summary>
		/// Field captions to include in export
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Field captions")]
		public string[] FieldCaptions { get; set; } = new string[0];

		/// <summary>
		/// Delimiter of csv file
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Delimiter")]
		public string Delimiter { get; set; } = ";";

		/// <summary>
		/// Quote of csv file. Quote is put around any field
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Quote char")]
		public string Quote { get; set; } = "\"";

		/// <summary>
		/// Specifies the encoding of the output file
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Encoding of the output file")]
		public Encoding Encoding { get; set; } = Encoding.UTF8;


		/// <summary>
		/// Do not call findClose when finished
		/// </summary>
		[Parameter(Mandatory=false, HelpMessage = "Do not call findClose on exit")]
		public SwitchParameter KeepSearchOpen { get; set; }

		#endregion

		#region Subclasses

		/// <summary>
		/// Lets the export loop write rows without knowing the output format. Disposing the
		/// document is what completes the file.
		/// </summary>
		private abstract class ExportDoc : IDisposable
		{
			public abstract void Dispose();
			public abstract void PutData(string[] parts);
		}

		private class ExportExcelDoc : ExportDoc
		{
			private FileStream m_fileStream = null;
			private ISheet m_sheet = null;
			/// <summary>
			/// Index of the next row to create. It is post-incremented before any cell is written,
			/// so a failure in the first row (index 0) is reported as "row 1".
			/// </summary>
			private int m_rowNum = 0;
			private ICreationHelper m_ch = null;
			private IWorkbook m_wb = null;

			public ExportExcelDoc(string fileName)
			{
				m_fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
				m_wb = new XSSFWorkbook();
				var sheet = m_wb.CreateSheet("Sheet1");
				m_ch = m_wb.GetCreationHelper();
				m_sheet = sheet;
			}

			public override void PutData(string[] parts)
			{
				IRow row = m_sheet.CreateRow(m_rowNum++);
				try
				{
					for (var cellNr = 0; cellNr < parts.Length; cellNr++)
					{
						ICell cell = row.CreateCell(cellNr);
						// Null values become empty cells. The replacement is written back into the
						// caller's array.
						if (parts[cellNr] == null)
							parts[cellNr] = "";
						cell.SetCellValue(m_ch.CreateRichTextString(parts[cellNr]));
					}
				}
				catch (Exception ex)
				{
					throw new Exception($"Error putting in row {m_rowNum}: " + ex.Message, ex);
				}

			}
			public override void Dispose()
			{
				// The workbook is built in memory and reaches the file only here, so no rows are
				// saved unless the document is disposed.
				m_wb.Write(m_fileStream, false);
				if (m_fileStream != null)
					m_fileStream.Dispose();
			}
		}

		private class ExportCSVDoc : ExportDoc
		{
			private string m_quote;
			private string m_delimiter;
			private StreamWriter m_streamWriter = null;

			public ExportCSVDoc(string fileName, Encoding enc, string quote, string delimiter)
			{
				m_streamWriter = new StreamWriter(fileName, false, enc);
				m_quote = quote;
				m_delimiter = delimiter;
			}

			/// <summary>
			/// Quotes every part in place with the configured quote string, then joins the parts
			/// with the delimiter into one line.
			/// </summary>
			public override void PutData(string[] parts)
			{
				for (var n = 0; n < parts.Length; n++)
					parts[n] = FormatCSV.Quote(parts[n], m_quote);
				m_streamWriter.WriteLine(string.Join(m_delimiter, parts));
			}

			public override void Dispose()
			{
				if (m_streamWriter != null)
					m_streamWriter.Dispose();
			}
		}

		#endregion

		/// <summary>
		/// Process of data
		/// </summary>
		protected override void ProcessRecord()
		{
			base.ProcessRecord();

            SordZ ACLS = SordC.mbLean;
            // Page size for findNextSords. startIndex then advances by the number of sords
            // actually returned.
            int rowsPerIteration = 200;
            int startIndex = 0;
            bool gotFirstSord = false;
            // Built once as the header and then reused for every data row, so its length fixes the
            // column count at fieldNames.Count.
            string[] parts = null;
			List<string> fieldNames = new List<string>();
            List<string> fieldCaptions = new List<string>();

            // Add special fields
            if (this.IncludeShortName.ToBool())
            {
                // Special fields come before the user's FieldNames. Each one adds a name and a
                // caption together, so the two lists stay index-aligned.
                fieldNames.Add("{$Sord.name}");
				fieldCaptions.Add($"Kurzbezeichnung");
            }

            if (this.IncludeExternalDate.ToBool())
            {
                fieldNames.Add("{$Sord.XDateIso}");
				fieldCaptions.Add($"Datum");
            }

            if (this.IncludeInsertDate.ToBool())
            {
                fieldNames.Add("{$Sord.IDateIso}");
				fieldCaptions.Add($"Arch.Datum");
            }

			// Append remaining fields
			if (this.FieldNames != null) fieldNames.AddRange(this.FieldNames);
			// Captions may be fewer than names. A column without a caption uses its field path as
			// its header, and surplus captions are ignored.
			if (this.FieldCaptions != null) fieldCaptions.AddRange(this.FieldCaptions);

            ExpressionDictionary objectValues = new ExpressionDictionary();
            ExpressionParser parser = new ExpressionParser();


			// The format depends only on the extension, compared case-insensitively. "Out.XLSX"
			// gives Excel and "out.txt" gives CSV. Encoding, Quote and Delimiter apply only to
			// CSV.
			var isExceldoc = this.FileName.ToLower().EndsWith(".xlsx");

			WriteVerbose($"Before opening output file {this.FileName}");

			// The finally block closes the search even if opening the file or exporting throws.
			try
			{

			// The using block disposes the document on exit, which for Excel is when the workbook
			// is written.
			using (var doc = isExceldoc ? (ExportDoc)new ExportExcelDoc(this.FileName) : new ExportCSVDoc(this.FileName, this.Encoding, this.Quote, this.Delimiter))
			{
				WriteVerbose($"After opening output file ...");

				while (true)
				{
					var findResult = this.Connection.IXConnection.Ix.findNextSords(this.SearchId, startIndex, rowsPerIteration, ACLS);
					WriteVerbose($"Processing sords {startIndex} --> {rowsPerIteration}");

					// The header is written once, at the first non-empty page. If the search
					// returns no sords, the file is created but left empty.
					if ((findResult.sords != null) && (findResult.sords.Length > 0))
					{

						// put in heading once for all sords:
						if (!gotFirstSord)
						{
							// Add mask fields of the ELO mask to the parts
							if (this.IncludeMaskFields.ToBool())
							    
							{
							    // Mask fields come only from the first sord's mask. A field path
							    // already in the list is not added twice, so a user-given path
							    // keeps its own caption.
							    Sord sord = findResult.sords[0];
							    DocMask docMask = this.Connection.IXConnection.Ix.checkoutDocMask(sord.maskName, DocMaskC.mbAll, LockC.NO);

							    foreach (DocMaskLine line in docMask.lines)
							    {
							        // Uses the same "{$ObjKey.name}" form as the per-sord
							        // dictionary keys, so these paths resolve to index values.
							        string fieldName = $"{{$ObjKey.{line.key}}}";
							        if (!fieldNames.Contains(fieldName))
							        {
										fieldNames.Add(fieldName);
										fieldCaptions.Add(line.name);
                                    }
							    }
							}

							// transform to an array
							parts = fieldNames.Select((f, i) => i < fieldCaptions.Count ? fieldCaptions[i] : f).ToArray();
							// Example: names [{$Sord.name}, {$ObjKey.X}] with captions
							// [Kurzbezeichnung] give the header "Kurzbezeichnung", "{$ObjKey.X}".
							doc.PutData(parts);
							gotFirstSord = true;
						}

						// put in values of sords
						foreach (Sord sord in findResult.sords)
						{
							// Cleared for each sord so values from the previous row cannot leak
							// into this one.
							objectValues.Clear();
							objectValues.Add("{$Sord.name}", sord.name);
							objectValues.Add("{$Sord.guid}", sord.guid);
							objectValues.Add("{$Sord.id}", sord.id);
							objectValues.Add("{$Sord.XDateIso}", sord.XDateIso);
							objectValues.Add("{$Sord.IDateIso}", sord.IDateIso);

							foreach (ObjKey key in sord.objKeys)
							{
								// Multiple values are joined with ¶, so data ["A","B"] becomes
								// "A¶B". Null or empty data becomes an empty string.
								string keyValue = (key.data != null) && (key.data.Length > 0) ? string.Join("¶", key.data) : string.Empty;
								string keyName = $"{{$ObjKey.{key.name}}}";
								// The first ObjKey with a given name wins. Later duplicates are
								// skipped rather than causing a duplicate-key Add.
								if (!objectValues.ContainsKey(keyName))
									objectValues.Add(keyName, keyValue);
							}

							for (var n = 0; n < parts.Length; n++)
							{
								// Each column's field path is evaluated against this sord's
								// dictionary. A null result becomes an empty cell.
								object value = parser.Eval(fieldNames[n], objectValues);
								parts[n] = value == null ? string.Empty : value.ToString();
							}

							// Both writers may change the parts array in place. That is harmless
							// because every entry is overwritten for the next row.
							doc.PutData(parts);
						}

						// Example: pages of 200 and then 37 move startIndex to 200 and then 237.
						startIndex = startIndex + findResult.sords.Length;
					}

					// The loop ends once the server reports no further results.
					if (!findResult.moreResults)
					{
						break;
					}
					else
					{
						findResult = this.Connection.IXConnection.Ix.findNextSords(findResult.searchId, startIndex, rowsPerIteration, ACLS);
					}
				}
			}
			}
			finally
			{
            if (!this.KeepSearchOpen.ToBool())
            {
                // Releases the search on the server by SearchId unless KeepSearchOpen was given.
                Connection.IXConnection.Ix.findClose(SearchId);
            }
			}
		}
	}
}
