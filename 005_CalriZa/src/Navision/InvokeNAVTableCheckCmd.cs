/*
 * Checks that every table and column listed in the embedded translation XML exists in the database
 * under MandatoryName and "$". It writes a progress line for each item found and a warning for
 * each missing one. For every table element it builds the table name from the language attribute,
 * reads the table's columns from INFORMATION_SCHEMA.COLUMNS, and checks each listed field against
 * those rows in memory.
 */
using JalteTia.IndexServer;
using Belveza.DMS.EloNativeClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Management.Automation;
using System.Xml;

namespace CalriZa.Navision
{
    [Cmdlet(VerbsLifecycle.Invoke, "NAVTableCheck")]
    public class InvokeNAVTableCheckCmd : DBCmdlet
    {
        #region Parameters

        [Parameter(Mandatory = false, HelpMessage = "Navision table field where object id is being inserted")]
        public string NavMatchFieldName { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Table language schema")]
        public string TableLangName { get; set; } = "en";

        [Parameter(Mandatory = true, HelpMessage = "Navision mandatory name")]
        public string MandatoryName { get; set; }

        #endregion

        /// <summary>
        /// This cache is separate from the one in GetNAVPurchaseInvoiceStatusCmd, even though both
        /// load the same resource name within one namespace.
        /// </summary>
        private static XmlDocument m_translationsDocument;
        private static void loadTranslationsXml()
        {
            if (m_translationsDocument == null)
            {
                XmlDocument m_doc = new XmlDocument();
                string resName = typeof(InvokeNAVTableCheckCmd).Namespace + ".TableTranslations.xml";
                using (Stream s = typeof(InvokeNAVTableCheckCmd).Assembly.GetManifestResourceStream(resName))
                {
                    m_doc.Load(s);
                }

                m_translationsDocument = m_doc;
            }
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            loadTranslationsXml();

            // The //table XPath selects every table element anywhere in the document.
            foreach (var x in m_translationsDocument.SelectNodes("//table"))
            {
                XmlElement xmlTable = (XmlElement)x;
                // For language "de" the attribute read is nameDE; for "en" it is plain name.
                string xmlElementName = "name";
                if (this.TableLangName != "en")
                {
                    xmlElementName += this.TableLangName.ToUpper();
                }
                string prefix = MandatoryName + "$";
                // A table element without the language attribute falls back to its English name,
                // which gets the same prefix.
                string tableName = prefix + (xmlTable.HasAttribute(xmlElementName) ? xmlTable.GetAttribute(xmlElementName) : xmlTable.GetAttribute("name"));
                string matchField = xmlTable.GetAttribute("matchField");
                string schemaSql = "SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = '" + tableName.Replace("'", "''") + "'";

                // When matchField is missing it is set to "0", and NavMatchFieldName is then not
                // checked for that table.
                if (String.IsNullOrEmpty(matchField)) matchField = "0";
                DBHelper dbHelper = GetDBHelper();
                DataTable dtColumns = dbHelper.GetDataTable(schemaSql);

                // No rows from INFORMATION_SCHEMA means no columns are visible under that name, so
                // the table is reported as unknown and its fields are skipped.
                if (dtColumns.Rows.Count == 0)
                {
                    WriteWarning("Unknown table " + tableName);
                    continue;
                }
                else
                {
                    WriteObject("Found table " + tableName + "...");
                }

                // Spaltenatribute aus XML lesen
                List<string> lstColumns = new List<string>();

                foreach (var xField in xmlTable.SelectNodes("field"))
                {
                    XmlElement xmlField = (XmlElement)xField;
                    string colName = xmlField.HasAttribute(xmlElementName) ? xmlField.GetAttribute(xmlElementName) : xmlField.GetAttribute("name");
                    lstColumns.Add(colName);
                }

                // NavMatchFieldName is checked without translation, and only for tables whose
                // matchField is set and not "0".
                if (!String.IsNullOrEmpty(NavMatchFieldName) && !matchField.Equals("0"))
                    lstColumns.Add(NavMatchFieldName);

                foreach (var col in lstColumns)
                {
                    // This is a DataTable.Select filter over the fetched rows, not SQL. Quotes are
                    // doubled so that names containing "'" can still be matched.
                    DataRow[] foundColumn = dtColumns.Select("COLUMN_NAME = '" + col.Replace("'", "''") + "'");
                    if (foundColumn.Length == 0)
                    {
                        WriteWarning("--- Missing column " + col);
                    }
                    else
                    {
                        WriteObject("--- Found column " + col);
                    }
                }
            }
        }

    }
}
