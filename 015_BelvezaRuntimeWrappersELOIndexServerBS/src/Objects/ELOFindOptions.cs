/*
 * A search for the children of one folder (PELRIRIOWrapper.FindFirstSords) and its result: the
 * found nodes, fetched page by page while Nodes is enumerated. Disposing the result ends the
 * search on the server.
 */
using System;
using System.Collections.Generic;
using JalteTia.IndexServer;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects
{
    public class ELOFindOptions
    {
        /// <summary>Folder id, guid or path ("ARCPATH:...") whose children are searched.</summary>
        public string ParentID { get; set; }
        public bool IncludeDocuments { get; set; } = true;
        public bool IncludeFolders { get; set; } = true;
        public bool IncludeDocVersion { get; set; }
        public bool IncludeRefPaths { get; set; }
    }

    public class ELOFindResult : IDisposable
    {
        private const int PAGE_SIZE = 100;
        private readonly PELRIRIOWrapper m_wrapper;
        private readonly FindInfo m_findInfo;
        private readonly SordZ m_sordZ;
        private readonly List<string> m_searchIds = new List<string>();

        internal ELOFindResult(PELRIRIOWrapper wrapper, FindInfo findInfo, SordZ sordZ)
        {
            m_wrapper = wrapper;
            m_findInfo = findInfo;
            m_sordZ = sordZ;
        }

        public IEnumerable<ELORepositoryNode> Nodes
        {
            get
            {
                IXConnIXServicePortIF_2 ix = m_wrapper.IndexServer;
                FindResult res = ix.findFirstSords(m_findInfo, PAGE_SIZE, m_sordZ);
                m_searchIds.Add(res.searchId);
                int idx = 0;
                while (true)
                {
                    if (res.sords != null)
                    {
                        foreach (Sord sord in res.sords)
                            yield return new ELORepositoryNode(sord, m_sordZ, m_wrapper);
                        idx += res.sords.Length;
                    }
                    if (!res.moreResults)
                        break;
                    res = ix.findNextSords(res.searchId, idx, PAGE_SIZE, m_sordZ);
                }
            }
        }

        public void Dispose()
        {
            foreach (string searchId in m_searchIds)
            {
                if (string.IsNullOrEmpty(searchId))
                    continue;
                try
                {
                    m_wrapper.IndexServer.findClose(searchId);
                }
                catch (Exception)
                {
                }
            }
            m_searchIds.Clear();
        }
    }
}
