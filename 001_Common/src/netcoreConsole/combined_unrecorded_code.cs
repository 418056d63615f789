/*
 * Groups several standalone helpers that share no state with one another. ChineseAmountConverter
 * turns an uppercase Chinese money string into a decimal: it reads the 角 and 分 digits first, then
 * splits the yuan text at 亿 and 万 into sections that ParseSection evaluates. JsonConverter walks a
 * parsed Json.NET tree into nested dictionaries and lists, and TextCompare runs a DiffPlex
 * character diff and reports the changed positions in the modified text. OceanBaseDbHelper builds
 * OceanBase connection strings from configuration and creates logging SqlSugar clients, which
 * SwbDataUtils uses through ExcSqlDataTable against either the main or the bill database.
 * LCSAlgorithm computes a longest common subsequence, or only its length, by dynamic programming.
 */
using Common;
using ALSATRO.NORNELIX.CommonCore.Extensions.Encrypt;
using Newtonsoft.Json.Linq;
using netcoreConsole;
using SqlSugar;
using AutoTransfer.Data.SqlServer;
using DiffPlex;
using DiffPlex.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using RENLAVIK.Repository;
using static System.Console;

/// <summary>
/// 提供中文金额与数字互转的功能
/// </summary>
public class ChineseAmountConverter
{
    /// <summary>
    /// 将中文金额转换为数字
    /// </summary>
    /// <param name="chineseAmount">中文金额字符串</param>
    /// <returns>转换后的数字</returns>
    public static decimal ConvertChineseAmountToDecimal(string chineseAmount)
    {
        // Empty or whitespace-only input is rejected before any parsing. The fractional parts are
        // added first, and the yuan text is cut out afterwards so that the 角 and 分 digits are not
        // counted again as whole yuan. Example: 壹佰贰拾叁元肆角伍分 gives 0.05 from 伍, 0.4 from 肆 and 123
        // from 壹佰贰拾叁元, for a total of 123.45.
        if (string.IsNullOrWhiteSpace(chineseAmount))
        {
            throw new ArgumentException("金额不能为空");
        }

        // 移除"整"、"正"等词汇
        chineseAmount = chineseAmount.Replace("整", "").Replace("正", "").Replace("圆", "元").Trim();

        decimal result = 0;

        // 处理角分
        int jiaoIndex = chineseAmount.IndexOf('角');
        // IndexOf returns the first 角 and the first 分 only; -1 marks an absent unit and skips its
        // block below.
        int fenIndex = chineseAmount.IndexOf('分');

        if (fenIndex != -1)
        {
            // Scans backwards from the character before 分 to the nearest formal digit in
            // NumberMap, skipping anything else, so 零伍分 and 伍分 both add 5 fen. If no digit
            // precedes 分, nothing is added.
            for (int i = fenIndex - 1; i >= 0; i--)
            {
                if (NumberMap.ContainsKey(chineseAmount[i]))
                {
                    // The break keeps only the nearest digit, worth 0.01 each.
                    result += NumberMap[chineseAmount[i]] * 0.01m;
                    break;
                }
            }
        }

        if (jiaoIndex != -1)
        {
            // Same backward search for the 角 digit, worth 0.1 each; 伍角 adds 0.5.
            for (int i = jiaoIndex - 1; i >= 0; i--)
            {
                if (NumberMap.ContainsKey(chineseAmount[i]))
                {
                    result += NumberMap[chineseAmount[i]] * 0.1m;
                    break;
                }
            }
        }

        // 去掉角分部分进行元的处理
        string yuanPart = chineseAmount;
        int yuanEndIndex = yuanPart.IndexOf('元');
        // When 元 is present, the yuan text ends at it, so the 角 and 分 digits after it are left
        // out.
        if (yuanEndIndex != -1)
        {
            yuanPart = yuanPart.Substring(0, yuanEndIndex + 1);
        }
        else if (jiaoIndex != -1 || fenIndex != -1)
        {
            // Without 元, the yuan part ends before the digit that belongs to the first 角 or 分.
            int cut = jiaoIndex == -1 ? fenIndex : (fenIndex == -1 ? jiaoIndex : Math.Min(jiaoIndex, fenIndex));
            while (cut > 0 && !NumberMap.ContainsKey(yuanPart[cut - 1])) cut--;
            // Cut steps back past non-digits to the digit owned by the first unit and drops that
            // digit too. Example: in 壹拾贰伍角, 角 is at index 4 and 伍 at index 3, so the yuan text
            // becomes 壹拾贰 (12) and the total is 12.5. With only 伍角, the cut gives an empty yuan
            // text.
            yuanPart = yuanPart.Substring(0, Math.Max(cut - 1, 0));
        }
        // A 角 or 分 left before 元 would otherwise be read by ParseSection as a unit of 10 or 1 and
        // change the yuan value.
        yuanPart = yuanPart.Replace("角", "").Replace("分", "");

        // 处理元
        if (!string.IsNullOrEmpty(yuanPart))
        {
            // The yuan value is added as a whole number. An empty yuan text, as for 伍角, leaves
            // only the fraction.
            long yuan = ParseYuanPart(yuanPart);
            result += yuan;
        }

        return result;
    }

