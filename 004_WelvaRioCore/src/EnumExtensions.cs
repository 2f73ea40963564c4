/*
 * Extension that reads the first attribute of type T declared on the enum member matching a value.
 */
using System;
namespace WelvaRio.Core
{
    public static class EnumExtensions {
        public static T GetAttribute<T>(this Enum value)
                where T : Attribute {
            var type = value.GetType();
            // A value with no single named member, such as an undefined number, yields an empty
            // array, and the indexing below then throws.
            var memberInfo = type.GetMember(value.ToString());
            var attributes = memberInfo[0].GetCustomAttributes(typeof(T), false);
            return (attributes.Length > 0) ? (T)attributes[0] : null;
        }
    }
}
