/*
 * Lenient conversion helpers that do not throw on unparseable text. ObjectConvert offers them as
 * extension methods on object, mostly delegating to ConvertType. ConvertType calls ToString() on
 * the value and runs the matching TryParse with the current culture. The file also holds small
 * DataTable and string helpers.
 */
using System.Data;
using System.Runtime.Versioning;

namespace Common
{
    public static class ObjectConvert
    {
        public static decimal ToDecimal(this object obj)
        {
            return ConvertType.ToDecimal(obj, Decimal.Zero);
        }

        public static int ToInt(this object obj)
        {
            return ConvertType.ToInt(obj, 0);
        }

        /// <summary>
        /// Null returns DateTime.MinValue. A string
        /// that fails to parse returns DateTime.MinValue.
        /// </summary>
        public static DateTime ToDateTime(this object obj)
        {
            if (!DateTime.TryParse(obj?.ToString(), out DateTime d))
                return default(DateTime);

            return d;
        }

        public static long ToLong(this object obj, long defaultValue = 0)
        {
            return ConvertType.ToLong(obj, defaultValue);
        }

        public static bool ToBool(this object obj)
        {
            // Null is answered here as false before delegating.
            if (obj == null)
                return false;
            return ConvertType.ToBool(obj);
        }

        public static string ToStringEx(this object obj)
        {
            // Convert.ToString(null) gives an empty string, and the ?? covers any type whose
            // ToString returns null.
            return Convert.ToString(obj) ?? "";
        }

        /// <summary>
        /// 新增行
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public static DataRow AddNewRow(this DataTable table)
        {
            // NewRow only creates a row with the table's schema. Adding it to Rows right away
            // means the caller fills in a row that is already part of the table.
            DataRow row = table.NewRow();
            table.Rows.Add(row);
            return row;
        }

        /// <summary>
        /// IEnumerable<DataRow> 转 DataTable
        /// </summary>
        /// <param name="table"></param>
        /// <param name="defTable">list为null或者Count为0的时候，返回列结构</param>
        /// <returns></returns>
        public static DataTable CopyToDataTable(this IEnumerable<DataRow> table, DataTable defTable)
        {
            // The empty case is handled separately because the framework's CopyToDataTable throws
            // on a sequence with no rows. Clone copies defTable's columns without its data.
            // Count() enumerates the sequence once, and the copy enumerates it again.
            if (table == null || table.Count() <= 0)
                return defTable.Clone();
            else
                return table.CopyToDataTable();
        }

        public static string ReplaceEmpty(this string obj)
        {
            // Removes every space and every CRLF pair; tabs and lone \n or \r stay. Example: "a
            // b\r\nc" becomes "abc".
            return obj.Replace(" ", "").Replace("\r\n", "");
        }
    }

    public static class ConvertType
    {
        public static int ToInt(string o)
        {
            // Null, empty and unparseable strings all return 0.
            if (!string.IsNullOrEmpty(o))
            {
                if (int.TryParse(o, out int i))
                    return i;
                else
                    return 0;
            }
            return 0;
        }

        public static int ToInt(object obj)
        {
            return ToInt(obj, 0);
        }

        public static int ToInt(object obj, int defaultValue)
        {
            // defaultValue is returned only when obj is null. For any other object the result is
            // whatever TryParse writes to value.
            var value = defaultValue;
            if (obj != null)
                _ = int.TryParse(obj.ToString(), out value);
            return value;
        }

        public static long ToLong(object obj, long defaultValue)
        {
            var value = defaultValue;
            // Unlike ToInt, a failed parse here also returns defaultValue, because value is used
            // only when TryParse succeeds.
            if (obj != null && long.TryParse(obj.ToString(), out value))
                return value;
            return defaultValue;
        }

        public static double ToDouble(string o)
        {
            if (!string.IsNullOrEmpty(o))
            {
                if (double.TryParse(o, out double i))
                    return i;
                else
                    return 0;
            }
            return 0;
        }

        public static double ToDouble(object obj)
        {
            return ToDouble(obj, 0);
        }

        public static double ToDouble(object obj, double defaultValue)
        {
            double value = defaultValue;
            if (obj != null)
                _ = double.TryParse(obj.ToString(), out value);
            return value;
        }

        public static decimal ToDecimal(object obj)
        {
            return ToDecimal(obj, Decimal.Zero);
        }

        public static decimal ToDecimal(object obj, decimal defaultValue)
        {
            var value = defaultValue;
            if (obj != null)
                _ = decimal.TryParse(obj.ToString(), out value);
            return value;
        }

        public static bool ToBool(object obj)
        {
            return ToBool(obj, false);
        }

        public static bool ToBool(object obj, bool defaultValue)
        {
            var value = defaultValue;
            if (obj != null)
            {
                // The text "1" counts as true before bool.TryParse runs. bool.TryParse itself
                // accepts only "true" or "false" in any letter case, ignoring surrounding white
                // space.
                if (obj.ToString() == "1") //防止Oracle布尔类型存储
                    return true;
                _ = bool.TryParse(obj.ToString(), out value);
            }
            return value;
        }
    }
}
