using System;
using System.Collections;

namespace Belveza.Imaging.TWAIN
{
	/// <summary>
	/// o profile class for TWAIN drivers
	/// </summary>
	public class TWAINProfile : ScannerProfile
	{
		// caps values
		private TWAINValues	m_tv = null;
		
		#region contructor / values collection class
		/// <summary>
		/// contructor 
		/// </summary>
		public TWAINProfile() : base()
		{
			m_tv = new TWAINValues();
		}

		/// <summary>
		/// gets the capability values of the profile
		/// </summary>
		public TWAINValues Values
		{
			get { return m_tv; }
		}

		/// <summary>
		/// values collection class
		/// </summary>
		public class TWAINValues
		{
			/// <summary>
			/// gets the value for TWAIN capability (by name or id)
			/// </summary>
			/// <param name="name"></param>
			/// <returns></returns>
			private string GetValue(string name)
			{
				int capid = TWAINClass.LookupCapability(name);
				return GetValue(capid);
			}
			/// <summary>
			/// gets the value for TWAIN capability (by name or id)
			/// </summary>
			/// <param name="capid"></param>
			/// <returns></returns>
			private string GetValue(int capid)
			{
				string res = null;
				if(m_ht.Contains(capid))
					res = (string)m_ht[capid];
				return res;
			}
			/// <summary>
			/// sets the value for TWAIN capability (by name or id)
			/// </summary>
			/// <param name="name"></param>
			/// <param name="val"></param>
			private void SetValue(string name, string val)
			{
				int capid = TWAINClass.LookupCapability(name);
				SetValue(capid, val);
			}
			/// <summary>
			/// sets the value for TWAIN capability (by name or id)
			/// </summary>
			/// <param name="capid"></param>
			/// <param name="val"></param>
			private void SetValue(int capid, string val)
			{
				if(m_ht.Contains(capid))
					m_ht[capid] = val;
				else
					m_ht.Add(capid, val);
			}
			/// <summary>
			/// gets/sets the value for TWAIN capability (by name or id)
			/// </summary>
			public string this[string name]
			{
				get {return GetValue(name);}
				set {SetValue(name, value);}
			}
			/// <summary>
			/// gets/sets the value for TWAIN capability (by name or id)
			/// </summary>
			public string this[int capid]
			{
				get {return GetValue(capid);}
				set {SetValue(capid, value);}
			}

			// capability id -> value
			private Hashtable m_ht = new Hashtable();
		}
		#endregion
	}
}
