/*
 * Both methods walk the collection into a StringBuilder, putting ", " before every item except the
 * first, so an empty collection gives just "[]" or "{}".
 */
using System.Collections;
using System.Text;

namespace CalriRio
{
    /// <summary>
    /// Readable text of collections: "[a, b]" for a list, "{k: v, k2: v2}" for a dictionary, "null"
    /// for none.
    /// </summary>
    public static class StringUtils
    {
        public static string ListToString(IList list)
        {
            if (list == null)
                return "null";

            StringBuilder sb = new StringBuilder("[");
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0)
                    sb.Append(", ");
                // A null item appends no text, so a list of "a" and null reads "[a, ]".
                sb.Append(list[i]);
            }
            return sb.Append("]").ToString();
        }

        public static string DictionaryToString(IDictionary dictionary)
        {
            if (dictionary == null)
                return "null";

            StringBuilder sb = new StringBuilder("{");
            foreach (DictionaryEntry entry in dictionary)
            {
                // Length 1 means only "{" has been written so far, so the separator is skipped for
                // the first entry only.
                if (sb.Length > 1)
                    sb.Append(", ");
                sb.Append(entry.Key).Append(": ").Append(entry.Value);
            }
            return sb.Append("}").ToString();
        }
    }
}
