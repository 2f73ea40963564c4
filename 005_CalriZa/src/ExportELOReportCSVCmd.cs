/*
 * Pages through report entries from the index server. It writes them as delimited rows to FileName
 * or, with Direct, sends each ReportInfo to the pipeline. ProcessRecord fills a FindReportInfo
 * from whichever filters are set and writes a header row when a file is given. It then fetches
 * 1000 entries per call with findFirstReportInfos and findNextReportInfos until moreResults is not
 * true. ActionNo is applied on the client side, and the finally block closes the search and the
 * writer even after an error was reported.
 */
using System;
using System.IO;
using System.Management.Automation;
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;

namespace CalriZa
{
    /// <summary>
	/// <para type="synopsis">Reports export to a CSV file</para>
	/// <para type="description">Exporting reports into a CSV file</para>
    /// <example>
    ///   <code>Export-ELOReportCSV -ActionNo 508</code>
    ///   <para>Export report data to a CSV file</para>
    /// </example>
    /// </summary>
	[Cmdlet(VerbsData.Export, "ELOReportCSV")]
    [OutputType(typeof(ReportInfo))]
    [CmdletDescription("Export report data to a CSV file")]
    public class ExportELOReportCSVCmd : ReportCmdlet
    {
        /// <summary>
        /// Quoting is on unless UseQuotes is passed as false. Each field is wrapped in double
        /// quotes, inner quotes are doubled, and null becomes empty, so say "hi" is written as "say
        /// ""hi""". The array is changed in place.
        /// </summary>
        void printToWriter (string[] data, StreamWriter writer)
        {
            bool quoted = true;

            if (this.UseQuotes.IsPresent)
                quoted = this.UseQuotes.ToBool();

            if (quoted)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = "\"" + (data[i] ?? String.Empty).Replace("\"", "\"\"") + "\"";
                }
            }

            writer.WriteLine(String.Join(this.Delimiter, data));
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            FindResult res = null;
            StreamWriter writer = null;

            try
            {
                FindReportInfo fri = new FindReportInfo();

                if (!String.IsNullOrEmpty(StartDateISO))
                {
                    fri.startDateIso = StartDateISO;
                }

                if (!String.IsNullOrEmpty(EndDateISO))
                {
                    fri.endDateIso = EndDateISO;
                }

                if (!String.IsNullOrEmpty(UserID))
                {
                    fri.userId = UserID;
                }

                if (!String.IsNullOrEmpty(ObjectID))
                {
                    fri.objId = ObjectID;
                }

                if (! String.IsNullOrEmpty (OrderBy))
                {
                    fri.orderBy = OrderBy;
                }

                if (TotalCount.HasValue)
                {
                    fri.totalCount = TotalCount.Value;
                }

                // Written first as the header row, then reused as the buffer for every data row in
                // the same column order.
                string[] content = new string[] { "id", "objId", "userName", "action", "actionNo", "actTime", "comment", "extra1", "extra2", "text" };
                // Counts every fetched entry, filtered or not, and is the start index of the next
                // page. For example, after two full pages the next request starts at 2000.
                int totalInternal = 0;

                if (!String.IsNullOrEmpty(FileName))
                {
                    writer = new StreamWriter(FileName, false, System.Text.Encoding.UTF8);
                    printToWriter(content, writer);
                }

                // At most 1000 entries are requested per call.
                res = Connection.IXConnection.Ix.findFirstReportInfos(fri, 1000);                

                while (true)
                {
                    if (res.reportInfos != null)
                    {
                        foreach (ReportInfo rInfo in res.reportInfos)
                        {
                            // ActionNo is checked after fetching, so entries that don't match
                            // still advance the page index.
                            if (ActionNo.HasValue && ActionNo.Value != rInfo.actionNo)
                            {
                                continue;
                            }

                            if (!Direct.ToBool())
                            {
                                int i = 0;

                                // The columns are filled in header order, and i runs from 0 to 9.
                                content[i++] = rInfo.id;
                                content[i++] = rInfo.objId.ToString();
                                content[i++] = rInfo.userName;
                                content[i++] = rInfo.action;
                                content[i++] = rInfo.actionNo.ToString();
                                content[i++] = rInfo.actTimeISO;
                                content[i++] = rInfo.comment;
                                content[i++] = rInfo.extra1.ToString();
                                content[i++] = rInfo.extra2.ToString();
                                content[i++] = rInfo.text;

                                printToWriter(content, writer);
                            }
                            else
                            {
                                WriteObject(rInfo);
                            }
                        }

                        totalInternal += res.reportInfos.Length;
                    }

                    if (res.moreResults != true)
                        break;

                    res = Connection.IXConnection.Ix.findNextReportInfos(res.searchId, totalInternal, 1000);
                }
            }
            catch (Exception exc)
            {
                // Any failure during setup, paging or writing becomes a non-terminating error with
                // category InvalidArgument. Rows already written stay in the file.
                base.WriteError(new ErrorRecord(exc, "Error while retrieving report data from ELO system", ErrorCategory.InvalidArgument, null));
            }
            finally
            {
                // The search is closed when at least one page was fetched, including after an
                // error.
                if (res != null)
                {
                    Connection.IXConnection.Ix.findClose(res.searchId);
                }

                if (writer != null)
                {
                    writer.Dispose();
                }
            }


        }

    }
}