    /// <summary>
    /// 解析元部分的金额
    /// </summary>
    private static long ParseYuanPart(string yuanPart)
    {
        // Splits at the first 亿 only. The text before it is one section multiplied by 100,000,000,
        // and the text after it may still contain 万. Example: 叁亿伍仟万元 gives 300,000,000 plus
        // 50,000,000 from 伍仟万元, so 350,000,000.
        long result = 0;

        // 检查是否包含"亿"
        int yiIndex = yuanPart.IndexOf('亿');
        if (yiIndex != -1)
        {
            // A leading 亿 leaves an empty head, which ParseSection turns into 0.
            string yiPart = yuanPart.Substring(0, yiIndex);
            string remainingPart = yuanPart.Substring(yiIndex + 1);

            // 处理亿的部分
            long yiValue = ParseSection(yiPart);
            result += yiValue * 100000000;

            // 处理剩余部分（可能包含万、元等单位）
            if (!string.IsNullOrEmpty(remainingPart))
            {
                long remainingValue = ParseSectionWithWan(remainingPart);
                result += remainingValue;
            }
        }
        else
        {
            // 没有亿，直接处理万和元
            result = ParseSectionWithWan(yuanPart);
        }

        return result;
    }

    /// <summary>
    /// 解析可能包含万的部分
    /// </summary>
    private static long ParseSectionWithWan(string section)
    {
        long result = 0;

        // 检查是否包含"万"
        int wanIndex = section.IndexOf('万');
        // Splits at the first 万. The head is multiplied by 10,000, and the tail, with 元 removed,
        // is parsed as a plain section. Example: 壹万零伍元 gives 10,000 + 5 = 10,005.
        if (wanIndex != -1)
        {
            string wanPart = section.Substring(0, wanIndex);
            string remainingPart = section.Substring(wanIndex + 1);

            // 处理万的部分
            long wanValue = ParseSection(wanPart);
            result += wanValue * 10000;

            // 处理剩余部分（可能包含元）
            if (!string.IsNullOrEmpty(remainingPart))
            {
                long remainingValue = ParseSection(remainingPart.Replace("元", ""));
                result += remainingValue;
            }
        }
        else
        {
            // 没有万，直接处理
            string processed = section.Replace("元", "");
            // A text that was only 元 becomes empty here and yields 0.
            if (!string.IsNullOrEmpty(processed))
            {
                result = ParseSection(processed);
            }
        }

        return result;
    }

    /// <summary>
    /// 解析一段中文数字
    /// </summary>
    private static long ParseSection(string section)
    {
        // Empty input counts as 0, so a bare 亿, 万 or 元 boundary adds nothing.
        if (string.IsNullOrEmpty(section))
        {
            return 0;
        }

        // result holds the value finished so far, currentValue the last digit not yet tied to a
        // unit, and currentUnit the previous unit, so that a larger unit can scale everything read
        // before it.
        long result = 0;
        long currentValue = 0;
        long currentUnit = 1;

        for (int i = 0; i < section.Length; i++)
        {
            char currentChar = section[i];

            // Characters in neither map, including ordinary numerals such as 一 or 十, match neither
            // check and are ignored. 零 sets the pending digit to 0.
            if (NumberMap.TryGetValue(currentChar, out long number))
            {
                // 暂存数字值
                currentValue = number;
            }
            else if (UnitMap.TryGetValue(currentChar, out long unit))
            {
                // 应用单位到当前数值
                if (i == 0 && unit == 10)
                {
                    // 开头的"拾"表示"壹拾"
                    currentValue = 1;
                }
                // A unit larger than the previous one multiplies the running total plus the
                // pending digit; otherwise only the pending digit is scaled. Example 壹佰贰拾叁: 佰
                // gives (0+1)×100 = 100, 拾 is smaller so it adds 2×10, and the trailing 叁 adds 3,
                // for 123. In 壹仟万, 万 turns 1000 into 10,000,000.
                if (unit > currentUnit)
                {
                    // 处理像"十一"中的"十"
                    result = (result + currentValue) * unit;
                    currentValue = 0;
                }
                else
                {
                    // 普通情况，如"五十"
                    result += currentValue * unit;
                    currentValue = 0;
                }

                // The comparison above is against the unit just before, not the largest seen so
                // far; 元 and 分 count as 1.
                currentUnit = unit;
            }
        }

        // 处理尾部数字
        result += currentValue;

        // A final digit with no unit after it counts as ones, as with the 叁 in 壹佰贰拾叁.
        return result;
    }

    // 数字映射
    private static readonly Dictionary<char, long> NumberMap = new Dictionary<char, long>
    {
        {'零', 0},
        {'壹', 1},
        {'贰', 2},
        {'叁', 3},
        {'肆', 4},
        {'伍', 5},
        {'陆', 6},
        {'柒', 7},
        {'捌', 8},
        {'玖', 9}
    };

    // 单位映射
    private static readonly Dictionary<char, long> UnitMap = new Dictionary<char, long>
    {
        {'分', 1},
        {'角', 10},
        {'元', 1},
        {'拾', 10},
        {'佰', 100},
        {'仟', 1000},
        {'万', 10000},
        {'亿', 100000000}
    };
}

/// <summary>
/// JSON转换工具类
/// </summary>
public static class JsonConverter
{
    /// <summary>
    /// 将JSON字符串转换为Dictionary
    /// </summary>
    /// <param name="json">JSON字符串</param>
    /// <returns>转换后的Dictionary</returns>
    public static Dictionary<string, object> ConvertJsonToDictionary(string json)
    {
        // JToken.Parse accepts any JSON value, but only an object produces a dictionary. A
        // top-level array or scalar is rejected with ArgumentException, and text that is not JSON
        // fails inside Json.NET's parser.
        JObject? jObject = JToken.Parse(json) as JObject;
        if (jObject is null)
        {
            throw new ArgumentException("Invalid JSON object.");
        }

        return ConvertJObjectToDictionary(jObject);
    }

