/*
 * Stand-in for DevExpress.Xpo (not the vendor library): the base classes of persistent objects.
 * An object belongs to the session it was made with; Save writes its members to that session's
 * data store.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace DevExpress.Xpo
{
    public abstract class PersistentBase : INotifyPropertyChanged
    {
        private readonly Session m_session;

        /// <summary>
        /// True while the session fills the object from its stored row.
        /// </summary>
        internal bool IsLoading;

        protected PersistentBase(Session session)
        {
            this.m_session = session;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Writes the object (and new objects it refers to) to the data store of its session.
        /// </summary>
        public void Save()
        {
            this.m_session.Save(this);
        }

        /// <summary>
        /// Stores a new value in the property's field and reports the change.
        /// </summary>
        /// <returns>false if the value was the same</returns>
        protected bool SetPropertyValue<T>(string propertyName, ref T propertyValueHolder, T newValue)
        {
            if (EqualityComparer<T>.Default.Equals(propertyValueHolder, newValue))
                return false;

            propertyValueHolder = newValue;
            if (!this.IsLoading)
                RaisePropertyChangedEvent(propertyName);
            return true;
        }

        protected void RaisePropertyChangedEvent(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public abstract class XPCustomObject : PersistentBase
    {
        protected XPCustomObject(Session session) : base(session)
        {
        }
    }
}
