using System;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using System.Linq;

namespace Belveza.FileImporter4ELO.Cache
{
    /// <summary>
    /// This class represents the database and all operations on it
    /// </summary>
    public class Database : IDisposable
    {
        private IDataStore m_dataStore = null;
        private IDataLayer m_dataLayer = null;
        private string m_connectionString = null;
        private Session m_session = null;

        public Database(string connectionString)
        {
            this.m_connectionString = connectionString;
        }

        public void Open()
        {
            // create xpo objects and session
            // see https://documentation.devexpress.com/eXpressAppFramework/clsDevExpressExpressAppReflectionModuleDatabaseUpdaterModuleUpdaterXPReflectionTypeClassInfotopic.aspx

            // xpo dictionary
            XPDictionary dictionary = new ReflectionDictionary();

            // reset session
            XpoDefault.Session = null;

            // set xpo dictionary data store schema
            System.Reflection.Assembly[] assemblies = new System.Reflection.Assembly[] { typeof(Database).Assembly };
            dictionary.GetDataStoreSchema(assemblies);

            // xpo data store connection
            this.m_dataStore = XpoDefault.GetConnectionProvider(this.m_connectionString, AutoCreateOption.DatabaseAndSchema);

            // create data layer from dictionary and data store
            this.m_dataLayer = new ThreadSafeDataLayer(dictionary, m_dataStore);

            // update schema
            this.m_dataStore.UpdateSchema(false);

            // create session from data layer
            this.m_session = new Session(this.m_dataLayer);
        }

        /// <summary>
        /// Closes connection to the database
        /// </summary>
        public void Close()
        {
            Dispose();
        }

        /// <summary>
        /// Disposes the database object
        /// </summary>
        public void Dispose()
        {
            // dispose the data layer object
            if (this.m_dataLayer != null)
            {
                this.m_dataLayer.Dispose();
                this.m_dataLayer = null;
            }

            // dispose the session object
            if (this.m_session != null)
            {
                this.m_session.Dispose();
                this.m_session = null;
            }
        }

        /// <summary>
        /// Creates a new persistent object in the database
        /// </summary>
        /// <returns>The new created object</returns>
        public T Create<T>()
        {
            Type t = typeof(T);

            object created = Activator.CreateInstance(t, this.m_session);

            return (T)created;
        }

        /// <summary>
        /// Reads a persistent object from the database
        /// </summary>
        /// <param name="objectId">Id of the object to be read</param>
        /// <returns>Object or null if not found</returns>
        public T Read<T>(int objectId)
        {
            // get the object based on a key
            T obj = (T)this.m_session.GetObjectByKey<T>(objectId);
            return obj;
        }
    }

    /// <summary>
    /// Represents a file that has been imported.
    /// This object is persistent in the database.
    /// </summary>
    public class File : CacheEntry
    {
        private DateTime? m_lastModified = null;
        private string m_md5 = String.Empty;
        private long m_size = 0L;

        /// <summary>
        /// Creates a new file object with its own session to the database.
        /// </summary>
        public File() : this(new UnitOfWork())
        {
        }

        /// <summary>
        /// Creates a new file object
        /// </summary>
        /// <param name="session"></param>
        public File(Session session) : base(session)
        {
        }

        public DateTime? LastModified
        {
            get { return this.m_lastModified; }
            set
            {
                SetPropertyValue("LastModified", ref m_lastModified, value);
                OnPropertyChanged("LastModified");
            }
        }
        public string MD5
        {
            get { return this.m_md5; }
            set
            {
                SetPropertyValue("MD5", ref m_md5, value);
                OnPropertyChanged("MD5");
            }
        }
        public long Size
        {
            get { return this.m_size; }
            set
            {
                SetPropertyValue("Size", ref m_size, value);
                OnPropertyChanged("Size");
            }
        }
    }

    public class Folder : CacheEntry
    {
        /// <summary>
        /// Creates a new folder object with its own session to the database.
        /// </summary>
        public Folder() : this(new UnitOfWork())
        {
        }

        /// <summary>
        /// Creates a new folder object
        /// </summary>
        /// <param name="session"></param>
        public Folder(Session session) : base(session)
        {
        }
    }
}