    private static Dictionary<string, object> ConvertJObjectToDictionary(JObject jObject)
    {
        var dictionary = new Dictionary<string, object>();

        foreach (var property in jObject.Properties())
        {
            // A JSON null directly under an object is stored as an empty string. Nulls inside
            // arrays stay null, because ConvertJArrayToList adds the converted value unchanged:
            // {"a":null,"b":[null]} gives a = "" and b = a list holding one null.
            dictionary[property.Name] = ConvertJToken(property.Value) ?? "";
        }

        return dictionary;
    }

    private static object? ConvertJToken(JToken token)
    {
        // Recursion mirrors the tree: objects become Dictionary<string, object>, arrays
        // List<object?>, integers long and floats double. Token kinds not listed here, such as
        // Guid, Uri, TimeSpan or Bytes, raise NotSupportedException.
        switch (token.Type)
        {
            case JTokenType.Object:
                return ConvertJObjectToDictionary((JObject)token);
            case JTokenType.Array:
                return ConvertJArrayToList((JArray)token);
            case JTokenType.Integer:
                return token.Value<long>();
            case JTokenType.Float:
                return token.Value<double>();
            case JTokenType.String:
                return token.Value<string>();
            case JTokenType.Boolean:
                return token.Value<bool>();
            case JTokenType.Date:
                return token.Value<DateTime>();
            case JTokenType.Null:
                return null;
            default:
                throw new NotSupportedException($"Unsupported token type: {token.Type}");
        }
    }

    /// <summary>
    /// Keeps array order and element count. Each element goes through ConvertJToken, so objects and
    /// arrays are converted at every depth.
    /// </summary>
    private static List<object?> ConvertJArrayToList(JArray jArray)
    {
        var list = new List<object?>();

        foreach (var token in jArray)
        {
            list.Add(ConvertJToken(token));
        }

        return list;
    }
}

namespace netcoreConsole
{
    /// <summary>
    /// Stateless. splitChars is the set of separator characters whose changes CompareTexts does not
    /// report.
    /// </summary>
    public class TextCompare
    {
        // 定义可以作为分词符的字符数组
        // 包括空格、换行符、标点符号等
        private static char[] splitChars = new char[] {
        ' ', '\r', '\n', '\t',  '.', ',', ';', ':', '!', '?','"', '\'', '(', ')', '[', ']', '{', '}', '<', '>', '/', '\\', '|', '-', '_', '=', '+', '*', '&', '^', '%', '$', '#', '@', '~', '`', '。','（','）' ,'．','：'
    };
        private static string RemoveSpecialChars(string input)
        {
            // An empty result means the text held only separators, and CompareTexts treats such a
            // block as no real change.
            return new string(input.Where(c => !splitChars.Contains(c)).ToArray());

        }
        /// <summary>
        /// Returns positions in modifiedText, not originalText, for each diff block that changes
        /// real content. The third argument to CreateCharacterDiffs asks DiffPlex to ignore
        /// whitespace.
        /// </summary>
        public static List<int> CompareTexts(string originalText, string modifiedText)
        {
            // 创建Differ实例
            Differ differ = new Differ();

            // 按字符比较
            DiffResult result = differ.CreateCharacterDiffs(originalText, modifiedText, true);

            // 返回修改的索引列表
            List<int> modifiedIndices = new List<int>();

            // 遍历差异结果
            foreach (var block in result.DiffBlocks)
            {
                // For a pure insertion, the one original character at the insertion point is taken
                // so that the content test below has something to inspect. At the end of the
                // original text there is no such character, and the count stays 0.
                int deleteCount = block.DeleteCountA == 0 ? (block.DeleteStartA == originalText.Length ? 0 : 1) : block.DeleteCountA;
                var deletedPart = originalText.Skip(block.DeleteStartA).Take(deleteCount);

                // Likewise, a pure deletion borrows one character of the modified text at
                // InsertStartB. The end test here compares against the original text's length.
                int addCount = block.InsertCountB == 0 ? (block.InsertStartB == originalText.Length ? 0 : 1) : block.InsertCountB;
                var addedPart = modifiedText.Skip(block.InsertStartB).Take(addCount);

                // Both sides must keep some non-separator content. A block that only adds or
                // removes spaces or punctuation, or whose other side is empty, is not reported.
                if (!string.IsNullOrEmpty(RemoveSpecialChars(string.Join("", deletedPart))) && !string.IsNullOrEmpty(RemoveSpecialChars(string.Join("", addedPart))))
                {
                    // Skips blocks that start at the first original character, at or past the last
                    // original character, or at the very end of the modified text, so edits at the
                    // text edges are not reported.
                    if (block.DeleteStartA == 0 || block.DeleteStartA + 1 >= originalText.Length || block.InsertStartB == modifiedText.Length)
                    {
                        continue;
                    }
                    // Skips a pure insertion that directly follows a separator in the original,
                    // such as a word added after a space. Insertions at position 1 are not checked
                    // this way.
                    if (block.DeleteCountA == 0 && block.DeleteStartA > 1)
                    {
                        if (string.IsNullOrEmpty(RemoveSpecialChars(originalText[block.DeleteStartA - 1].ToString())))
                        {
                            continue;
                        }
                    }

                    // A pure deletion marks the single modified-text position where the removed
                    // text stood; otherwise every inserted position is listed. Example: for abcdef
                    // against abXdef, a block with DeleteStartA 2, DeleteCountA 1, InsertStartB 2
                    // and InsertCountB 1 passes every check and yields index 2.
                    int insertCount = block.InsertCountB == 0 ? 1 : block.InsertCountB;
                    for (int i = 0; i < insertCount; i++)
                    {
                        modifiedIndices.Add(block.InsertStartB + i);
                    }
                }


            }

            return modifiedIndices;
        }
    }
}

