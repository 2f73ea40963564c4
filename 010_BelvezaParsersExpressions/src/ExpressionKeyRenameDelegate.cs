/*
 * Renames a key while ExpressionDictionary.FromDataRow fills a dictionary: it gets the dictionary
 * built so far and the column name and returns the key to use; null or empty drops the column.
 */
namespace Belveza.Parsers.Expressions
{
    public delegate string ExpressionKeyRenameDelegate(ExpressionDictionary dictionary, string key);
}
