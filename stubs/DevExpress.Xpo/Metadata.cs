/*
 * Stand-in for DevExpress.Xpo (not the vendor library): the class dictionary. It finds, by
 * reflection, the persistent classes, their table (the topmost persistent class), their key and
 * their stored members (public fields and read/write properties of the own classes).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DevExpress.Xpo;

namespace DevExpress.Xpo.Metadata
{
    public abstract class XPDictionary
    {
        private readonly Dictionary<Type, XPClassInfo> m_classes = new Dictionary<Type, XPClassInfo>();

        /// <summary>
        /// Registers the persistent classes of the given assemblies.
        /// </summary>
        public void GetDataStoreSchema(params Assembly[] assemblies)
        {
            foreach (Assembly assembly in assemblies)
                foreach (Type type in assembly.GetTypes().Where(IsPersistent))
                    GetClassInfo(type);
        }

        internal XPClassInfo GetClassInfo(Type type)
        {
            lock (this.m_classes)
            {
                XPClassInfo info;
                if (!this.m_classes.TryGetValue(type, out info))
                {
                    if (!IsPersistent(type))
                        throw new InvalidOperationException("The class " + type.FullName + " is not persistent.");
                    info = new XPClassInfo(type);
                    this.m_classes.Add(type, info);
                }
                return info;
            }
        }

        internal static bool IsPersistent(Type type)
        {
            return type.IsClass && !type.IsAbstract && typeof(PersistentBase).IsAssignableFrom(type)
                && type.Assembly != typeof(PersistentBase).Assembly
                && !type.IsDefined(typeof(NonPersistentAttribute), false);
        }
    }

    public class ReflectionDictionary : XPDictionary
    {
    }

    /// <summary>
    /// Table, key and stored members of one persistent class.
    /// </summary>
    internal sealed class XPClassInfo
    {
        internal readonly string TableName;
        internal readonly XPMember Key;
        internal readonly bool AutoGenerateKey;
        internal readonly List<XPMember> Members = new List<XPMember>();

        internal XPClassInfo(Type type)
        {
            Type root = type;
            while (root.BaseType.Assembly != typeof(PersistentBase).Assembly && !root.BaseType.IsDefined(typeof(NonPersistentAttribute), false))
                root = root.BaseType;
            this.TableName = root.FullName;

            for (Type t = type; t.Assembly != typeof(PersistentBase).Assembly; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
                IEnumerable<MemberInfo> members = t.GetFields(flags).Cast<MemberInfo>()
                    .Concat(t.GetProperties(flags).Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0));
                foreach (MemberInfo member in members.Where(m => !m.IsDefined(typeof(NonPersistentAttribute), true)))
                {
                    KeyAttribute key = (KeyAttribute)member.GetCustomAttributes(typeof(KeyAttribute), true).FirstOrDefault();
                    if (key == null)
                        this.Members.Add(new XPMember(member));
                    else
                    {
                        this.Key = new XPMember(member);
                        this.AutoGenerateKey = key.AutoGenerate;
                    }
                }
            }
            if (this.Key == null)
                throw new InvalidOperationException("The class " + type.FullName + " has no key.");
        }
    }

    internal sealed class XPMember
    {
        private readonly FieldInfo m_field;
        private readonly PropertyInfo m_property;

        internal XPMember(MemberInfo member)
        {
            this.m_field = member as FieldInfo;
            this.m_property = member as PropertyInfo;
        }

        internal string Name { get { return this.m_field != null ? this.m_field.Name : this.m_property.Name; } }

        internal Type MemberType { get { return this.m_field != null ? this.m_field.FieldType : this.m_property.PropertyType; } }

        internal object GetValue(object obj)
        {
            return this.m_field != null ? this.m_field.GetValue(obj) : this.m_property.GetValue(obj, null);
        }

        internal void SetValue(object obj, object value)
        {
            if (this.m_field != null)
                this.m_field.SetValue(obj, value);
            else
                this.m_property.SetValue(obj, value, null);
        }
    }
}
