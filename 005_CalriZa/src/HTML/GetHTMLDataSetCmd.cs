/*
 * Loads an HTML file and writes one DataSet holding a DataTable for each table element that yields
 * a header row and data rows. The header is the first row with th cells or, when there is none,
 * the first row with td cells. Data rows are the td rows after that header. Repeated column names
 * get a numeric suffix, and each data row is cut to the column count.
 */
using HtmlAgilityPack;
using System;
using System.Data;
using System.Linq;
using System.Management.Automation;
using System.Text;

namespace CalriZa.HTML
{
    [Cmdlet(VerbsCommon.Get, "HTMLDataSet")]
    [OutputType(typeof(DataSet))]
    public class GetHTMLDataSetCmd : PSCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "File name of the HTML file")]
        public string FileName { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Encoding")]
        public Encoding Encoding { get; set; } = Encoding.UTF8;

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            HtmlDocument document = new HtmlDocument();
            if (Encoding != null)
                document.Load(FileName, Encoding);
            else
                document.Load(FileName);

            DataSet _ds = new DataSet();
            HtmlNode body = document.DocumentNode;
            // SelectNodes returns null when nothing matches, so an empty collection stands in and
            // a file without tables writes an empty DataSet.
            HtmlNodeCollection nodes = document.DocumentNode.SelectNodes("//table");
            if (nodes == null)
                nodes = new HtmlNodeCollection(document.DocumentNode);

            WriteVerbose("Found " + nodes.Count.ToString() + " tables");

            foreach (HtmlAgilityPack.HtmlNode table in nodes)
            {
                DataTable _dt = new DataTable();

                // These relative paths match only tr elements that are direct children of the
                // table, so rows wrapped in tbody or thead are not found.
                HtmlNodeCollection headerRow = table.SelectNodes("tr[th]");
                HtmlNodeCollection tableRowNodes = table.SelectNodes("tr[td]");

                WriteVerbose("Header-Rows: " + (headerRow == null).ToString());
                WriteVerbose("Table-Rows: " + (tableRowNodes == null).ToString());

                HtmlNode headerNode = null;
                string tdOrTh = "";
                int firstRow = 0;
                // There are three cases. With no th row but some td rows, the first td row names
                // the columns and data starts at index 1. With th and td rows, the first th row
                // names them and every td row is data. With no td rows, headerNode stays null and
                // the table is skipped.
                if ((headerRow == null || headerRow.Count == 0) && tableRowNodes != null && tableRowNodes.Count > 0)
                {
                    headerNode = tableRowNodes[0];
                    tdOrTh = "td";
                    firstRow = 1;
                }
                else if (tableRowNodes != null && tableRowNodes.Count > 0)
                {
                    headerNode = headerRow[0];
                    tdOrTh = "th";
                }

                if (headerNode != null)
                {
                    foreach (HtmlNode tdOrThNode in headerNode.SelectNodes(tdOrTh))
                    {
                        string colName = tdOrThNode.InnerText;

                        // Duplicate headers get the lowest free suffix: Name, Name, Name become
                        // Name, Name1, Name2, because the third tries Name1, finds it taken and
                        // moves on to Name2.
                        int s = 1;
                        while(true)
                        {
                            if (!_dt.Columns.Contains(colName))
                            {
                                break;
                            }
                            else
                            {
                                colName = tdOrThNode.InnerText + s.ToString();
                                s++;
                            }
                        }

                        _dt.Columns.Add(colName);
                    }

                    for (int i = firstRow; i < tableRowNodes.Count; i++)
                    {
                        HtmlNode tr = tableRowNodes[i];
                        // Take drops extra cells, and a row with fewer cells than columns leaves
                        // the remaining columns at their default value.
                        _dt.Rows.Add(tr.SelectNodes("td").Select(td => td.InnerText).Take(_dt.Columns.Count).ToArray());
                    }

                    _ds.Tables.Add(_dt);
                }
            }

            WriteObject(_ds);
        }
    }
}
