using JalteTia;

namespace CalriZa
{
    /// <summary>
    /// Implements IXInfo wrapper around a IXServicePort.getStoreInfo() return value
    /// </summary>
    public class IXDocumentPath
    {
        private IndexServer.StoreInfo m_innerInfo = null;
        public IXDocumentPath(IndexServer.StoreInfo sinfo)
        {
            this.m_innerInfo = sinfo;
        }

        #region Properties


        /// <summary>
        /// Gets or sets the identifier for this document path
        /// </summary>
        public int Id
        {
            get
            {
                return m_innerInfo.id;
            }
            set
            {
                m_innerInfo.id = value;
            }
        }

        /// <summary>
        /// Gets or sets if this is the default storage path for documents
        /// </summary>
        public bool Default
        {
            get
            {
                return m_innerInfo.stdPath;
            }
            set
            {
                m_innerInfo.stdPath = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of this document path
        /// </summary>
        public string Name
        {
            get
            {
                return m_innerInfo.name;
            }
            set
            {
                m_innerInfo.name = value;
            }
        }

        /// <summary>
        /// Gets or sets the path to the document files
        /// </summary>
        public string Path
        {
            get
            {
                return m_innerInfo.dir;
            }
            set
            {
                m_innerInfo.dir = value;
            }
        }

        /// <summary>
        /// Gets or sets the path to the preview files
        /// </summary>
        public string PreviewPath
        {
            get
            {
                return m_innerInfo.previewDir;
            }
            set
            {
                m_innerInfo.previewDir = value;
            }
        }


        /// <summary>
        /// Gets or sets the path to the fuulltext index files
        /// </summary>
        public string FulltextPath
        {
            get
            {
                return m_innerInfo.fulltextDir;
            }
            set
            {
                m_innerInfo.fulltextDir = value;
            }
        }

        /// <summary>
        /// Gets or sets the scatter level
        /// </summary>
        public int Scatter
        {
            get
            {
                return m_innerInfo.scatter;
            }
            set
            {
                m_innerInfo.scatter = value;
            }
        }


        #endregion
    }
}
