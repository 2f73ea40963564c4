/*
 * Stand-in for DevExpress.Xpo (not the vendor library): the attributes the tree puts on its
 * persistent classes.
 */
using System;

namespace DevExpress.Xpo
{
    /// <summary>
    /// Marks the key member of a persistent class; with autoGenerate an int key gets the next
    /// number of its table when the object is first saved.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class KeyAttribute : Attribute
    {
        public KeyAttribute(bool autoGenerate)
        {
            this.AutoGenerate = autoGenerate;
        }

        public bool AutoGenerate { get; private set; }
    }

    /// <summary>
    /// Marks a class or member that is not stored.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class NonPersistentAttribute : Attribute
    {
    }
}