namespace AutoTransfer.Data.SqlServer
{
    /// <summary>
    /// All members are static. The main database uses the DataSource:1 settings and the bill
    /// database the DataSource:0 settings, and each query helper creates a fresh SqlSugarClient.
    /// </summary>
    public static class OceanBaseDbHelper
    {
        /// <summary>
        /// 通用数据库连接字符串（连接业主专网数据库）
        /// </summary>
        private static string _JGBDBConnectionStr = "";
        /// <summary>
        /// Static readonly initializers run once, in textual order, when the class is first used.
        /// This field keeps the property's value from that moment, so later configuration changes
        /// do not reach GetSqlSugarClient(bool, bool).
        /// </summary>
        public static readonly string ConnectionStringZtbDb = JGBDBConnectionStr;
        /// <summary>
        /// 通用的JGBDBConnectionStr
        /// </summary>
        public static string GetConnectionStr(string ConnectionString, string DecryptString,
            string DecryptKey, string SecretKey)
        {
            // The password clause is appended directly, so ConnectionString must end with a
            // separator such as a semicolon. Convert.ToBoolean accepts only true or false text,
            // ignoring case and surrounding whitespace; the empty string that callers pass for a
            // missing Decrypt key throws FormatException.
            string connectionString = ConnectionString;
            if (Convert.ToBoolean(DecryptString))
            {
                // The bytes returned by RsaEncryptUtil.DecryptByPublicKey for SecretKey and
                // DecryptKey are read as UTF-8 to form the password.
                connectionString += "password=" + Encoding.UTF8.GetString(RsaEncryptUtil.DecryptByPublicKey(SecretKey, DecryptKey));
            }
            else
            {
                // With decryption off, SecretKey is used directly as the password.
                connectionString += "password=" + SecretKey;
            }
            return connectionString;

        }
        public static string JGBDBConnectionStr
        {
            get
            {
                // A non-empty cached value is returned first. Otherwise a true Tools setting
                // yields an empty string, and only after that is the string built from the
                // DataSource:1 settings, with each missing key read as an empty string.
                if (!string.IsNullOrEmpty(_JGBDBConnectionStr))
                {
                    return _JGBDBConnectionStr;
                }
                if (ObjectConvert.ToBool(ConfigurationHelper.Configuration["RENLAVIKConsole:Tools"]))
                {
                    return "";
                }
                return GetConnectionStr(ConfigurationHelper.Configuration["DataSource:1:ConnectionString"] ?? "", ConfigurationHelper.Configuration["DataSource:1:Decrypt"] ?? "",
                    ConfigurationHelper.Configuration["DataSource:1:DecryptKey"] ?? "", ConfigurationHelper.Configuration["DataSource:1:SecretKey"] ?? "");
            }
        }
        /// <summary>
        /// 通用数据库连接字符串
        /// </summary>
        private static string _BillJGBDBConnectionStr = "";
        /// <summary>
        /// Captured once at type initialization, like ConnectionStringZtbDb, and used when
        /// isBillConnect is true.
        /// </summary>
        public static readonly string ConnectionStringBillDb = BillJGBDBConnectionStr;

        public static string BillJGBDBConnectionStr
        {
            get
            {
                // Same resolution order as JGBDBConnectionStr, but built from the DataSource:0
                // settings.
                if (!string.IsNullOrEmpty(_BillJGBDBConnectionStr))
                {
                    return _BillJGBDBConnectionStr;
                }
                if (ObjectConvert.ToBool(ConfigurationHelper.Configuration["RENLAVIKConsole:Tools"]))
                {
                    return "";
                }
                return GetConnectionStr(ConfigurationHelper.Configuration["DataSource:0:ConnectionString"] ?? "", ConfigurationHelper.Configuration["DataSource:0:Decrypt"] ?? "", ConfigurationHelper.Configuration["DataSource:0:DecryptKey"] ?? "", ConfigurationHelper.Configuration["DataSource:0:SecretKey"] ?? "");
            }
        }

