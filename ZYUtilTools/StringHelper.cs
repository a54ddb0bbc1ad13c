/*
 * Joins the items with string.Join, which writes null items as empty text.
 */
using System.Collections.Generic;

namespace ZYUtilTools
{
    public static class StringHelper
    {
        public static string GetStrJoinFromList<T>(IEnumerable<T> list, string separator)
        {
            return string.Join(separator, list);
        }
    }
}
