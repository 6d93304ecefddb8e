/*
 * Turns a csv TextAsset into rows and each row into columns, then parses a column's text into
 * numbers, flags or pieces. The number parsers return the given default when the trimmed text does
 * not parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads the csv databases: rows, the columns of a row (a quoted column may hold commas, and "" in it
/// stands for one quote), and the values of a column.
/// </summary>
public static class DatabaseHelper
{
    public static int GetInt(string value, int defaultValue = 0)
    {
        int result;
        return int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
    }

    public static float GetFloat(string value, float defaultValue = 0f)
    {
        float result;
        // The invariant culture makes "1.5" parse the same on every device, whatever its locale's
        // decimal separator.
        return float.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
    }

    /// <summary>
    /// TRUE, true, yes and 1 are true; anything else is false.
    /// </summary>
    public static bool GetBool(string value)
    {
        string v = value.Trim().ToLowerInvariant();
        return v == "true" || v == "yes" || v == "1";
    }

    public static string[] GetStringArrayBy(string value, string separator)
    {
        return value.Split(new string[] { separator }, StringSplitOptions.None);
    }

    public static string[] SplitCsvToRows(TextAsset asset, bool ignoreEmptyRows)
    {
        List<string> rows = new List<string>();
        foreach (string line in asset.text.Split('\n'))
        {
            string row = line.TrimEnd('\r');
            // With ignoreEmptyRows, rows of only spaces are dropped too. Rows are cut at every
            // newline, so a quoted column cannot span lines.
            if (ignoreEmptyRows && row.Trim().Length == 0)
                continue;
            rows.Add(row);
        }
        return rows.ToArray();
    }

    public static string[] SplitCsvRow(string row)
    {
        List<string> columns = new List<string>();
        StringBuilder column = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < row.Length; i++)
        {
            char c = row[i];
            if (quoted)
            {
                // A doubled quote adds one quote and skips its pair, and a lone quote ends the
                // quoting. For example, "x,""y""",z gives the columns x,"y" and z.
                if (c != '"')
                    column.Append(c);
                else if (i + 1 < row.Length && row[i + 1] == '"')
                    column.Append(row[++i]);
                else
                    quoted = false;
            }
            else if (c == '"')
            {
                quoted = true;
            }
            else if (c == ',')
            {
                columns.Add(column.ToString());
                column.Length = 0;
            }
            else
            {
                column.Append(c);
            }
        }
        // The last column is added after the loop, so an empty row gives one empty column and a
        // trailing comma gives an empty last one.
        columns.Add(column.ToString());
        return columns.ToArray();
    }
}
