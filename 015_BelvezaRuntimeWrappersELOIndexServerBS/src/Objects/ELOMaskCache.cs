/*
 * Document masks looked up by id, name or guid, each asked from the server once per wrapper.
 * The indexer gives null for a mask the server does not know.
 */
using System;
using System.Collections.Generic;
using JalteTia.IndexServer;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects
{
    public class ELOMaskCache
    {
        private readonly PELRIRIOWrapper m_wrapper;
        private readonly Dictionary<string, ELOMaskInfo> m_masks = new Dictionary<string, ELOMaskInfo>(StringComparer.OrdinalIgnoreCase);

        public ELOMaskCache(PELRIRIOWrapper wrapper)
        {
            m_wrapper = wrapper;
        }

        public ELOMaskInfo this[string maskId]
        {
            get
            {
                if (maskId == null)
                    return null;
                ELOMaskInfo info;
                if (m_masks.TryGetValue(maskId, out info))
                    return info;
                try
                {
                    DocMask mask = m_wrapper.IndexServer.checkoutDocMask(maskId, DocMaskC.mbAll, LockC.NO);
                    info = new ELOMaskInfo { Number = mask.id, Name = mask.name, Guid = mask.guid, Mask = mask };
                }
                catch (Exception)
                {
                    info = null;
                }
                m_masks[maskId] = info;
                return info;
            }
        }
    }

    public class ELOMaskInfo
    {
        public int Number { get; set; }
        public string Name { get; set; }
        public string Guid { get; set; }
        internal DocMask Mask { get; set; }
    }
}
