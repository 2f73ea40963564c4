/*
 * Which values ELORepositoryNode.GetMetaData returns and how: object keys and/or aspect values,
 * aspect values without their aspect name prefix, keyword list ids resolved to their text, and
 * relation values expanded into the metadata of the related object.
 */
using System;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects
{
    [Flags]
    public enum IndexValueType
    {
        OBJECT_KEYS = 1,
        ASPECT_VALUES = 2,
        ONLY_CONTENT_VALUES = 4,
        RESOLVE_KEYWORD_LISTS = 8,
        EXPAND_RELATIONS = 16
    }

    /// <summary>
    /// What PELRIRIOWrapper.ReadNode loads: the object's base data, its repository path, and its aspect values.
    /// </summary>
    [Flags]
    public enum ReadNodeFlags
    {
        IncludeBase = 1,
        IncludeFilePath = 2,
        IncludeAspects = 4
    }
}
