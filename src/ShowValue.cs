/*
 * Formats amounts for display with apostrophe thousands separators and a k, M, G or T suffix,
 * cutting the lower digits instead of rounding them.
 */
using UnityEngine;

public class ShowValue
{
    private static string addSeparator(long value)
    {
        string valueStr = value.ToString();
        if(valueStr.Length > 3)
        {
            // Adds an apostrophe before each group of three digits, counted from the right.
            return addSeparator(value / 1000) + "'" + valueStr.Substring(valueStr.Length - 3);
        }          
          
        return valueStr;
    }

    public static string FormatValue(long value)
    {
        // Below 100000 the full value is shown with a trailing space in place of a unit; 1234567
        // becomes "1'234 k".
        if (value < 100000)
            return addSeparator(value) + " ";

        if (value < 100000000)
            return addSeparator(value / 1000) + " k";

        if (value < 100000000000)
            return addSeparator(value / 1000000) + " M";

        if (value < 100000000000000)
            return addSeparator(value / 1000000000) + " G";

        return addSeparator(value / 1000000000000) + " T";
    }
}
