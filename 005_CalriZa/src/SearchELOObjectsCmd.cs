using JalteTia.IndexServer;

namespace CalriZa
{
    public class SearchELOObjectsCmd
    {
        /// <summary>
        /// Fills an Any with an array of the given values (the argument form of registered functions)
        /// </summary>
        public static void ConvertToAny(Any any, object[] values)
        {
            var arr = JalteTia.AnyToObjectEx.fromObject(values);
            any.type = arr.type;
            any.anyArray = arr.anyArray;
        }
    }
}