        /// <summary>
        /// 获得sqlsugar连接对象,遵照Helper的管理规则，如果在非Mark场景，请关注关闭上一个sqlsugar对象，避免悲观锁
        /// </summary>
        public static SqlSugarClient GetSqlSugarClient(bool isAutoCloseConnect = true, bool isBillConnect = false)
        {
            // A new client is built on every call. isBillConnect picks one of the two captured
            // connection strings. isAutoCloseConnect decides whether SqlSugar releases the
            // connection after each operation or the caller must Close it, as ExecSql does.
            var db = new SqlSugarClient(new ConnectionConfig()
            {
                ConnectionString = isBillConnect ? ConnectionStringBillDb : ConnectionStringZtbDb, // 连接符字符串
                DbType = SqlSugar.DbType.OceanBase,
                IsAutoCloseConnection = isAutoCloseConnect, //自动释放数据务，如果存在事务，在事务结束后释放
                MoreSettings = new ConnMoreSettings()
                {
                    IsAutoToUpper = false, //不转大写
                    DatabaseModel = SqlSugar.DbType.OceanBase
                }
            },
            db =>
            {
                // 配置SQL执行时的参数输出
                db.Aop.OnLogExecuting = (sql, pars) =>
                {
                    // The SQL text and each parameter's name and value are written to the console
                    // before the command runs.
                    Console.WriteLine(sql); // 输出执行的SQL语句
                    foreach (var par in pars)
                    {
                        Console.WriteLine($"{par.ParameterName}: {par.Value}"); // 输出参数
                    }
                };

                // 配置SQL执行后的响应时间输出
                db.Aop.OnLogExecuted = (sql, pars) =>
                {
                    // Reports the execution time SqlSugar recorded for the command that just
                    // finished.
                    Console.WriteLine($"执行时间: {db.Ado.SqlExecutionTime.TotalMilliseconds}ms"); // 输出SQL执行时间
                };
                // 配置SQL执行时发生异常时的处理
                db.Aop.OnError = (exp) =>
                {
                    // Only the exception message is logged; the SQL text is not part of this
                    // entry.
                    Common.LogHelper.WriteLog("执行SQL错误：" + exp.Message);
                };
            });
            // 设置命令超时为360秒
            db.Ado.CommandTimeOut = 360;
            // The 360-second command timeout set above applies only to clients from this overload.
            // The overload that takes a connection string does not change it.
            return db;
        }
        /// <summary>
        /// 获得sqlsugar连接对象,遵照Helper的管理规则，如果在非Mark场景，请关注关闭上一个sqlsugar对象，避免悲观锁
        /// </summary>
        public static SqlSugarClient GetSqlSugarClient(string connectDb)
        {
            // Same settings and logging as the other overload, but with the caller's connection
            // string and connections that always close automatically.
            var db = new SqlSugarClient(new ConnectionConfig()
            {
                ConnectionString = connectDb, // 连接符字符串
                DbType = SqlSugar.DbType.OceanBase,
                IsAutoCloseConnection = true, //自动释放数据务，如果存在事务，在事务结束后释放
                MoreSettings = new ConnMoreSettings()
                {
                    IsAutoToUpper = false, //不转大写
                    DatabaseModel = SqlSugar.DbType.OceanBase
                }
            },
            db =>
            {
                // 配置SQL执行时的参数输出
                db.Aop.OnLogExecuting = (sql, pars) =>
                {
                    Console.WriteLine(sql); // 输出执行的SQL语句
                    foreach (var par in pars)
                    {
                        Console.WriteLine($"{par.ParameterName}: {par.Value}"); // 输出参数
                    }
                };

                // 配置SQL执行后的响应时间输出
                db.Aop.OnLogExecuted = (sql, pars) =>
                {
                    Console.WriteLine($"执行时间: {db.Ado.SqlExecutionTime.TotalMilliseconds}ms"); // 输出SQL执行时间
                };
                // 配置SQL执行时发生异常时的处理
                db.Aop.OnError = (exp) =>
                {
                    Common.LogHelper.WriteLog("执行SQL错误：" + exp.Message);
                };
            });
            return db;
        }

        /// <summary>
        /// sql执行带返回结果，usigng结束后关闭命令
        /// </summary>
        public static int ExecSql(string psql, bool isBillConnect = false, bool setTimeout = true)
        {
            // Auto-close is off, so the finally block closes the connection whether the command
            // succeeds or throws.
            SqlSugarClient db = OceanBaseDbHelper.GetSqlSugarClient(false, isBillConnect);
            try
            {
                return db.Ado.ExecuteCommand(psql);
            }
            catch
            {
                throw;
            }
            finally
            {
                db.Close();
            }
        }

        /// <summary>
        /// sql执行带返回结果，usigng结束后关闭命令
        /// </summary>
        public static DataTable ExcSqlDataTable(string psql, bool isBillConnect = false, bool setTimeout = false)
        {
            // Uses an auto-closing client, so no Close call is needed here; the SQL runs as given,
            // with no parameters.
            return OceanBaseDbHelper.GetSqlSugarClient(true, isBillConnect).Ado.GetDataTable(psql);
        }

        /// <summary>
        /// 带参数的sql查询
        /// </summary>
        public static DataTable ExcSqlDataTable(string psql, SugarParameter[] parameters, bool isBillConnect = false)
        {
            // Parameterized overload used by SwbDataUtils; values are passed as SugarParameter
            // objects instead of being written into the SQL text.
            return OceanBaseDbHelper.GetSqlSugarClient(true, isBillConnect).Ado.GetDataTable(psql, parameters);
        }
    }
}

namespace RENLAVIK.Repository
{

    /// <summary>
    /// Each method runs one query through OceanBaseDbHelper. Methods that pass true or
    /// isBillConnect read the bill database; the others read the main one.
    /// </summary>
    public class SwbDataUtils
    {
        public static DataTable GetCheckresult(string code, string chidCode, string zbID)
        {
            // Finds check results through the project matched by code, bid code and zbid. No match
            // gives an empty table.
            return OceanBaseDbHelper.ExcSqlDataTable(@"SELECT a.* from td_checkresult a join td_project b on a.chre_ProjectID=b.proj_ProjectID where 
                proj_Code=@code and proj_BidCode=@chidCode and proj_Zbid=@zbID",
                new SugarParameter[] { new SugarParameter("@code", code), new SugarParameter("@chidCode", chidCode), new SugarParameter("@zbID", zbID) });
        }

