/*
 * Reports the processing state of one purchase document as a NAVPurchaseInvoiceStatus. The
 * document is found by ECMObjectID in the column NavMatchFieldName. The command first looks for a
 * posted invoice or credit memo header, and otherwise falls back to the vendor ledger. If a
 * document number is found, the status is Booked, and the command then adds the vendor search
 * name, an optional open payment proposal, a paid or cancelled state, and the cost units. Without
 * a document number it only checks the unposted purchase header, to mark the document Imported.
 * Table and column names are translated through an embedded XML file, and table names are prefixed
 * with MandatoryName and "$".
 */
using JalteTia.IndexServer;
using Belveza.DMS.EloNativeClient;
using System;
using System.Data;
using System.IO;
using System.Management.Automation;
using System.Xml;

namespace CalriZa.Navision
{
    [Cmdlet(VerbsCommon.Get, "NAVPurchaseInvoiceStatus")]
    [OutputType(typeof(NAVPurchaseInvoiceStatus))]
    public class GetNAVPurchaseInvoiceStatusCmd : DBCmdlet
    {
        public GetNAVPurchaseInvoiceStatusCmd()
        {
        }
        #region Parameters

        [Parameter(Mandatory = true, HelpMessage = "ECM object id to query against")]
        public string ECMObjectID { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "Navision table field where object id is being inserted")]
        public string NavMatchFieldName { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Check suggested vendor payment table")]
        public SwitchParameter SuggestedVendorPayments { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Table language schema")]
        public string TableLangName { get; set; } = "en";

        [Parameter(Mandatory = true, HelpMessage = "Navision mandatory name")]
        public string MandatoryName { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Parameter to specify if item is credit note")]
        public Boolean IsCreditNote { get; set; } = false;

        #endregion

        /// <summary>
        /// Loaded once on the first lookup that needs translation, then shared by all instances of
        /// this command through a static field.
        /// </summary>
        private static XmlDocument m_translationsDocument;
        private static void loadTranslationsXml()
        {
            if (m_translationsDocument == null)
            {
                XmlDocument m_doc = new XmlDocument();
                // The resource name is built from the namespace, giving
                // CalriZa.Navision.TableTranslations.xml.
                string resName = typeof(GetNAVPurchaseInvoiceStatusCmd).Namespace + ".TableTranslations.xml";
                using (Stream s = typeof(GetNAVPurchaseInvoiceStatusCmd).Assembly.GetManifestResourceStream(resName))
                {
                    m_doc.Load(s);
                }

                m_translationsDocument = m_doc;
            }
        }

        /// <summary>
        /// For any language other than "en", reads the attribute "name" plus the upper-cased
        /// language from the matching table element. For example, "de" reads nameDE; if it is
        /// missing or empty, the English name is kept. The result is then prefixed: with
        /// MandatoryName "M1", "Vendor" becomes [M1$Vendor], and any "]" inside is doubled.
        /// </summary>
        string getTranslatedTableName(string tableName, bool doQuote = true)
        {
            if (this.TableLangName != "en")
            {
                loadTranslationsXml();
                XmlElement xmlTable = (XmlElement)m_translationsDocument.SelectSingleNode("translations/table[@name='" + tableName + "']");

                if (xmlTable != null)
                {
                    string name = xmlTable.GetAttribute("name" + this.TableLangName.ToUpper());
                    if (!String.IsNullOrEmpty(name)) tableName = name;
                }
            }

            // The MandatoryName prefix is added for every language, including English.
            tableName = MandatoryName + "$" + tableName;
            return doQuote ? "[" + tableName.Replace("]", "]]") + "]" : tableName;
        }

        /// <summary>
        /// Works like getTranslatedTableName, but looks up the field element nested under the table
        /// element and adds no MandatoryName prefix.
        /// </summary>
        string getTranslatedFieldName(string tableName, string fieldName, bool doQuote = true)
        {
            if (TableLangName != "en")
            {
                loadTranslationsXml();
                XmlElement xmlTable = (XmlElement)m_translationsDocument.SelectSingleNode("translations/table[@name='" + tableName + "']/field[@name='" + fieldName + "']");

                if (xmlTable != null)
                {
                    string name = xmlTable.GetAttribute("name" + this.TableLangName.ToUpper());
                    if (!String.IsNullOrEmpty(name)) fieldName = name;
                }
            }

            return doQuote ? quote(fieldName) : fieldName;
        }
        /// <summary>
        /// Wraps a name in square brackets and doubles any "]" inside it. A null name becomes [].
        /// </summary>
        string quote(string field)
        {
            return "[" + (field ?? String.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Doubles single quotes. A null value stays null, and string.Format renders it as empty
        /// text inside the quotes.
        /// </summary>
        string sqlValue(string value)
        {
            return value?.Replace("'", "''");
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // These English names serve both as keys into the translation XML and as the
            // untranslated table names.
            string PURCHASE_HEADER = "Purchase Header";
            string PURCH_INV_HEADER = "Purch_ Inv_ Header";
            string VENDOR_LE = "Vendor Ledger Entry";
            string PURCH_CR_MEMO_HDR = "Purch_ Cr_ Memo Hdr_";
            string SUGGEST_VP = "Suggest Vendor Payments";
            string SUGGEST_VP_LINES = "Suggest Vendor Payments Lines";
            string PURCH_INV_LINE = "Purch_ Inv_ Line";
            string PURCH_CR_MEMO_LINE = "Purch_ Cr_ Memo Line";
            string VENDOR = "Vendor";

            NAVPurchaseInvoiceStatus status = new NAVPurchaseInvoiceStatus();
            // This query runs only when no document number was found, to decide whether the status
            // is Imported.
            string qryPH = string.Format("SELECT * FROM {0} WHERE {1} = '{2}'", getTranslatedTableName(PURCHASE_HEADER), quote(NavMatchFieldName), sqlValue(ECMObjectID));

            // Header rows are sorted by No_ in descending order.
            string qryPIH = string.Format("SELECT * FROM {0} WHERE {1} = '{2}' ORDER BY {3} DESC", getTranslatedTableName(PURCH_INV_HEADER), quote(NavMatchFieldName), sqlValue(ECMObjectID), getTranslatedFieldName(PURCH_INV_HEADER, "No_"));
            string qryPCMH = string.Format("SELECT * FROM {0} WHERE {1} = '{2}' ORDER BY {3} DESC", getTranslatedTableName(PURCH_CR_MEMO_HDR), quote(NavMatchFieldName), sqlValue(ECMObjectID), getTranslatedFieldName(PURCH_CR_MEMO_HDR, "No_"));
            // Joins header and lines on No_ and returns the Shortcut Dimension 1 Code of the line
            // (k1) and of the header (k2). Both columns feed CostUnits.
            string sqlCoatsAndJobs = string.Format("SELECT l.{5} as k1, h.{5} as k2 FROM {0} h INNER JOIN {1} l ON h.{4} = l.{4} WHERE {2} = '{3}'", getTranslatedTableName(PURCH_INV_HEADER), getTranslatedTableName(PURCH_INV_LINE), quote(NavMatchFieldName), sqlValue(ECMObjectID), getTranslatedFieldName(PURCH_INV_HEADER, "No_"), getTranslatedFieldName(PURCH_INV_HEADER, "Shortcut Dimension 1 Code"));
            string sqlCoatsAndJobsCreditNote = string.Format("SELECT l.{5} as k1, h.{5} as k2 FROM {0} h INNER JOIN {1} l ON h.{4} = l.{4} WHERE {2} = '{3}'", getTranslatedTableName(PURCH_CR_MEMO_HDR), getTranslatedTableName(PURCH_CR_MEMO_LINE), quote(NavMatchFieldName), sqlValue(ECMObjectID), getTranslatedFieldName(PURCH_CR_MEMO_HDR, "No_"), getTranslatedFieldName(PURCH_CR_MEMO_HDR, "Shortcut Dimension 1 Code"));

            DataRow phRow;

            DataTable dsValueEntry = null;
            DBHelper dbHelper = GetDBHelper();
            // IsCreditNote selects credit memo tables instead of invoice tables, for both the
            // header row and the cost unit rows.
            if (IsCreditNote)
            {
                phRow = dbHelper.GetDataRow(qryPCMH, true);
                dsValueEntry = dbHelper.GetDataTable(sqlCoatsAndJobsCreditNote);
            }
            else
            {
                phRow = dbHelper.GetDataRow(qryPIH, true);
                dsValueEntry = dbHelper.GetDataTable(sqlCoatsAndJobs);
            }

            DateTime? postingDate = null;
            string no = null;
            string buyFromVendorNo = null;

            // Wenn es noch keine gebuchte rechnung gibt, in der Tabelle Vendor Ledger Entry nachsehn, ob es schon eine gebuchtr Rechnung gibt
            if (phRow == null)
            {
                // With no posted header, the newest vendor ledger entry (highest Entry No_)
                // supplies the document and vendor numbers. No posting date is available from it,
                // and MissingHeaderRow records that the header was absent.
                string qryVLE = $"SELECT * FROM {getTranslatedTableName(VENDOR_LE)} WHERE {quote(NavMatchFieldName)} = '{sqlValue(ECMObjectID)}' ORDER BY {getTranslatedFieldName(VENDOR_LE, "Entry No_")} DESC";
                var vleRow = dbHelper.GetDataRow(qryVLE, false);
                if (vleRow != null)
                {
                    no = NZ(vleRow[getTranslatedFieldName(VENDOR_LE, "Document No_", false)], String.Empty);
                    buyFromVendorNo = NZ(vleRow[getTranslatedFieldName(VENDOR_LE, "Vendor No_", false)], String.Empty);
                    status.MissingHeaderRow = true;
                }
            }
            else
            {
                // Column names come from the invoice header translations even when phRow is a
                // credit memo header. A date in year 1753, the lowest year SQL Server's datetime
                // type holds, is treated like DateTime.MinValue and becomes null.
                postingDate = NZ(phRow[getTranslatedFieldName(PURCH_INV_HEADER, "Posting Date", false)], DateTime.MinValue);
                if (postingDate == DateTime.MinValue || postingDate.Value.Year == 1753) postingDate = null;
                no = NZ(phRow[getTranslatedFieldName(PURCH_INV_HEADER, "No_", false)], String.Empty);
                buyFromVendorNo = NZ(phRow[getTranslatedFieldName(PURCH_INV_HEADER, "Buy-from Vendor No_", false)], String.Empty);
            }
            // A non-empty document number, from either the header or the ledger, is what makes the
            // status Booked. All further checks depend on it.
            if (!String.IsNullOrEmpty(no))
            {
                status.Status = StatusCode.Booked;

                status.InternalNumber = no;
                status.BookingDate = postingDate;
                status.CreditorId = buyFromVendorNo;

                // search name
                string qryVendor = string.Format("SELECT * FROM {0} WHERE {1} = '{2}'", getTranslatedTableName(VENDOR), getTranslatedFieldName(VENDOR, "No_"), sqlValue(status.CreditorId));
                var vendorRow = dbHelper.GetDataRow(qryVendor, false);
                if (vendorRow != null)
                {
                    status.CreditorSearchName = NZ(vendorRow[getTranslatedFieldName(VENDOR, "Search Name", false)], String.Empty);
                }

                // Selects proposal lines for this document that are not marked "Not Applicable To
                // VP", sorted by Creation Date in ascending order. The query only runs under
                // SuggestedVendorPayments.
                string qryPaymentProposal = String.Format("SELECT * FROM {0} WHERE {1} = '{2}' AND {4} = 0 ORDER BY {3}", getTranslatedTableName(SUGGEST_VP_LINES), quote(NavMatchFieldName), sqlValue(ECMObjectID), getTranslatedFieldName(SUGGEST_VP_LINES, "Creation Date"), getTranslatedFieldName(SUGGEST_VP_LINES, "Not Applicable To VP"));
                DataRow vpRow = null;
                if (SuggestedVendorPayments.ToBool())
                {
                    vpRow = dbHelper.GetDataRow(qryPaymentProposal, true);
                    if (vpRow != null)
                    {
                        string vpId = NZ(vpRow[getTranslatedFieldName(SUGGEST_VP_LINES, "Suggested Payment", false)], null);
                        string qryPP = String.Format("SELECT * FROM {0} WHERE {1} = '{2}'", getTranslatedTableName(SUGGEST_VP), getTranslatedFieldName(SUGGEST_VP, "No_"), vpId.Replace("'", "''"));

                        var ppRow = dbHelper.GetDataRow(qryPP, true);
                        Boolean ppDone = false;
                        if (ppRow != null)
                        {
                            // If no proposal header row is found, ppDone stays false and the
                            // proposal still counts as open.
                            ppDone = NZ(ppRow[getTranslatedFieldName(SUGGEST_VP, "Done", false)], (byte)1) == 1;
                        }
                        // ProposalId and PaymentSum are taken from the line even when the proposal
                        // is already done; only Status depends on ppDone.
                        status.ProposalId = NZ(vpRow[getTranslatedFieldName(SUGGEST_VP_LINES, "Suggested Payment", false)], null);

                        status.PaymentSum = NZ(vpRow[getTranslatedFieldName(SUGGEST_VP_LINES, "Payment Amount", false)], Decimal.Zero);
                        if (!ppDone)
                        {
                            status.Status = StatusCode.PaymentProposal;
                        }
                        else
                        {
                            WriteVerbose("Payment proposal " + vpId + " already finished");
                        }
                    }
                }

                // Test if it can be marked as paid or canceled
                if (status.Status != StatusCode.PaymentProposal)
                {
                    // The two arrays are parallel: the document type at index i leads to the
                    // status at index i.
                    int[] verifyDocTypes = { /*Invoice*/ 2, /*Credit Memo*/ 3, /*Cancelled invoice*/ 0 };
                    StatusCode[] newStati = { StatusCode.Paid, StatusCode.Paid, StatusCode.Cancelled };

                    // The first document type that has a ledger row decides the result, and the
                    // loop breaks there. For example, if an invoice row exists with Open = 1, the
                    // status stays Booked and types 3 and 0 are not checked.
                    for (int ii = 0; ii < verifyDocTypes.Length; ii++)
                    {
                        string sqlVLE = string.Format("SELECT * FROM {0} WHERE {1} = '{2}' AND {3} = {4}",
                            getTranslatedTableName(VENDOR_LE),
                            getTranslatedFieldName(VENDOR_LE, "Document No_"),
                            sqlValue(status.InternalNumber),
                            getTranslatedFieldName(VENDOR_LE, "Document Type"),
                            verifyDocTypes[ii]);
                        var vleRow = dbHelper.GetDataRow(sqlVLE, false);
                        if (vleRow != null)
                        {
                            byte open = NZ(vleRow[getTranslatedFieldName(VENDOR_LE, "Open", false)], (byte)1);
                            if (open == 0)
                            {
                                status.Status = newStati[ii];
                            }
                            break;
                        }
                    }
                }

                // Both dimension columns of every row are added to CostUnits once each, in the
                // order they are first seen, and empty values are skipped.
                foreach (DataRow row in dsValueEntry.Rows)
                {
                    string jobOne = NZ(row[0], null);
                    string jobTwo = NZ(row[1], null);
                    if (!String.IsNullOrEmpty(jobOne))
                    {
                        if (!status.CostUnits.Contains(jobOne))
                        {
                            status.CostUnits.Add(jobOne);
                        }
                    }
                    if (!String.IsNullOrEmpty(jobTwo))
                    {
                        if (!status.CostUnits.Contains(jobTwo))
                        {
                            status.CostUnits.Add(jobTwo);
                        }
                    }
                }
            }
            else
            {
                // Noch nicht gebucht, aber importiert
                var phRowImport = dbHelper.GetDataRow(qryPH, false);
                if (phRowImport != null)
                {
                    status.Status = StatusCode.Imported;
                }
            }

            // Exactly one object is always written. If nothing was found, Status keeps its default
            // value.
            WriteObject(status);
        }
    }
}
