/*
 * Static string helpers: a bracket-notation version-range test, a dotted sequence-number
 * comparison, an 18-character ID-number checksum test, field-code trimming, UTF-8 Base64
 * conversion, table-template version extraction and decimal parsing. The class also holds string
 * constants for form field types, application field names and button labels. None of the methods
 * keep state of their own, so they can be called in any order. Malformed version or Base64 text
 * throws, while the ID and sequence checks answer false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Threading;
using System.Runtime.Remoting.Messaging;
using System.Security.Policy;
using ClientDLL;

namespace FileVerification.Common
{
    /// <summary>
    /// FormatHelper 的摘要说明
    /// </summary>
    public static class FormatHelper
    {
        #region 版本检查方法
        /// <summary>
        /// 版本区间判定方法，返回区间判定结果
        /// </summary>
        /// <param name="versionIntervalStr">判定标准区间值</param>
        /// <param name="versionStr">判定的版本值</param>
        /// <returns>bool</returns>
        /// <example>FormatHelper.IsInInterval(&quot;[3.0,4.0)&quot;, &quot;1.0&quot;) = false</example>
        /// <example>FormatHelper.IsInInterval(&quot;[2.6.9.11,)&quot;, &quot;1.0&quot;) = false</example>
        public static bool IsInInterval(string versionIntervalStr, string versionStr)
        {
            //若判定区间值为空白则直接返回true
            if (string.IsNullOrWhiteSpace(versionIntervalStr))
                return true;
            //判定判定的版本值格式是否符合,不符合将自动抛出异常
            Version versionVal = new Version(versionStr);
            string leftVal, rightVal;//左值，右值
            // Without a comma all checks are skipped and true is returned. A bare version such as
            // "1.0" therefore never restricts anything.
            int oneChartIdx = versionIntervalStr.IndexOf(',');//根据区间样式判定左值与右值
            int lastCharIdx = versionIntervalStr.Length - 1;//最后一个下标
            if (oneChartIdx != -1)
            {
                //获取判定左值
                leftVal = versionIntervalStr.Substring(1, oneChartIdx - 1);
                // isLeftInvaid is true when there is text between the opening bracket and the
                // comma, and an empty side means unbounded. For "[3.0,4.0)" the comma is at 4 and
                // the last index is 8. leftVal is Substring(1, 3) = "3.0" and rightVal is
                // Substring(5, 8-4-1 = 3) = "4.0".
                bool isLeftInvaid = !string.IsNullOrWhiteSpace(leftVal);
                //获取判定右值
                rightVal = versionIntervalStr.Substring(oneChartIdx + 1, lastCharIdx - oneChartIdx - 1);
                bool isRightInvaid = !string.IsNullOrWhiteSpace(rightVal);
                //判定左值与右值值是否为空与是否符合对应格式，不符合将会自动抛出异常
                Version version1 = null;
                if (isLeftInvaid)
                {
                    // Bounds are parsed before the bracket characters are examined, so a malformed
                    // bound throws even when the brackets are not recognised.
                    version1 = new Version(leftVal);
                }
                Version version2 = null;
                if (isRightInvaid)
                {
                    version2 = new Version(rightVal);
                }
                //开始范围判定,判定方式参考http://maven.apache.org/enforcer/enforcer-rules/versionRanges.html
                if (versionIntervalStr[0] == '[')
                {
                    //是否为闭区间
                    if (versionIntervalStr[lastCharIdx] == ']')
                    {
                        //判定开始
                        if (isLeftInvaid)
                        {
                            if (isRightInvaid)
                            {
                                // '[' makes the lower bound inclusive and ']' the upper bound; the
                                // '(' and ')' branches use strict <. Version treats missing
                                // components as lower, so "3.0" is less than "3.0.0" and
                                // "[3.0.0,)" rejects "3.0".
                                return version1 <= versionVal && versionVal <= version2;
                            }
                            else
                            {
                                return version1 <= versionVal;
                            }
                        }
                        else
                        {
                            if (isRightInvaid)
                            {
                                return versionVal <= version2;
                            }
                            else
                            {
                                return true;
                            }
                        }
                    }
                    else if (versionIntervalStr[lastCharIdx] == ')')
                    {
                        //判定开始
                        if (isLeftInvaid)
                        {
                            if (isRightInvaid)
                            {
                                // For "[3.0,4.0)", "3.5" passes, while "4.0" fails because 4.0 <
                                // 4.0 is false.
                                return version1 <= versionVal && versionVal < version2;
                            }
                            else
                            {
                                return version1 <= versionVal;
                            }
                        }
                        else
                        {
                            if (isRightInvaid)
                            {
                                return versionVal < version2;
                            }
                            else
                            {
                                return true;
                            }
                        }
                    }
                }
                else if (versionIntervalStr[0] == '(')
                {
                    //是否为闭区间
                    if (versionIntervalStr[lastCharIdx] == ']')
                    {
                        //判定开始
                        if (isLeftInvaid)
                        {
                            if (isRightInvaid)
                            {
                                // '(' excludes the lower bound: with "(1.0,2.0]" the version "1.0"
                                // fails and "2.0" passes.
                                return version1 < versionVal && versionVal <= version2;
                            }
                            else
                            {
                                return version1 < versionVal;
                            }
                        }
                        else
                        {
                            if (isRightInvaid)
                            {
                                return versionVal <= version2;
                            }
                            else
                            {
                                return true;
                            }
                        }
                    }
                    else if (versionIntervalStr[lastCharIdx] == ')')
                    {
                        //判定开始
                        if (isLeftInvaid)
                        {
                            if (isRightInvaid)
                            {
                                return version1 < versionVal && versionVal < version2;
                            }
                            else
                            {
                                return version1 < versionVal;
                            }
                        }
                        else
                        {
                            if (isRightInvaid)
                            {
                                return versionVal < version2;
                            }
                            else
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            // Reached when there is no comma, or when the first or last character is not one of
            // the four bracket characters. Both cases count as inside the range.
            return true;
        }
        #endregion

        #region 序号对比、返回序号是否大于给定序号方法
        /// <summary>
        /// 序号对比
        /// </summary>
        /// <param name="str1">当前序号</param>
        /// <param name="str2">目标序号</param>
        /// <param name="isEqualreturnTrue">是否相等返回true</param>
        /// <returns>bool</returns>
        /// <remarks>返回str1是否大于str2</remarks>
        public static bool SortIdxCompare(this string str1, string str2, bool isEqualreturnTrue = false)
        {
            // Equality is tested before null becomes "", so two nulls pass here when
            // isEqualreturnTrue is set. An empty string splits into one unparsable segment and
            // ends at false.
            if (isEqualreturnTrue && str1 == str2)
                return true;

            if (str1 == null)
                str1 = "";
            if (str2 == null)
                str2 = "";
            bool result = false;
            string[] arr1 = str1.Split('.');
            string[] arr2 = str2.Split('.');
            // Levels are compared as integers in order. "2.10" beats "2.9" because the first level
            // ties at 2 and then 10 > 9 returns true.
            for (int i = 0; i < arr1.Length; i++)
            {
                if (i < arr2.Length) //data.sortIdx == eForm.sortIdx则继续比较子级
                {
                    // A level that fails to parse on either side is skipped, not decided. "2.a.3"
                    // against "2.b.1" is settled by 3 > 1 at the third level.
                    if (int.TryParse(arr1[i], out int num1) && int.TryParse(arr2[i], out int num2))
                    {
                        if (num1 == num2)
                            continue;
                        else
                            return num1 > num2; //只要有一级大于目标级则返回大于
                    }
                }
                else return true; //data.sortIdx子集数量大于eForm.sortIdx且前几个数相同则表示data.sortIdx大于eForm.sortIdx返回true,如:2.1.1大于2.1
            }

            // Reached when every shared level ties or is skipped and str1 has no extra levels.
            // "2.1" against "2.1" or against "2.1.1" gives false.
            return result;//返回子集数少
        }
        #endregion

        #region 校验字符串是否是身份证
        /// <summary>
        /// 身份证验证
        /// </summary>
        /// <param name="idNumber">身份证号</param>
        /// <returns>
        /// 合法返回true，不合法返回false
        /// </returns>
        public static bool IsIDCardNumber(string idNumber)
        {
            // 总长等于18，才做下面的验证
            if (string.IsNullOrEmpty(idNumber) || idNumber.Length != 18)
            {
                return false;
            }
            else if (!(long.TryParse(idNumber.Remove(17), out long result) && result >= Math.Pow(10, 16)) || !long.TryParse(idNumber.Replace('x', '0').Replace('X', '0'), out result))
            {
                // The first 17 characters must parse to at least 10^16, which for 17 characters
                // means all digits with a non-zero first digit. The whole string, with each 'x' or
                // 'X' made '0', must also parse, so the last character may be x.
                return false;
            }
            else if (idNumber.Length != 18)
            {
                return false;
            }
            else
            {
                string address = "11,12,13,14,15,21,22,23,31,32,33,34,35,36,37,41,42,43,44,45,46,50,51,52,53,54,61,62,63,64,65,71,81,82,91";
                // The first two characters must occur in the address list. They are digits by now,
                // so a match cannot span a comma.
                if (address.IndexOf(idNumber.Remove(2)) == -1)
                {
                    return false;
                }
                else
                {
                    // Characters 7 to 14 are read as a date. "19900101" becomes "199001-01" after
                    // the first Insert and "1990-01-01" after the second; inserting at 6 first
                    // keeps position 4 in place. Month 13 fails TryParse.
                    string birth = idNumber.Substring(6, 8).Insert(6, "-").Insert(4, "-");
                    DateTime time;
                    if (!DateTime.TryParse(birth, out time))
                        return false;
                    //校验能不能构成时间
                    string[] arrVarifyCode = ("1,0,x,9,8,7,6,5,4,3,2").Split(',');
                    //最后一位验证码验证规则
                    string[] Wi = ("7,9,10,5,8,4,2,1,6,3,7,9,10,5,8,4,2").Split(',');
                    //加权因子规则
                    char[] hex = (idNumber.Remove(17)).ToCharArray();
                    int sum = 0;
                    for (int i = 0; i < 17; i++)
                    {
                        // Each of the first 17 digits is multiplied by its weight from Wi, and the
                        // products are summed.
                        sum += int.Parse(Wi[i]) * int.Parse((hex[i]).ToString());//加权求和
                    }
                    int YMod = -1;
                    Math.DivRem(sum, 11, out YMod);
                    // The sum modulo 11 indexes arrVarifyCode for the expected last character. The
                    // actual one is lowercased first, so when the remainder is 2 both "x" and "X"
                    // pass.
                    if (arrVarifyCode[YMod] != idNumber.Substring(17, 1).ToLower())
                    {
                        return false;
                    }
                    else
                        return true;
                    //判断最后一位验证码是否正确
                }
            }
        }
        #endregion 

        #region 把字段的编码、长度数据等特殊处理去除只保留字段
        /// <summary>
        /// 把字段的编码、长度数据等特殊处理去除只保留字段
        /// </summary>
        /// <param name="codeText">带编码、长度数据等特殊处理的字段</param>
        public static string GetSourceFieldCode(string codeText)
        {
            if (string.IsNullOrEmpty(codeText))
                return codeText;
            // '-' splits only when no ':' is present. "A01-2" gives "A01", while "A01-2:5" takes
            // the ':' branch and gives "A01-2". Null or empty input comes back unchanged.
            if (codeText.Contains("-") && !codeText.Contains(":"))
                return codeText.Split('-')[0];
            if (codeText.Contains(":"))
                return codeText.Split(':')[0];
            return codeText;
        }
        #endregion

        #region 把字段base64编码、base64解密
        /// <summary>
        /// 把字段base64编码
        /// </summary>
        public static string ToBase64(string str)
        {
            // Text is encoded as UTF-8 before Base64, matching the UTF-8 decoding in FromBase64. A
            // null string throws.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
        }

        /// <summary>
        /// 把字段base64编码
        /// </summary>
        public static string ToBase64(byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// 把字段base64解密
        /// </summary>
        public static string FromBase64(string str)
        {
            // Text that is not valid Base64 throws from Convert.FromBase64String.
            return Encoding.UTF8.GetString((Convert.FromBase64String(str)));
           
        }
        #endregion 

        #region 获取表格类型模板的解析版本
        /// <summary>
        /// 获取表格类型模板的解析版本
        /// </summary>
        public static string GetTemplateVersion(string verText)
        {
            // Lowercasing first makes the marker match case-insensitive; a null verText throws
            // here.
            string _tem = verText.ToLower();
            decimal _Ver = 0;
            // The version is the text between the end of "fe-table" and the last '-'. For
            // "FE-Table1.2-x", _SInd is 0 and _EInd is 11, so Substring(8, 3) yields "1.2".
            int _SInd = _tem.IndexOf("fe-table"); int _EInd = _tem.LastIndexOf("-");
            // The last '-' must lie after the marker. If the only '-' is the one inside
            // "fe-table", the length is negative and Substring throws. Without the marker the
            // result is "0".
            if (_SInd > -1 && _EInd > -1)
                _Ver = Helper.ToDecimal(_tem.Substring(_SInd + "fe-table".Length, _EInd - _SInd - "fe-table".Length));
            return _Ver.ToString();
        }
        #endregion

        #region 富文本域的表单类型与域名
        public const string FORM_DATE_TYPE = "date";
        public const string FORM_DATETIME_TYPE = "datetime";
        public const string FORM_TIME_TYPE = "time";
        public const string FORM_DATERANGE_TYPE = "daterange";
        public const string FORM_DATETIMERANGE_TYPE = "datetimerange";
        public const string FORM_FILE_TYPE = "file";
        public const string FORM_IMAGE_TYPE = "image";
        public const string FORM_CHECKBOX_TYPE = "checkbox";
        /// <summary>
        /// 复选框选中时单元格的值
        /// </summary>
        public const string FORM_CHECKED_TEXT = "是";

        public const string APPLICATIONKEY = "ApplicationKey";
        public const string APPLICATIONDATE = "ApplicationDate";
        public const string APPLICATIONFILE = "ApplicationFile";
        public const string APPLICATIONSELECT = "ApplicationSelect";
        public const string FULLAPPLICATIONAFFIELDNAME = "Application.";
        /// <summary>
        /// 域编码与选项值之间的分隔符，GetSourceFieldCode 按它取回域编码
        /// </summary>
        public const string CHANGSEPRATORSTR = "-";
        #endregion

        #region 评标明细表按钮文字
        public const string labelAddProjectSpecialized = "添加";
        public const string labelDeleteProjectSpecialized = "删除";
        public const string labelAddChildProjectSpecialized = "添加子项";
        public const string labelActionUpdate = "修改";
        #endregion

        /// <summary>
        /// 文本转 decimal，不能转换时返回 defaultValue；allowThousands 为真时接受千分位与前后空白
        /// </summary>
        public static decimal ToDecimal(string text, decimal defaultValue, bool allowThousands)
        {
            // The invariant culture makes '.' the decimal point and ',' the thousands separator
            // everywhere. With allowThousands, "1,234.5" gives 1234.5 but "1e3" is rejected.
            // Without it, "1e3" gives 1000 and "1,234.5" falls back to defaultValue, as null does.
            var style = allowThousands ? System.Globalization.NumberStyles.Number : System.Globalization.NumberStyles.Float;
            return decimal.TryParse(text, style, System.Globalization.CultureInfo.InvariantCulture, out var result) ? result : defaultValue;
        }
    }
} 
