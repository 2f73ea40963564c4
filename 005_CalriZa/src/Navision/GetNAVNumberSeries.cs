/*
 * Reads the number series lines of one company and groups them by series code into a single
 * dictionary, which is written as one object. For each series it collects the distinct runs of
 * leading letters in the ending numbers. NAVNumberSeries holds the code and those prefixes, and
 * MultiplePrefixes is true when there are two or more.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management.Automation;
using CalriZa.DB;

namespace CalriZa.Navision
{
    public class NAVNumberSeries
    {
        public string SeriesName { get; set; }

        public List<string> NumberPrefixes { get; set; } = new List<string>();

        public bool MultiplePrefixes { get => NumberPrefixes.Count > 1; }

        public override string ToString()
        {
            return SeriesName;
        }
    }

    [Cmdlet(VerbsCommon.Get, "NAVNumberSeries")]
    [OutputType(typeof(Dictionary<string,NAVNumberSeries>))]
    public class GetNAVNumberSeriesCmd : DBCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "Navision mandatory name")]
        public string MandatoryName { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // Series codes that differ only in case share one entry, which keeps the spelling seen
            // first as SeriesName.
            Dictionary<string, NAVNumberSeries> result = new Dictionary<string, NAVNumberSeries>(StringComparer.CurrentCultureIgnoreCase);

            DBHelper dbh = GetDBHelper();


            string seriescolname = "Series Code";
            string startingNo = "Starting No_";
            string endingNo = "Ending No_";
            string lastdate = "Last Date Used";
            string series = "No_ Series Line";
            // A null MandatoryName becomes empty, and closing brackets are doubled inside the
            // bracketed table name.
            string query = "SELECT [" + seriescolname + "],  [" + startingNo + "], [" + endingNo + "], [" + lastdate + "] FROM [" + (MandatoryName ?? string.Empty).Replace("]", "]]") + "$" + series + "]";
            DataTable table = dbh.GetDataTable(query);
            foreach (DataRow row in table.Rows)
            {
                if (!Convert.IsDBNull(row[seriescolname]) && !Convert.IsDBNull(row[endingNo]))
                {
                    // The as casts turn non-string column values into null, and such rows are
                    // skipped like empty ones.
                    string seriesVal = row[seriescolname] as string;
                    string ending = row[endingNo] as string;
                    if (!string.IsNullOrEmpty(seriesVal) && !string.IsNullOrEmpty(ending))
                    {
                        // The series entry is created before any prefix is found, so a series can
                        // end up with an empty prefix list.
                        NAVNumberSeries series1 = null;
                        if (result.ContainsKey(seriesVal))
                        {
                            series1 = result[seriesVal];
                        } else
                        {
                            series1 = new NAVNumberSeries()
                            {
                                SeriesName = seriesVal
                            };
                            result.Add(seriesVal, series1);
                        }
                        string prefix = string.Empty;
                        // Collects letters up to the first non-letter: SO-00099 gives SO,
                        // INV000123 gives INV, and 10000 gives nothing, so no prefix is added.
                        for(int i=0;i<ending.Length;i++)
                        {
                            if (char.IsLetter(ending[i]))
                            {
                                prefix = prefix + ending[i].ToString();
                            } else
                            {
                                break;
                            }
                        }

                        if (!string.IsNullOrEmpty(prefix))
                        {
                            // List.Contains compares ordinally and case-sensitively, so SO and so
                            // are kept as two prefixes.
                            if (!series1.NumberPrefixes.Contains(prefix))
                            {
                                series1.NumberPrefixes.Add(prefix);
                            }
                        }
                    }
                }
            }

            WriteObject(result);
        }
    }
}
