/*
 * Attribute that carries a class name and an optional jar file name, which defaults to null.
 */
namespace WelvaRio.Core
{
    public class ClassNameAttribute : System.Attribute {

        public string ClassName { get; set; }

        public string JarFileName { get; set; }

        public ClassNameAttribute(string className, string jarFileName = null) {
            ClassName = className;
            JarFileName = jarFileName;
        }
    }
}
