/*
 * Defines a persistent cache record that stores an item's full path, name and parent folder. Each
 * setter stores the value, then raises its own PropertyChanged event for that property name, so
 * bound views can refresh.
 */
using DevExpress.Xpo;
using System.ComponentModel;

namespace Belveza.FileImporter4ELO.Cache
{
    public class CacheEntry : PersistentBase, INotifyPropertyChanged
    {
        [KeyAttribute(true)]
        public int OID;
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Both strings start empty, so the getters and ToString return an empty string rather than
        /// null until a value is set.
        /// </summary>
        private string m_fullPath = string.Empty;
        private string m_name = string.Empty;
        private Folder m_parentFolder = null;

        /// <summary>
        /// Creates a new UnitOfWork for this entry alone, not a session shared with other objects.
        /// </summary>
        public CacheEntry() : base(new UnitOfWork()) { }
        public CacheEntry(Session session) : base(session) { }
        protected void OnPropertyChanged(string propName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        public string FullPath
        {
            get { return m_fullPath; }
            set
            {
                base.SetPropertyValue<string>(nameof(FullPath), ref m_fullPath, value);

                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(FullPath)));
            }
        }

        public string Name
        {
            get { return m_name; }
            set
            {
                // Like the other two setters, this stores the value through
                // SetPropertyValue.
                base.SetPropertyValue<string>(nameof(Name), ref m_name, value);

                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(Name)));
            }
        }

        public Folder ParentFolder
        {
            get { return m_parentFolder; }
            set
            {
                base.SetPropertyValue<Folder>(nameof(ParentFolder), ref m_parentFolder, value);

                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(ParentFolder)));
            }
        }

        /// <summary>
        /// Lists and other views that call ToString show the name.
        /// </summary>
        public override string ToString()
        {
            return m_name;
        }
    }
}
