/*
 * Kinds of values: LineType names the mask line types as the cmdlets spell them, AspectLineType the
 * value types of an aspect line. ELOTools.ConvertToAspectLineType maps the first to the second.
 */
namespace Belveza.Runtime.Wrappers.ELOIndexServerBS
{
    public enum LineType
    {
        Text,
        Date,
        ISODate,
        Numeric,
        Real,
        List,
        User,
        Relation
    }

    public enum AspectLineType
    {
        TEXT,
        DATE,
        INTEGER,
        DECIMAL,
        KEYWORDLIST,
        USER,
        RELATION
    }
}