        public static DataRow? GetZgxj(string projectID, string bidName)
        {
            // When no HighTotal parameter row exists, the LEFT JOIN leaves aupa_ParaValue null and
            // COALESCE substitutes '0'. A stored value of 1.5 becomes a HighTotal of 15000.
            DataTable dt = OceanBaseDbHelper.ExcSqlDataTable(@"SELECT 
                biin_Idx AS Idx,
                biin_BidID AS BidID,
                biin_Name AS BidName,
                CAST(biin_Total AS DECIMAL(18, 2)) AS Total,
                CAST(COALESCE(aupa_ParaValue, '0') AS DECIMAL(18, 6)) * 10000 AS HighTotal
            FROM 
                td_BidInfo
            LEFT JOIN 
                td_AuditPara ON aupa_ProjectID = @projectID 
                             AND aupa_ParaName = 'HighTotal'
            WHERE 
                biin_ProjectID = @projectID and  biin_Name=@bidName
               ORDER BY 
                biin_Total;",
                new SugarParameter[] { new SugarParameter("@projectID", projectID), new SugarParameter("@bidName", bidName) });
            // Returns only the first row, which is the one with the smallest biin_Total, or null
            // when no bid of that name exists for the project.
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            return dt.Rows[0];
        }

        public static DataTable GetZgcl(string projectID, string bidID)
        {
            // UNION merges the two basic lists and removes identical rows. Because the WHERE
            // clause filters on the joined detail columns, only rows with a matching detail row
            // for the bid survive. Idx numbers the result by ManageNodeID.
            return OceanBaseDbHelper.ExcSqlDataTable(@" SELECT row_number() OVER (ORDER BY tzl.bubl_ManageNodeID ASC) AS Idx
             ,tzl.bubl_Name AS Name
             ,tzl.bubl_Spec AS Spec
             ,tzl.bubl_Unit AS Unit
             ,Cast(tzl.bubl_ZGPrice as decimal(18,2)) AS Price
             ,tzl.bubl_ManageNodeID AS ManageNodeID
             ,tzl.QdCode 
            FROM
              (SELECT tbl.ID,tbl.bubl_ManageNodeID,tbl.bubl_Name,tbl.bubl_Spec,
              tbl.bubl_Unit,tbl.bubl_ZGPrice,tn.buno_Code as QdCode,
              tbl.bubl_ProjectID,tbl.bubl_Major
               FROM  td_BudgetBasicList tbl left join td_BudgetNode tn
                on tn.buno_BudgetNodeID=tbl.bubl_BudgetNodeID
               WHERE bubl_ProjectID = @projectID
               UNION
               SELECT  mbl.ID,mbl.mebl_ManageNodeID,mbl.mebl_Name,mbl.mebl_Spec,
              mbl.mebl_Unit,mbl.mebl_ZGPrice,tmn.meno_Code,
              mbl.mebl_ProjectID,mbl.mebl_Major
               FROM td_MethodBasicList mbl left join td_MethodNode tmn
                on tmn.meno_MethodNodeID=mbl.mebl_MethodNodeID
               WHERE  mebl_ProjectID = @projectID) 
              tzl LEFT JOIN td_CheckResult_Detail tcd ON tzl.ID = tcd.ID
            WHERE
              tcd.crde_ProjectID = @projectID AND
              crde_BidID = @bidID AND
              crde_Type = 34   AND
               tzl.bubl_Major=1 AND
              tzl.bubl_Name is not null",
                new SugarParameter[] { new SugarParameter("@projectID", projectID), new SugarParameter("@bidID", bidID) });
        }

