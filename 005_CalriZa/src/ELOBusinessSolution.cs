/*
 * Models a business solution and the form parts it defines. The ELOBusinessSolution constructor
 * uses the wrapper's find API, with one reused options object, to look for documents stored below
 * a folder named after the solution, searching two administration roots in order. ELOFormPart
 * takes a form template as text and collects its eloelems attribute values with a regex. It then
 * cuts the text at the last end-of-template marker and loads the rest with HtmlAgilityPack to walk
 * its INPUT elements. IsHTMLOk tells whether that parse got through without an exception.
 */
using HtmlAgilityPack;
using log4net;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace CalriZa
{
    /// <summary>
    /// business solution definition object
    /// </summary>
    public class ELOBusinessSolution
    {
        #region parameters

        /// <summary>
        /// name
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// version
        /// </summary>
        public String Version { get; set; }

        /// <summary>
        /// forms parts defined in the BS
        /// </summary> 
        public Dictionary<String, ELOFormPart> FormParts { get; set; } = new Dictionary<String, ELOFormPart>(StringComparer.CurrentCultureIgnoreCase);

        #endregion

        #region methods

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="ixWrapper"></param>
        public ELOBusinessSolution(String name, PELRIRIOWrapper ixWrapper)
        {
            // Name is also the last path segment of both searches below.
            this.Name = name;

            // find
            ELOFindOptions o = new ELOFindOptions();
            List<String> idFilter = new List<string>();
            // Searched in this order, each as ARCPATH:/Administration/<root>/<name>. For example,
            // name 'Invoice' gives .../Business Solutions/Invoice and then .../Business Solutions
            // Custom/Invoice.
            String[] searchPattern = new String[] { "Business Solutions", "Business Solutions Custom" };

            // construct the path
            for (int s = 0; s < searchPattern.Length; s++)
            {
                // construct the path
                o.ParentID = "ARCPATH:/Administration/" + searchPattern[s] + "/" + name;
                // One options object is reused for both roots, so ParentID and these flags are set
                // again on each pass. Documents are requested with their versions and reference
                // paths, folders are not, and each find result is disposed when its pass ends.
                o.IncludeDocVersion = true;
                o.IncludeDocuments = true;
                o.IncludeFolders = false;
                o.IncludeRefPaths = true;

                // find
                using (var fr = ixWrapper.FindFirstSords(o))
                {
                    while (true)
                    {
                        if (fr.Nodes != null)
                        {
                            // search all doc definitions inside
                            foreach (ELORepositoryNode rn in fr.Nodes)
                            {
                                // check
                                if (rn.IsInPath("Forms") || rn.IsInPath("Forms Custom"))
                                {
                                    ;
                                }

                            }
                        }
                        break;
                    }
                }
            }


        }

        /// <summary>
        /// Returns Name, so the solution shows by its name in output.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        #endregion
    }

    #region additional objects

    /// <summary>
    /// define a form part
    /// </summary>
    public class ELOFormPart
    {
        #region fields 

        /// <summary>
        /// Only the text before the last occurrence of this marker is parsed as HTML.
        /// </summary>
        public const string END_OF_TEMPLATE_STRING = "ELO_END_OF_TEMPLATE";
        private String m_partId = null;
        /// <summary>
        /// Filled in document order from eloelems attributes, with duplicates kept. FieldNames
        /// returns this list itself, not a copy.
        /// </summary>
        private List<String> m_fieldNames = new List<String>();
        /// <summary>
        /// Keys compare case-insensitively under the current culture.
        /// </summary>
        private Dictionary<String, Type> m_fieldTypes = new Dictionary<String, Type>(StringComparer.CurrentCultureIgnoreCase);
        /// <summary>
        /// Set to true only when the HTML parse in the constructor completes without an exception.
        /// </summary>
        bool m_isHtmlOk = false;
        /// <summary>
        /// Substrings looked for, case-sensitively, inside an input's eloverify attribute.
        /// </summary>
        private String[] m_decimalFieldVerifyList = { "amount" };
        private String[] m_dateFieldVerifyList = { "date" };
        private Boolean m_isCustom = false;

        #endregion

        #region parameters

        /// <summary>
        /// field names
        /// </summary>
        public List<String> FieldNames
        {
            get { return this.m_fieldNames; }
        }

        /// <summary>
        /// final list of fieldnames and their types
        /// </summary>
        public Dictionary<String, Type> FieldTypes
        {
            get { return m_fieldTypes; }
        }

        /// <summary>
        /// custom flag
        /// </summary>
        public bool IsCustom
        {
            get
            {
                return m_isCustom;
            }
        }

        /// <summary>
        /// ok
        /// </summary>
        public bool IsHTMLOk
        {
            get
            {
                return m_isHtmlOk;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// strin must be non-null, because the regex match runs before the try and throws on null.
        /// Failures in the HTML part are swallowed instead.
        /// </summary>
        public ELOFormPart(String strin, String partId = null)
        {
            this.m_partId = partId;

            // extract the eloelem names
            Regex r = new System.Text.RegularExpressions.Regex(@"eloelems=""([^""]+)""");

            // find all
            foreach (Match m in r.Matches(strin))
            {
                // Group 1 is the double-quoted value, so eloelems="INVOICE_NO" adds INVOICE_NO.
                // Names are collected from the full string, including any text after the end
                // marker.
                m_fieldNames.Add(m.Groups[1].Value);
            }

            // parse the template
            try
            {
                if (strin.Contains(END_OF_TEMPLATE_STRING))
                {
                    // Keeps everything before the last marker, so 'A ELO_END_OF_TEMPLATE B
                    // ELO_END_OF_TEMPLATE C' becomes 'A ELO_END_OF_TEMPLATE B '.
                    int lastIndex = strin.LastIndexOf(END_OF_TEMPLATE_STRING);
                    strin = strin.Substring(0, lastIndex);
                }

                // load as html
                HtmlDocument doc = new HtmlDocument();
                doc.LoadHtml(strin);
                // SelectNodes returns null rather than an empty collection when nothing matches,
                // hence the empty fallback in the loop below.
                HtmlNode rootNode = doc.DocumentNode;

                // walk inputs
                if (rootNode != null)
                {
                    // search all input nodes
                    foreach (HtmlNode inpNode in rootNode.SelectNodes("//INPUT") ?? Enumerable.Empty<HtmlNode>())
                    {
                        // read name
                        String inpName = inpNode.GetAttributeValue("name", String.Empty);

                        // check
                        if (!string.IsNullOrEmpty(inpName))
                        {
                            // check verify
                            String eloverify = inpNode.GetAttributeValue("eloverify", String.Empty);

                            // find field type
                            Type ftype = typeof(String);
                            if (!String.IsNullOrEmpty(eloverify))
                            {
                                // currency
                                foreach (String decimalTestName in this.m_decimalFieldVerifyList)
                                {
                                    if (eloverify.Contains(decimalTestName))
                                    {
                                        ftype = typeof(Nullable<decimal>);
                                    }
                                }

                                // date_flex
                                foreach (String dateTestName in this.m_dateFieldVerifyList)
                                {
                                    if (eloverify.Contains(dateTestName))
                                    {
                                        ftype = typeof(Nullable<DateTime>);
                                    }
                                }
                            }

                        }
                    }
                }
                // ok
                this.m_isHtmlOk = true;
            }
            catch (Exception) { }
        }

        public override string ToString()
        {
            // Returns the part id, which is null when the constructor got none.
            return this.m_partId;
        }

        #endregion
    }

    #endregion
}
