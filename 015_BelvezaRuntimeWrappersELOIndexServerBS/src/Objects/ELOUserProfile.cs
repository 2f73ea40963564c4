/*
 * Profile options of one user as key/value pairs. The server call checkinUserProfile takes the
 * client's UserProfile, into which this converts implicitly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalteTia.IndexServer;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects
{
    public class ELOUserProfile
    {
        private readonly Dictionary<string, string> m_options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string UserId { get; set; }

        public string this[string key]
        {
            get
            {
                string value;
                return m_options.TryGetValue(key, out value) ? value : null;
            }
            set { m_options[key] = value; }
        }

        public static implicit operator UserProfile(ELOUserProfile profile)
        {
            if (profile == null)
                return null;
            return new UserProfile
            {
                userId = profile.UserId,
                userOptions = profile.m_options.Select(i => new KeyValue { key = i.Key, value = i.Value }).ToArray()
            };
        }
    }
}