        public static DataTable GetQtmx(string projectID, string bidID, int type)
        {
            // type is an int, so interpolating it can only insert a number, while projectID and
            // bidID stay parameters. Idx follows the same manage-then-node order as the final
            // ORDER BY.
            return OceanBaseDbHelper.ExcSqlDataTable($@" select row_number() over(order by crde_ManageIdx,crde_NodeIdx asc) as Idx,
                crde_ManageName as ManageName,crde_NodeName as NodeName,crde_TenderNodeVal as TenderVal,crde_BidNodeVal as BidVal,
                crde_TenderNodeStr as TenderStr,crde_BidNodeStr as BidStr,crde_Type from td_CheckResult_Detail
                where crde_ProjectID = @projectID and crde_BidID = @bidID 
              and crde_Type = {type}
              order by crde_ManageIdx,crde_NodeIdx",
                new SugarParameter[] { new SugarParameter("@projectID", projectID), new SugarParameter("@bidID", bidID) });
        }
        public static bool IsExistZgxj(string code, string chidCode, string zbID)
        {
            // True when at least one task row matches the code, bid code and zbid with the given
            // task type and completion status.
            if (OceanBaseDbHelper.ExcSqlDataTable("select * from tab_task where bjbh = @code and bdh = @chidCode and rwlx = 'fhxfx' and zbid = @zbID and rwzt = '已完成'",
                new SugarParameter[] { new SugarParameter("@code", code), new SugarParameter("@chidCode", chidCode), new SugarParameter("@zbID", zbID) }).Rows.Count == 0)
            {
                return false;
            }
            return true;
        }
        public static DataTable GetTenderSecurity(string projectCode, string chidCode, string zbID, string tbr)
        {
            // tbr is matched as a substring, with % on both sides. An empty tbr matches every
            // bidder name, and any % or _ inside tbr acts as a wildcard.
            return OceanBaseDbHelper.ExcSqlDataTable("select * from tab_zbb_nornelix_bhxx where  bjbh=@projectCode and bdh=@chidCode and zbgcid=@zbID and tbbidname like CONCAT('%', @tbr, '%')",
                new SugarParameter[] { new SugarParameter("@projectCode", projectCode), new SugarParameter("@chidCode", chidCode), new SugarParameter("@zbID", zbID), new SugarParameter("@tbr", tbr) }, isBillConnect: true);
        }
        public static DataTable GetPrqualification(string projectCode, string chidCode, string zbID, string tbr)
        {
            // Returns only the project manager name and card number columns, matched by a
            // bidder-name substring.
            return OceanBaseDbHelper.ExcSqlDataTable(@"select biin_ProjectManager,biin_ProjectManagerCardNum from tab_zbb_nornelix_kbxm a
                inner join tab_zbb_nornelix_kpbdw b 
                on a.proj_ProjectID=b.biin_ProjectID
                where proj_ProjectCode=@projectCode  and proj_Code=@chidCode and proj_AnnouncementID=@zbID and Biin_Name like CONCAT('%', @tbr, '%')",
                new SugarParameter[] { new SugarParameter("@projectCode", projectCode), new SugarParameter("@chidCode", chidCode), new SugarParameter("@zbID", zbID), new SugarParameter("@tbr", tbr) }, true);
        }
        public static DataTable GetReBidding(string projectCode, string chidCode, string zbID, string tbr)
        {
            // Matches bidders whose unit code contains tbr, limited by the fixed filter values in
            // the WHERE clause.
            return OceanBaseDbHelper.ExcSqlDataTable(@"select b.zbgcid,dw.dwmc,dw.dwdm,a.* 
                    from tab_zbb_jypt_zbgl a 
                    join tab_zbb_ybs_zbxmxx b on a.zbid=b.id
                    join tab_zbb_ybs_cfbtbdw dw on dw.zbid=b.id and dw.sfzbYN='Y'
                    where  a.bjbh=@projectCode and a.bdh=@chidCode and dw.dwdm like CONCAT('%', @tbr, '%') and 
                    b.cxzbYN='Y' and a.sqsx='Cxzb' and a.sxyy=5",
                new SugarParameter[] { new SugarParameter("@projectCode", projectCode), new SugarParameter("@chidCode", chidCode), new SugarParameter("@tbr", tbr) }, true);
        }
        public static DataTable GetReBiddingInfo(string projectCode, string chidCode)
        {
            // Lists the matching project rows ordered by id. The LEFT JOIN keeps projects with no
            // matching notice row, leaving dwmc null.
            return OceanBaseDbHelper.ExcSqlDataTable(@"select a.id,a.zbxmid,b.dwmc as dwmc,bd.bjbh,bd.bdh
                from tab_zbb_jypt_zbgcxx a
                join tab_zbb_jypt_bdxx bd on a.zbxmid=bd.zbxmid
                left join tab_zbb_ybs_zbtzs b on a.id=b.zbgcid
                where a.cxzbYN='Y' and bd.bjbh=@projectCode and bd.bdh=@chidCode
                order by a.id",
                new SugarParameter[] { new SugarParameter("@projectCode", projectCode), new SugarParameter("@chidCode", chidCode) }, true);
        }
        public static bool ExistBidder(string projectCode, string chidCode, string zbID, string tbr)
        {
            // Checks for a bidder by name substring in the main database; only the number of rows
            // matters.
            return OceanBaseDbHelper.ExcSqlDataTable(@"select biin_Name as Name from td_project a JOIN td_bidinfo b on a.proj_ProjectID = b.biin_ProjectID
                where proj_Code=@projectCode and proj_BidCode=@chidCode and proj_Zbid=@zbID and biin_Name like CONCAT('%', @tbr, '%')",
                new SugarParameter[] { new SugarParameter("@projectCode", projectCode), new SugarParameter("@chidCode", chidCode), new SugarParameter("@zbID", zbID), new SugarParameter("@tbr", tbr) }).Rows.Count > 0;
        }
        public static string GetBidderDwdm(string projectCode, string chidCode, string zbID, string tbr)
        {
            // Unlike the LIKE lookups above, dwmc must equal tbr exactly.
            DataTable tbdw = OceanBaseDbHelper.ExcSqlDataTable("select * from tab_zbb_jypt_tbdw where bjbh=@projectCode and bdh=@chidCode and zbgcid=@zbID and dwmc =@tbr",
                new SugarParameter[] { new SugarParameter("@projectCode", projectCode), new SugarParameter("@chidCode", chidCode), new SugarParameter("@zbID", zbID), new SugarParameter("@tbr", tbr) }, true);
            if (tbdw.Rows.Count <= 0)
            {
                // A missing unit is logged and returned as an empty string rather than thrown, so
                // callers must check for an empty result.
                LogHelper.WriteLog($"未取到项目{projectCode}-{chidCode}-{zbID}的投标人{tbr}单位代码");
                return "";
            }
            // If several rows match, only the first row's dwdm is used.
            return ObjectConvert.ToStringEx(tbdw.Rows[0]["dwdm"]);

        }

