/*
 * Holds named values for evaluating expressions and, as a side effect of reads and writes, records
 * which names were asked for but absent and which were set to null or an empty string. Entries
 * come from an object's readable properties, a DataRow's columns, XPath matches in an XML
 * document, or JSON, and keys are usually wrapped in braces such as "{Account.name}". Writes
 * through the hiding Add and indexer update EmptyItems, while reads through the hiding indexer and
 * ContainsKey update MissingItems. Calls made through a Dictionary<string,object> or interface
 * reference bypass both lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Text;
using System.Reflection;

using Belveza.Utils; // For extension methods
using log4net;

using Newtonsoft.Json;

namespace Belveza.Parsers.Expressions {
	/// <summary>
	/// Dictionary class.  Used for holding variables for resolving expressions and 
	/// providing tracking information about those variables.
    /// This dictionary is case-insensitive
	/// </summary>
	public class ExpressionDictionary : Dictionary<string,object> {
		/// <summary>
		/// Taken from the clock when the dictionary is built and not refreshed unless CurrentDate
		/// is assigned.
		/// </summary>
		private DateTime m_currentDate = DateTime.Now;
		private string m_displayName = null; //the user name who owns this workflow process
        /// <summary>
        /// Both trackers compare names exactly, so with the default case-insensitive keys the same
        /// entry can be listed under different spellings.
        /// </summary>
        private StringCollection m_emptyItemsTracker = new StringCollection(); //tracks empty values in this dictionary
        private StringCollection m_missingItemsTracker = new StringCollection();//tracks missing values in this dictionary
		
		/// <summary>
		/// Method will take an object, use reflection to find its data properties, get 
		/// their values, and add that name/value pair to the dictionary.
		/// 
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="prefix">Properties of passed in object will be prefixed with this value.
		/// if prefix is null, the type name will be used.  If prefix is String.Empty, the type name 
		/// will not be used.
		/// </param> 
		public void AddObject(object obj, string prefix = null, string paranthesis = "{", bool ignoreLists = true)
		{
			if (obj == null) return;

            // A null prefix uses the type's simple name and an empty prefix drops it. Example: an
            // Account object with Name "Bob" and no prefix gives the key "{Account.name}", because
            // only the property name is lower-cased; a lookup of "{account.Name}" still matches
            // through the case-insensitive comparer.
            if (prefix == null)
                prefix = obj.GetType().Name;

            string endParanthesis = "}";

            if (paranthesis == "{")
                endParanthesis = "}";
            else if (paranthesis == "(")
                endParanthesis = ")";
            else if (paranthesis == "[")
                endParanthesis = "]";
            else if (paranthesis == "<")
                endParanthesis = ">";

			foreach (PropertyInfo info in obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				if (info.CanRead)
                {

                    // Something like {Account.Name} or when no prefix {Name}
                    string name = null;
                    if (!string.IsNullOrEmpty(prefix))
    					name = paranthesis + prefix + "." + info.Name.ToLower() + endParanthesis;
                    else
    					name = paranthesis + info.Name.ToLower() + endParanthesis;
					
					try 
					{
						// Indexed properties and getters that throw end up in the catch below and
						// are skipped silently.
						object val = info.GetValue(obj);
                        // Null and DBNull values are never stored, so a property without a value
                        // adds neither an entry nor an EmptyItems record.
                        if (val != null && !Convert.IsDBNull(val))
                        {
                            if (ignoreLists && val.GetType().IsListDictionaryOrArray()) {
                                continue;
                            }
                            
                            // The indexer overwrites an existing key instead of throwing, so a
                            // later object with the same prefix replaces earlier values.
                            this[name] = val;
                        }
					}
					catch (Exception) {
						; //eat it
					}     
				}
			}
		}

        /// <summary>
        /// Method to convert a DataRow to an ExpressionDictionary.  In this dictionary,
        /// the column names are mapped to their respective values.
        /// </summary>
        /// <param name="row">DataRow to convert from</param>
        /// <param name="includeDbNulls">Should DB Nulls be included, or just skipped entirely
        /// if they are encountered?</param>
        public static ExpressionDictionary FromDataRow(DataRow row, bool includeDbNulls = true,
            ExpressionKeyRenameDelegate renameDel = null) {
            ExpressionDictionary dic = new ExpressionDictionary();

            // renameDel receives the dictionary built so far and the column name; a null or empty
            // result drops the column. Example: column "Amount" renamed to "Total" is stored as
            // "{Total}", while the value is still read from "Amount".
            foreach (DataColumn col in row.Table.Columns) {
                string key = col.ColumnName;
                
                if (renameDel != null) {
                    key = renameDel(dic, key);
                    if (string.IsNullOrEmpty(key)) {
                        continue;
                    }
                }
                
                string name = "{"+key+"}";

                object val = row[col.ColumnName];

                // With includeDbNulls the column is kept as a null entry, which the indexer also
                // records in EmptyItems; otherwise it is left out altogether.
                if (Convert.IsDBNull(val) && !includeDbNulls) {
                    continue;
                }

                if (Convert.IsDBNull(val)) {
                    val = null;
                }

                dic[name] = val;
            }

            return dic;
        }

        /// <summary>
        /// Method to create an ExpressionDictionary from an xml file. 
        /// </summary>
        /// <param name="fileName">the path to the XML file</param>
        /// <param name="xpathDic">A mapping between string keys and XPath queries that will query out their value relative to the base of the xml document</param>
        public static ExpressionDictionary FromXmlFile(string fileName, ExpressionXPathList xpathDic) {
            using (FileStream stm = File.OpenRead(fileName)) {
                return FromXmlFile(stm, xpathDic);
            }
        }
        
        /// <summary>
        /// Method to create an ExpressionDictionary from an xml file. 
        /// </summary>
        /// <param name="stm">the stream to the XML file</param>
        /// <param name="xpathDic">A mapping between string keys and XPath queries that will query out their value relative to the base of the xml document</param>
        public static ExpressionDictionary FromXmlFile(Stream stm, ExpressionXPathList xpathDic) {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(stm);

            ExpressionDictionary exDic = new ExpressionDictionary();
            foreach (ExpressionXPath exXpath in xpathDic) {
                // Only element matches count; attribute or text nodes selected by the XPath are
                // skipped.
                XmlNodeList nodes = doc.SelectNodes(exXpath.XPath);
                foreach (XmlNode nd in nodes) {
                    XmlElement el = nd as XmlElement;

                    if (el == null) continue;

                    // The key is built in a fixed order: FixedName or else the element name,
                    // replaced by NameAttribute when that is set, then ClassName and a dot in
                    // front, then Prefix and Suffix outermost. Example: element <Name> with
                    // ClassName "Account", Prefix "{" and Suffix "}" gives "{Account.Name}".
                    // GetAttribute returns an empty string for an absent attribute, so a missing
                    // name or value attribute yields an empty key or value.
                    string key = exXpath.FixedName;
                    string type = "String";
                    object value = el.InnerText;

                    if (string.IsNullOrEmpty(key))
                        key = el.Name;

                    if (!string.IsNullOrEmpty(exXpath.NameAttribute))
                        key = el.GetAttribute(exXpath.NameAttribute);

                    if (!string.IsNullOrEmpty(exXpath.TypeAttribute))
                        type = el.GetAttribute(exXpath.TypeAttribute);
                    
                    if (!string.IsNullOrEmpty(exXpath.ValueAttribute))
                        value = el.GetAttribute(exXpath.ValueAttribute);

                    if (!string.IsNullOrEmpty(exXpath.ClassName))
                        key = exXpath.ClassName + "." + key;
                    
                    if (!string.IsNullOrEmpty(exXpath.Prefix))
                        key = exXpath.Prefix + key;

                    if (!string.IsNullOrEmpty(exXpath.Suffix))
                        key = key + exXpath.Suffix;

                    // Matches that build the same key overwrite one another, and the last one read
                    // wins.
                    exDic[key] = value;
                }
            }

            return exDic;
        }
        
        /// <summary>
        /// Method to dump the Expression dictionary to the Debug (and, if configured, Output) window(s).
        /// </summary>
        public void PrintToDebug() {
            foreach (KeyValuePair<string, object> pair in this) {
                // Debug.Print calls are compiled only when the DEBUG symbol is defined, so other
                // builds print nothing.
                Debug.Print(pair.Key + " --> " + (pair.Value != null ? pair.Value.ToString() : null));
            }
        }

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ExpressionDictionary() : this(false) { }

		/// <summary>
		/// Creates a new ExpressionDictionary instance that is or is not case sensitive.
		/// </summary>
        /// <param name="caseSensitive">
        /// True for the dictionary to be case-sensitive or false if it should be case-insensitive.
        /// </param>
		public ExpressionDictionary(bool caseSensitive) : base(caseSensitive ? StringComparer.CurrentCulture : StringComparer.CurrentCultureIgnoreCase) { }


		/// <summary>
		/// Empty means null or exactly the empty string; white space or zero counts as a value. The
		/// name is added once when it becomes empty and removed when a non-empty value is written,
		/// so the list follows the latest write; Remove on the dictionary does not touch it.
		/// </summary>
		private void isEmptyCheck(string entryName, object val) {
			bool isEmpty = false;
			if (val == null) isEmpty = true;
			else if (val is string && (string)val == string.Empty) isEmpty = true;

			if (isEmpty && !m_emptyItemsTracker.Contains(entryName)) m_emptyItemsTracker.Add(entryName);
			else if (!isEmpty && m_emptyItemsTracker.Contains(entryName)) m_emptyItemsTracker.Remove(entryName);
		}

		public new void Add(string entryName, object val) {
			// Tracking runs before base.Add, whose ArgumentException for a duplicate key comes
			// after EmptyItems has already been updated.
			isEmptyCheck(entryName, val);
			base.Add(entryName, val);
		}

		public new bool ContainsKey(string entryName) {
			// An absent key is added to MissingItems once; a later Add does not take it out again,
			// so the list keeps every name that was ever asked for and not found.
			if (!m_missingItemsTracker.Contains(entryName) && !base.ContainsKey(entryName)) m_missingItemsTracker.Add(entryName);
			return base.ContainsKey(entryName);
		}

		/// <summary>
		/// Method to return a variable based on a string.  If the variable 
		/// was not found in one of the dictionaries, then it is recorded 
		/// in the MissingItems collection.
		/// </summary>
		/// <param name="entryName">the name of the variable to look for in the dictionaries</param>
		public new object this[string entryName] {
            get {
                // A missing name returns null instead of throwing KeyNotFoundException, so a
                // stored null and an absent key look the same here; only MissingItems tells them
                // apart.
                if (!m_missingItemsTracker.Contains(entryName) && !ContainsKey(entryName)) m_missingItemsTracker.Add(entryName);

                if (ContainsKey(entryName)) return base[entryName];
                else return null;
            }
            set {
                isEmptyCheck(entryName, value);
                base[entryName] = value;
            }
		}

        /// <summary>
        /// The copy always uses the default case-insensitive comparer and is filled through the
        /// indexer, so EmptyItems is rebuilt from the values, while MissingItems, CurrentDate and
        /// DisplayName start fresh. Values are shared, not deep-copied.
        /// </summary>
        public ExpressionDictionary Clone() {
            ExpressionDictionary clone = new ExpressionDictionary();

            foreach (KeyValuePair<string, object> element in this) {
                clone[element.Key] = element.Value;
            }

            return clone;
        }

        /// <summary>
        /// Gets or Sets the subject's current date
        /// </summary>
        public DateTime CurrentDate {
            get { return m_currentDate; }
            set { m_currentDate = value; }
        }

		/// <summary>
		/// Returns an array of variable names that have been identified as containing empty values in the dictionaries
		/// since the dictionary was instantiated (or since the developer called the StringCollection's Clear method)
		/// </summary>
		public StringCollection EmptyItems {
			get { return m_emptyItemsTracker; }
		}

		/// <summary>
		/// Gets or Sets the subject's screen name
		/// </summary>
		public string DisplayName {
			get { return m_displayName; }
			set { m_displayName = value; }
		}

		/// <summary>
		/// Returns an array of variable names that have been identified as missing in the
		/// dictionaries since the dictionary was instantiated.
		/// </summary>
		public StringCollection MissingItems {
			get { return m_missingItemsTracker; }
		}

		/// <summary>
		/// Gets a boolean indicating if the dictionary is empty
		/// </summary>
		public bool IsEmpty {
			get { return (this.Count == 0); }
		}

		/// <summary>
		/// Tests to see if an entry is an array object
		/// </summary>
		/// <param name="entryName">the name of the entry</param>
		/// <returns>true if the variable is not null and an array type; false otherwise.</returns>
		public bool IsArray(string entryName) {
			// Reads through the tracking indexer, so testing a name that is absent records it in
			// MissingItems.
			object test = this[entryName];
			bool isArray = false;
			if (test != null) {
				isArray = (test is Array);
			}
			return isArray;
		}

        public static ExpressionDictionary FromJson(string json) {
            // Newtonsoft.Json builds the result through the parameterless constructor, so the
            // dictionary is case-insensitive.
            return JsonConvert.DeserializeObject<ExpressionDictionary>(json);
        }

        public static ExpressionDictionary FromJsonFile(string file){
            return FromJson(File.ReadAllText(file, Encoding.UTF8));
        }

        public string ToJson() {
            // Only the key/value entries are written, as a JSON object; CurrentDate, DisplayName
            // and the trackers are not part of the output.
            return JsonConvert.SerializeObject(this);
        }

        public void ToJsonFile(string file) {
            File.WriteAllText(file, this.ToJson(), Encoding.UTF8);
        }

    }
}
