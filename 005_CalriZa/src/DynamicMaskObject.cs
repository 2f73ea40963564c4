/*
 * Implements ICustomTypeDescriptor so that TypeDescriptor-based callers ask this object for its
 * metadata instead of reflecting over its type. Each member returns an empty collection, null, a
 * type name, or the object itself. As a result, the object exposes no attributes, events,
 * properties, converter, editor or defaults.
 */
using System;
using System.ComponentModel;
using System.Reflection.Emit;
using System.Management.Automation;

using ExID = JalteTia.IndexServer;

namespace CalriZa
{
    public class DynamicMaskObject : ICustomTypeDescriptor
    {
        public DynamicMaskObject(ExID.DocMask docMask)
        {
        }
        public DynamicMaskObject(ExID.DocMask docMask, ExID.Sord sord)
        {
        }

        public AttributeCollection GetAttributes()
        {
            return System.ComponentModel.AttributeCollection.Empty;
        }

        /// <summary>
        /// Gives the namespace-qualified name, whereas GetComponentName gives the bare class name.
        /// </summary>
        public string GetClassName()
        {
            return typeof(DynamicMaskObject).FullName;
        }

        public string GetComponentName()
        {
            return typeof(DynamicMaskObject).Name;
        }

        public TypeConverter GetConverter()
        {
            return null;
        }

        public EventDescriptor GetDefaultEvent()
        {
            return null;
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        public object GetEditor(Type editorBaseType)
        {
            return null;
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return System.ComponentModel.EventDescriptorCollection.Empty;
        }

        public EventDescriptorCollection GetEvents()
        {
            return System.ComponentModel.EventDescriptorCollection.Empty;
        }

        /// <summary>
        /// Both property overloads ignore any attribute filter and return the same shared empty
        /// collection, as the event overloads above do.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return System.ComponentModel.PropertyDescriptorCollection.Empty;
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return System.ComponentModel.PropertyDescriptorCollection.Empty;
        }

        /// <summary>
        /// Any property descriptor is resolved against this instance itself.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
    }
}