        public static bool IsGkzbxm(string projectCode, string chidCode)
        {
            // True when any notice row for the code and bid code has zbfs = 1.
            return OceanBaseDbHelper.ExcSqlDataTable("select  * from tab_zbb_ybs_zbtzs  where bjbh=@projectCode and bdh=@chidCode  and zbfs=1",
                new SugarParameter[] { new SugarParameter("@projectCode", projectCode), new SugarParameter("@chidCode", chidCode) }, true).Rows.Count > 0;
        }

        public static DataTable GetBatchProject(string projectCode, string chidCode)
        {
            // Self-joins the batch list on plzbid to return every bid section in the same batch as
            // the given one, including itself. zbgcid is null when no project row with cxzbYN =
            // 'N' matches.
            return OceanBaseDbHelper.ExcSqlDataTable(@"select b.bjbh,b.bdh,b.sfzbd,c.id as zbgcid from tab_zbb_jypt_plzb_qd a
                join tab_zbb_jypt_plzb_qd b on a.plzbid=b.plzbid
                left join tab_zbb_jypt_zbgcxx c on b.zbxmid=c.zbxmid and c.cxzbYN='N'
                where a.bjbh=@projectCode and a.bdh=@chidCode",
                new SugarParameter[] { new SugarParameter("@projectCode", projectCode), new SugarParameter("@chidCode", chidCode) }, isBillConnect: true);
        }
    }
}

namespace RENLAVIK.Utility
{
    /// <summary>
    /// LCS算法实现类
    /// </summary>
    public class LCSAlgorithm
    {
        /// <summary>
        /// 计算两个字符串的最长公共子序列
        /// </summary>
        /// <param name="str1">第一个字符串</param>
        /// <param name="str2">第二个字符串</param>
        /// <returns>最长公共子序列</returns>
        public static string ComputeLCS(string str1, string str2)
        {
            // dp[i, j] is the LCS length of the first i characters of str1 and the first j
            // characters of str2. Row 0 and column 0 stay 0 for empty prefixes, and the table
            // takes (m+1)×(n+1) ints.
            int m = str1.Length;
            int n = str2.Length;

            // 创建DP表，存储中间结果
            int[,] dp = new int[m + 1, n + 1];

            // 填充DP表
            for (int i = 1; i <= m; i++)
            {
                for (int j = 1; j <= n; j++)
                {
                    // A matching pair extends the diagonal value; otherwise the better result from
                    // dropping one character of either string is kept.
                    if (str1[i - 1] == str2[j - 1])
                    {
                        dp[i, j] = dp[i - 1, j - 1] + 1;
                    }
                    else
                    {
                        dp[i, j] = Math.Max(dp[i - 1, j], dp[i, j - 1]);
                    }
                }
            }

            // 通过回溯DP表构建最长公共子序列
            return BacktrackLCS(dp, str1, str2, m, n);
        }

        /// <summary>
        /// 回溯DP表，构建最长公共子序列
        /// </summary>
        private static string BacktrackLCS(int[,] dp, string str1, string str2, int i, int j)
        {
            // 基本情况：到达递归的边界（空字符串）
            if (i == 0 || j == 0)
            {
                // Each call moves one step toward a zero index, so recursion depth can reach m +
                // n.
                return "";
            }

            // 当前字符匹配时，将其加入LCS并继续递归
            if (str1[i - 1] == str2[j - 1])
            {
                // The character is appended after the recursive result, so the subsequence comes
                // out in forward order.
                return BacktrackLCS(dp, str1, str2, i - 1, j - 1) + str1[i - 1];
            }

            // 如果不匹配，则选择DP表中更大的值路径
            if (dp[i - 1, j] > dp[i, j - 1])
            {
                return BacktrackLCS(dp, str1, str2, i - 1, j);
            }
            else
            {
                // Ties go left (j - 1), which decides which of several equally long subsequences
                // is returned. Example: for AB against BA, dp[1, 2] and dp[2, 1] are both 1, so
                // the walk moves left, matches B and returns B rather than A.
                return BacktrackLCS(dp, str1, str2, i, j - 1);
            }
        }

        /// <summary>
        /// 使用优化的DP计算LCS长度（优化空间复杂度）
        /// </summary>
        /// <param name="str1">第一个序列</param>
        /// <param name="str2">第二个序列</param>
        /// <returns>最长公共子序列的长度</returns>
        public static int ComputeLCSLength(string str1, string str2)
        {
            // Uses the same recurrence as ComputeLCS but keeps only one row, so memory grows with
            // n alone. An empty string on either side gives 0.
            int m = str1.Length;
            int n = str2.Length;

            int[] prev = new int[n + 1];

            for (int i = 1; i <= m; i++)
            {
                // prevFirst stands for dp[i-1, j-1] and starts at 0 for column 0 on each row.
                int prevFirst = 0;
                for (int j = 1; j <= n; j++)
                {
                    // Before it is overwritten, prev[j] still holds dp[i-1, j]. It is saved here
                    // to become the diagonal value for column j + 1.
                    int temp = prev[j];
                    if (str1[i - 1] == str2[j - 1])
                    {
                        prev[j] = prevFirst + 1;
                    }
                    else
                    {
                        // prev[j - 1] has already been updated this row, so it is dp[i, j-1],
                        // while prev[j] is still dp[i-1, j].
                        prev[j] = Math.Max(prev[j], prev[j - 1]);
                    }
                    prevFirst = temp;
                }
            }

            // After the last row, prev[n] holds dp[m, n]; AB against BA gives 1.
            return prev[n];
        }
    }
}
