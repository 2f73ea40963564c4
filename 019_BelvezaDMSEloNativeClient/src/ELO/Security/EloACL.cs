/*
 * An ACL as text: its entries (see EloACE) separated by ',', e.g. "U0:RWDEL,G12:R,K3:R". Only the
 * ELO 12 format knows the P right (permission to change the ACL): the classic format leaves P out
 * when the ACL is written. An ACL text that holds a P is read as ELO 12 format.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Belveza.DMS.EloNativeClient.ELO.Security
{
    public class EloACL : IEnumerable<EloACE>
    {
        private List<EloACE> m_entries = new List<EloACE>();

        public EloACL()
        {
        }

        public EloACL(string acl)
        {
            foreach (string part in (acl ?? string.Empty).Split(','))
            {
                if (part.Trim().Length > 0)
                    m_entries.Add(EloACE.Parse(part.Trim()));
            }
            Is12Format = m_entries.Any(e => (e.Rights & EloACERights.PERMISSION) != 0);
        }

        public bool Is12Format { get; set; }

        public void AddEntry(EloACE ace)
        {
            m_entries.Add(ace);
        }

        /// <summary>
        /// Users and groups by id first, then keys by id; unreadable entries stay at the end.
        /// </summary>
        public void SortByUserId()
        {
            m_entries = m_entries
                .OrderBy(e => e.UserID >= 0 ? 0 : e.KeyID >= 0 ? 1 : 2)
                .ThenBy(e => e.UserID >= 0 ? e.UserID : e.KeyID)
                .ToList();
        }

        public IEnumerator<EloACE> GetEnumerator()
        {
            return m_entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            IEnumerable<string> aces = m_entries.Select(e => e.Format(Is12Format ? e.Rights : e.Rights & ~EloACERights.PERMISSION));
            return string.Join(",", aces);
        }
    }
}
