/*
 * Provides the Format-CSV cmdlet, which turns each pipeline object into one delimited text line. A
 * string array is quoted element by element and joined. Any other object is read through
 * FieldList, whose first character is the separator for the field names after it. Each field is
 * resolved by resolveSingleTerm, or, when it holds {term} placeholders, evaluated by
 * ExpressionParser with those placeholders bound to resolved values. Delimiter defaults to a
 * semicolon and Quotes to empty, which means no quoting.
 */
using System;
using System.Text.RegularExpressions;
using System.Management.Automation;
using System.Reflection;
using ExID = JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Belveza.Parsers.Expressions;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Format, "CSV")]
    [OutputType(typeof(string))]
    public class FormatCSV : Cmdlet
    {
        private string m_delimiter = ";";
        [Parameter(Mandatory = false)]
        public string Delimiter
        {
            get
            {
                return m_delimiter;
            }
            set
            {
                m_delimiter = value;
            }
        }

        private string m_quotes = string.Empty;
        [Parameter(Mandatory = false)]
        public string Quotes
        {
            get
            {
                return m_quotes;
            }
            set
            {
                m_quotes = value;
            }
        }

        private Object m_data = null;
        [Parameter(ValueFromPipeline = true, Mandatory = true)]
        public Object Data
        {
            get
            {
                return m_data;
            }
            // Unwraps a PSObject to its base object, so the reflection in resolveSingleTerm sees
            // the real type rather than the wrapper.
            set
            {
                m_data = value;
                if (m_data is PSObject)
                {
                    var psObj = (PSObject)m_data;
                    m_data = psObj.BaseObject;
                }
            }
        }

        private string m_fieldList = null;
        [Parameter(Mandatory = true)]
        public string FieldList
        {
            get
            {
                return m_fieldList;
            }
            set
            {
                m_fieldList = value;
            }
        }

        // encloses a value in the quotes, doubling the quotes inside it (also used by Export-ELOSearchResult)
        internal static string Quote(string val, string quotes)
        {
            // With quotes set to a double quote, a"b becomes "a""b" and null becomes "". With
            // empty quotes, the value is returned unchanged, null included.
            return quotes + (string.IsNullOrEmpty(quotes) || val == null ? val : val.Replace(quotes, quotes + quotes)) + quotes;
        }

        /// <summary>
        /// Tries a public instance property of that name first, ignoring case. Only if none exists
        /// does it read a Sord, given directly or converted from an ELORepositoryNode. There,
        /// $DmsLink yields the elodms link for the guid, and any other term matches an index key
        /// named term or keys-&gt;term, ignoring case. Unmatched terms give null.
        /// </summary>
        string resolveSingleTerm(string term)
        {
            string res = null;
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase | BindingFlags.GetProperty;
            var propInfo = m_data.GetType().GetProperty(term, flags);
            if (propInfo != null)
            {
                res = Convert.ToString(propInfo.GetValue(m_data, null));
            }
            else
            {
                var sord = m_data as ExID.Sord;
                if (m_data is ELORepositoryNode)
                {
                    sord = (ExID.Sord)(ELORepositoryNode)m_data;
                }

                if (sord != null)
                {
                    ExID.Sord objSord = (ExID.Sord)sord;
                    if (string.Compare(term, "$DmsLink", true) == 0)
                    {
                        res = "elodms://" + objSord.guid;
                    }
                    else
                    {
                        if (objSord.objKeys != null)
                        {
                            foreach (ExID.ObjKey keyData in objSord.objKeys)
                            {
                                if (string.Compare(keyData.name, term, true) == 0 || string.Compare(keyData.name, "keys->" + term, true) == 0)
                                {
                                    // A key with no data gives null; multiple values are joined
                                    // with a pilcrow, so values A and B give A¶B.
                                    if (keyData.data == null)
                                        res = null;
                                    else
                                        res = string.Join("¶", keyData.data);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return res;
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            string res = null;
            if (m_data is string[])
            {
                // The array is cloned so quoting does not change the caller's array; FieldList is
                // not used on this path.
                string[] split = (string[])((string[])m_data).Clone();
                for (int n = 0; n < split.Length; n++)
                {
                    split[n] = Quote(split[n], m_quotes);
                }
                res = string.Join(m_delimiter, split);
            }
            else
            {
                // Matches a brace, one or more characters other than a closing brace, and a
                // closing brace; group 1 is the term inside.
                Regex keyRepl = new Regex("{([^\\}]+)}");
                // For FieldList ,Name,{Id}-{Owner}, the separator is the comma and the fields are
                // Name and {Id}-{Owner}.
                string[] fieldns = m_fieldList.Substring(1).Split(new char[] { m_fieldList[0] });
                string[] strvals = new string[fieldns.Length];
                for (int r = 0; r < fieldns.Length; r++)
                {
                    var fName = fieldns[r];
                    // An empty field, as from two adjacent separators, leaves a null slot that
                    // string.Join writes as nothing.
                    if (String.IsNullOrEmpty(fName))
                        continue;

                    var matches = keyRepl.Matches(fName);
                    if (matches.Count > 0)
                    {
                        var expressionDictionary = new ExpressionDictionary();
                        foreach (Match match in matches)
                        {
                            // A repeated placeholder is resolved only once; the dictionary key
                            // includes the braces.
                            if (!expressionDictionary.ContainsKey(match.Value))
                            {
                                string val = resolveSingleTerm(match.Groups[1].Value);
                                expressionDictionary.Add(match.Value, val);
                            }
                        }
                        
                        var parser = new ExpressionParser();
                        // Expression results are not quoted, unlike single-term fields.
                        strvals[r] = Convert.ToString(parser.Eval(fName, expressionDictionary));
                    }
                    else
                    {
                        string val = resolveSingleTerm(fName);
                        if (!string.IsNullOrEmpty(m_quotes))
                            val = Quote(val, m_quotes);
                        strvals[r] = val;
                    }
                }
                res = string.Join(m_delimiter, strvals);
            }
            
            WriteObject(res);
        }
    }
}
