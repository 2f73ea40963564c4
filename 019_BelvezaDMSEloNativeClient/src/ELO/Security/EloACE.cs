/*
 * One entry of an ACL: the rights of a user (U) or group (G), whose id is UserID, or of a key (K),
 * whose id is KeyID; the other id is -1. Its text is the kind letter, the id, a colon and the
 * rights letters in the order RWDELP: "U12:RWD", "G3:R", "K5:RW". An entry whose text cannot be
 * read keeps that text and has both ids -1.
 */
using System.Globalization;
using System.Text;

namespace Belveza.DMS.EloNativeClient.ELO.Security
{
    public class EloACE
    {
        private const string RIGHTS_LETTERS = "RWDELP";
        private static readonly EloACERights[] RIGHTS_FLAGS = {
            EloACERights.READ, EloACERights.WRITE, EloACERights.DELETE,
            EloACERights.EDIT, EloACERights.DOWNLOADSTAMPED, EloACERights.PERMISSION };

        private string m_invalidText = null;
        private char m_kind = 'U';

        public int UserID { get; set; } = -1;
        public int KeyID { get; set; } = -1;
        public EloACERights Rights { get; set; }

        public string RightsAsString
        {
            get { return FormatRights(Rights); }
        }

        internal static EloACE Parse(string text)
        {
            EloACE ace = new EloACE();
            int colon = text.IndexOf(':');
            char kind = text.Length > 0 ? char.ToUpperInvariant(text[0]) : ' ';
            int id;
            if (colon < 2 || (kind != 'U' && kind != 'G' && kind != 'K')
                || !int.TryParse(text.Substring(1, colon - 1), NumberStyles.None, CultureInfo.InvariantCulture, out id))
            {
                ace.m_invalidText = text;
                return ace;
            }

            ace.m_kind = kind;
            if (kind == 'K')
                ace.KeyID = id;
            else
                ace.UserID = id;

            foreach (char c in text.Substring(colon + 1).ToUpperInvariant())
            {
                int i = RIGHTS_LETTERS.IndexOf(c);
                if (i >= 0)
                    ace.Rights |= RIGHTS_FLAGS[i];
            }
            return ace;
        }

        internal static string FormatRights(EloACERights rights)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < RIGHTS_LETTERS.Length; i++)
            {
                if ((rights & RIGHTS_FLAGS[i]) != 0)
                    sb.Append(RIGHTS_LETTERS[i]);
            }
            return sb.ToString();
        }

        internal string Format(EloACERights rights)
        {
            if (m_invalidText != null)
                return m_invalidText;
            if (UserID >= 0)
                return (m_kind == 'G' ? "G" : "U") + UserID.ToString(CultureInfo.InvariantCulture) + ":" + FormatRights(rights);
            return "K" + KeyID.ToString(CultureInfo.InvariantCulture) + ":" + FormatRights(rights);
        }

        public override string ToString()
        {
            return Format(Rights);
        }
    }
}
