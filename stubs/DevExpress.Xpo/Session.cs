/*
 * Stand-in for DevExpress.Xpo (not the vendor library): data layer and sessions. A session saves
 * objects to the data store of its data layer at once and loads them back by key; within one
 * session a key always gives the same object.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public static class XpoDefault
    {
        public static Session Session { get; set; }

        public static IDataStore GetConnectionProvider(string connectionString, AutoCreateOption autoCreateOption)
        {
            return InMemoryDataStore.Open(connectionString, autoCreateOption);
        }
    }

    public interface IDataLayer : IDisposable
    {
    }

    public class ThreadSafeDataLayer : IDataLayer
    {
        internal readonly XPDictionary Dictionary;
        private readonly InMemoryDataStore m_store;
        private bool m_disposed;

        public ThreadSafeDataLayer(XPDictionary dictionary, IDataStore provider)
        {
            this.Dictionary = dictionary;
            this.m_store = (InMemoryDataStore)provider;
        }

        internal InMemoryDataStore Store
        {
            get
            {
                if (this.m_disposed)
                    throw new ObjectDisposedException(GetType().Name);
                return this.m_store;
            }
        }

        public void Dispose()
        {
            this.m_disposed = true;
        }
    }

    public class Session : IDisposable
    {
        private const string TypeColumn = "ObjectType";

        private ThreadSafeDataLayer m_dataLayer;
        private readonly Dictionary<Tuple<string, object>, PersistentBase> m_objects = new Dictionary<Tuple<string, object>, PersistentBase>();

        public Session(IDataLayer layer)
        {
            this.m_dataLayer = (ThreadSafeDataLayer)layer;
        }

        private ThreadSafeDataLayer DataLayer
        {
            get
            {
                if (this.m_dataLayer == null)
                    throw new InvalidOperationException("The session has no data layer.");
                return this.m_dataLayer;
            }
        }

        /// <returns>the object with that key, or null if there is none of type T</returns>
        public T GetObjectByKey<T>(object id)
        {
            object obj = Load(this.DataLayer.Dictionary.GetClassInfo(typeof(T)).TableName, id);
            return obj is T ? (T)obj : default(T);
        }

        private PersistentBase Load(string table, object key)
        {
            if (key == null)
                return null;
            PersistentBase obj;
            Tuple<string, object> id = Tuple.Create(table, key);
            if (this.m_objects.TryGetValue(id, out obj))
                return obj;

            Dictionary<string, object> row = this.DataLayer.Store.Select(table, key);
            if (row == null)
                return null;

            Type type = (Type)row[TypeColumn];
            XPClassInfo info = this.DataLayer.Dictionary.GetClassInfo(type);
            obj = (PersistentBase)Activator.CreateInstance(type, this);
            this.m_objects.Add(id, obj);
            obj.IsLoading = true;
            try
            {
                info.Key.SetValue(obj, key);
                foreach (XPMember member in info.Members)
                {
                    object value = row[member.Name];
                    if (typeof(PersistentBase).IsAssignableFrom(member.MemberType))
                        value = Load(this.DataLayer.Dictionary.GetClassInfo(member.MemberType).TableName, value);
                    member.SetValue(obj, value);
                }
            }
            finally
            {
                obj.IsLoading = false;
            }
            return obj;
        }

        internal void Save(PersistentBase obj)
        {
            XPClassInfo info = this.DataLayer.Dictionary.GetClassInfo(obj.GetType());
            object key = info.Key.GetValue(obj);
            if (info.AutoGenerateKey && Equals(key, 0))
                info.Key.SetValue(obj, key = this.DataLayer.Store.NextKey(info.TableName));

            Dictionary<string, object> row = new Dictionary<string, object>();
            row[TypeColumn] = obj.GetType();
            foreach (XPMember member in info.Members)
            {
                object value = member.GetValue(obj);
                PersistentBase reference = value as PersistentBase;
                if (reference != null)
                {
                    XPClassInfo referenceInfo = this.DataLayer.Dictionary.GetClassInfo(reference.GetType());
                    value = referenceInfo.Key.GetValue(reference);
                    if (referenceInfo.AutoGenerateKey && Equals(value, 0))
                    {
                        reference.Save();
                        value = referenceInfo.Key.GetValue(reference);
                    }
                }
                row[member.Name] = value;
            }
            this.DataLayer.Store.Write(info.TableName, key, row);
            this.m_objects[Tuple.Create(info.TableName, key)] = obj;
        }

        public void Dispose()
        {
            this.m_objects.Clear();
            this.m_dataLayer = null;
        }
    }

    public class UnitOfWork : Session
    {
        /// <summary>
        /// A unit of work without a data layer: its objects can't be saved.
        /// </summary>
        public UnitOfWork() : base(null)
        {
        }
    }
}
