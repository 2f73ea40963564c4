using System;

namespace CalriZa
{
    /// <summary>
    /// Description of a cmdlet, read by Build-MAML: Subject is the short text, Description the long one
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CmdletDescriptionAttribute : Attribute
    {
        public CmdletDescriptionAttribute(string description)
        {
            Description = description;
            Subject = description;
        }

        public string Description { get; set; }

        public string Subject { get; set; }
    }
}
