/*
 * Gathers unrelated static helpers and extension methods: digit and date text in Chinese numerals,
 * lenient parsers that fall back to zero, MinValue or a default, file and stream hashing, string
 * tools for sequence codes, character filters and a garbled-text ratio test, GDI+ and WPF image
 * conversion with quality-stepping JPEG compression, reflection, JSON and AutoMapper object
 * copies, and a throttled Win32 working-set trim. Most methods stand alone; the chains are
 * ToChinese(DateTime) building on the digit, month and day converters, GetNextId relying on
 * ReplaceLast, and the CompressImage overloads calling GetImageMemorySize, GetEncoder and
 * themselves again at lower quality. The only shared mutable state is the ClearMomory timestamp,
 * guarded by a lock, and the public NumberArray that several character tests read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Media;
using System.Windows.Shapes;
using AutoMapper;
using Microsoft.International.Converters.PinYinConverter;
using Newtonsoft.Json;
using ChineseChar = Microsoft.International.Converters.PinYinConverter.ChineseChar;
using Color = System.Drawing.Color;
using Encoder = System.Drawing.Imaging.Encoder;
using Graphics = System.Drawing.Graphics;
using Image = System.Drawing.Image;
using Size = System.Drawing.Size;
using DrawingColor = System.Drawing.Color;
using BitmapImage = System.Windows.Media.Imaging.BitmapImage;
using BitmapSource = System.Windows.Media.Imaging.BitmapSource;
using BitmapFrame = System.Windows.Media.Imaging.BitmapFrame;
using PngBitmapEncoder = System.Windows.Media.Imaging.PngBitmapEncoder;
using BitmapCacheOption = System.Windows.Media.Imaging.BitmapCacheOption;
using BitmapMetadata = System.Windows.Media.Imaging.BitmapMetadata;
using Rectangle = System.Drawing.Rectangle;
using System.Drawing.Drawing2D;
using System.Windows.Media.Imaging;
using System.ComponentModel.Design;
using System.Text.RegularExpressions;

namespace FileVerification.Common
{
    /// <summary>
    /// Static, so its this-parameter methods work as extension methods in any code that imports
    /// FileVerification.Common.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Monitor object taken by ClearMomory, so reading and updating oldTime and the trim itself
        /// run for one caller at a time.
        /// </summary>
        private static readonly object _lockObj = new object();

        /// <summary>
        /// Time of the last working-set trim in ClearMomory; null until the first call, which only
        /// records the current time and so never trims.
        /// </summary>
        private static DateTime? oldTime;

        #region 方法

        #region 数据处理

        #region 颜色转换

        /// <summary>
        /// 将颜色转换为ARGB整数
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int ToArgb(this System.Windows.Media.Color color)
        {
            // Packs the channels as A·2^24 + R·2^16 + G·2^8 + B, e.g. A 0, R 1, G 2, B 3 gives
            // 66051. When A is 128 or more the sum passes int.MaxValue and, in the default
            // unchecked context, wraps to a negative int with the same 32-bit pattern as
            // 0xAARRGGBB.
            return color.A * 16777216 + color.R * 65536 + color.G * 256 + color.B;
        }

        #endregion

        #region 将数字转换为汉字的数字

        /// <summary>
        /// 将数字转换为汉字的数字
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static char ToChinese(this char number)
        {
            // Maps one ASCII digit to its Chinese numeral, using ○ for zero; any other character,
            // including signs and separators, becomes a space, so the output length always matches
            // the input.
            switch (number)
            {
                case '0':
                    return '○';
                case '1':
                    return '一';
                case '2':
                    return '二';
                case '3':
                    return '三';
                case '4':
                    return '四';
                case '5':
                    return '五';
                case '6':
                    return '六';
                case '7':
                    return '七';
                case '8':
                    return '八';
                case '9':
                    return '九';
                default:
                    return ' ';
            }
        }

        #endregion

        #region 数字转中文大写

        /// <summary>
        /// 数字转中文大写
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string NumberToChinese(int number)
        {
            // Reads the number left to right: the leading digit's numeral, then a place unit
            // chosen from the total digit count, then the remaining digits through a recursive
            // call. For 25 that is 二 + 十 + NumberToChinese(5), giving 二十五.
            var returnStr = string.Empty;
            var str = number.ToString();
            // A leading 0 only occurs for the value 0 itself and yields an empty string, which
            // ends the recursion with no trailing text: 10 becomes 一十.
            var start = str.Substring(0, 1);
            switch (start)
            {
                case "0":
                    returnStr = "";
                    break;
                case "1":
                    returnStr = "一";
                    break;
                case "2":
                    returnStr = "二";
                    break;
                case "3":
                    returnStr = "三";
                    break;
                case "4":
                    returnStr = "四";
                    break;
                case "5":
                    returnStr = "五";
                    break;
                case "6":
                    returnStr = "六";
                    break;
                case "7":
                    returnStr = "七";
                    break;
                case "8":
                    returnStr = "八";
                    break;
                case "9":
                    returnStr = "九";
                    break;
                default:
                    returnStr = returnStr ?? "";
                    break;
            }

            // The unit depends on how many digits there are: 2 or 6 digits take 十, 3 or 7 take 百,
            // 4 takes 千, 5 takes 万, and 8 or more add no unit. So 123456 becomes 一十二万三千四百五十六, the
            // 十 at six digits combining with the 万 added one level down.
            if (str.Length > 1)
            {
                switch (str.Length)
                {
                    case 2:
                    case 6:
                        returnStr += "十";
                        break;
                    case 3:
                    case 7:
                        returnStr += "百";
                        break;
                    case 4:
                        returnStr += "千";
                        break;
                    case 5:
                        returnStr += "万";
                        break;
                    default:
                        returnStr = returnStr ?? "";
                        break;
                }
                // int.Parse on the remaining digits drops leading zeros, so the next unit comes
                // from the shorter number and zero places vanish: 105 continues with 5 and gives
                // 一百五, and 1000 continues with 0 and gives 一千.
                returnStr += NumberToChinese(int.Parse(str.Substring(1, str.Length - 1)));
            }
            return returnStr;
        }

        #endregion

        #region int数组转中文大写

        /// <summary>
        /// int数组转中文大写
        /// </summary>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToChinese(this int number)
        {
            // Converts digit by digit through ToChinese(char) with no place units, so 305 gives
            // 三○五; a negative value's minus sign becomes a space.
            var returnStr = string.Empty;
            var str = number.ToString();
            for (var i = 0; i < str.Length; i++)
            {
                returnStr += ToChinese(str[i]).ToString();
            }
            return returnStr;
        }

        #endregion

        #region 转换成货币类型

        /// <summary>
        /// 转换成货币类型
        /// </summary>
        /// <param name="money"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToFormatMoney(this decimal money)
        {
            // Always two decimal places, e.g. 3.456 gives 3.46 and 7 gives 7.00; the decimal
            // separator follows the current culture.
            return money.ToString("0.00");
        }

        /// <summary>
        /// 转换成以万元为单位的数据
        /// </summary>
        /// <param name="money"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToWanYuan(this decimal money)
        {
            // Formats with four decimals and no scaling, so 1.5 gives 1.5000; any division into
            // units of ten thousand has to happen before the call.
            return money.ToString("0.0000");
        }

        #endregion

        #region 将月份转换成中文月份

        /// <summary>
        /// 将月份转换成中文月份
        /// </summary>
        /// <param name="month"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToChineseMonth(this int month)
        {
            // Index month - 1 picks the name, so 11 gives 十一; values outside 1 to 12 return a
            // single space.
            var number = new[] { "一", "二", "三", "四", "五", "六", "七", "八", "九", "十", "十一", "十二" };
            if (month >= 1 && month <= 12)
                return number[month - 1];
            return " ";
        }

        #endregion

        #region 将日期转换成中文日期

        /// <summary>
        /// 将日期转换成中文日期
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToChineseDay(this int day)
        {
            string[] number = { "一", "二", "三", "四", "五", "六", "七", "八", "九" };
            var returStr = string.Empty;
            // Builds the tens prefix first and then appends the units numeral, so 25 gives 二十五, 10
            // gives 十, 30 gives 三十 and 31 gives 三十一. A day of 0 gives an empty string.
            if (day >= 30)
                returStr = "三十";
            else if (day >= 20)
                returStr = "二十";
            else if (day >= 10)
                returStr = "十";
            // Multiples of ten add nothing here, which is why 20 stays 二十; day % 10 - 1 maps units
            // 1 to 9 onto indexes 0 to 8.
            if (day % 10 != 0)
                returStr += number[day % 10 - 1];
            return returStr;
        }

        #endregion

        #region 将日期转换成中文日期

        /// <summary>
        /// 将日期转换成中文日期   2014年11月5日
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToChinese(this DateTime date)
        {
            // The year is spelled digit by digit through ToChinese(int), with ○ for zero, while
            // month and day are read as counted numbers, so month 11 gives 十一 and day 25 gives
            // 二十五.
            return $"{ToChinese(date.Year)}年{ToChineseMonth(date.Month)}月{ToChineseDay(date.Day)}日";
        }

        #endregion

        #region 将日期转换成数字日期

        /// <summary>
        /// 将日期转换成数字日期 2014-11-05
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToNumberDate(this DateTime date)
        {
            // yyyy-MM-dd pads month and day to two digits, and the hyphens are literal text.
            return date.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 将日期转换成数字年份 2014年
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToNumberYear(this DateTime date)
        {
            // 年 is not a format specifier, so it is copied as literal text after the four-digit
            // year.
            return date.ToString("yyyy年");
        }

        /// <summary>
        /// 将日期转换成年月 2014年
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToNumberYearAndMonth(this DateTime date)
        {
            // MM zero-pads the month, so the result always has the form yyyy年MM月.
            return date.ToString("yyyy年MM月");
        }

        /// <summary>
        /// 将日期转换成数字日期时间分钟
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToNumberDateAndMinute(this DateTime date)
        {
            // In a custom format the colon is the culture's time-separator placeholder, so the
            // output uses the current culture's separator; HH is the 24-hour clock.
            return date.ToString("yyyy-MM-dd HH:mm");
        }

        /// <summary>
        /// 将日期转换成数字日期时间
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToNumberDateAndSecond(this DateTime date)
        {
            // Same pattern with seconds appended; it matches the ForamtForDateTime constant
            // further down.
            return date.ToString("yyyy-MM-dd HH:mm:ss");
        }

        #endregion

        #region 将年月转化成中天年月

        /// <summary>
        /// Same composition as ToChinese(DateTime) without the day: year spelled digit by digit,
        /// month through ToChineseMonth.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToChineseYearAndMonth(this DateTime date)
        {
            return $"{ToChinese(date.Year)}年{ToChineseMonth(date.Month)}月";
        }

        /// <summary>
        /// 将年月转化成中天年月
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToChineseNumberYearAndMonth(this DateTime date)
        {
            // Arabic digits with Chinese unit characters; PadLeft pads only single-digit months,
            // e.g. month 3 becomes 03.
            return $"{date.Year}年{date.Month.ToString().PadLeft(2, '0')}月";
        }

        /// <summary>
        /// 将日期转化成中文日期小时
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToChineseNumberDateAndHour(this DateTime date)
        {
            // Month, day and hour are each padded to two digits by PadLeft, and the hour comes
            // from the 24-hour DateTime.Hour.
            return $"{date.Year}年{date.Month.ToString().PadLeft(2, '0')}月{date.Day.ToString().PadLeft(2, '0')}日{date.Hour.ToString().PadLeft(2, '0')}时";
        }

        /// <summary>
        /// 将日期转化成中文日期小时分钟
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ChineseNumberDateAndHourMinute(this DateTime date)
        {
            // Output is identical to ToChineseNumberDateAndMinute, which builds the same
            // interpolated string.
            return $"{date.Year}年{date.Month.ToString().PadLeft(2, '0')}月{date.Day.ToString().PadLeft(2, '0')}日{date.Hour.ToString().PadLeft(2, '0')}时{date.Minute.ToString().PadLeft(2, '0')}分";
        }

        /// <summary>
        /// 将日期转化成中文日期分钟
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToChineseNumberDateAndMinute(this DateTime date)
        {
            return $"{date.Year}年{date.Month.ToString().PadLeft(2, '0')}月{date.Day.ToString().PadLeft(2, '0')}日{date.Hour.ToString().PadLeft(2, '0')}时{date.Minute.ToString().PadLeft(2, '0')}分";
        }

        /// <summary>
        /// 将日期转化成中文日期秒
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToChineseNumberDateAndSecond(this DateTime date)
        {
            // Unlike the interpolated variants this uses a format string, so the colons in the
            // time part become the current culture's time separator.
            return date.ToString("yyyy年MM月dd日 HH:mm:ss");
        }

        /// <summary>
        /// 将日期转化成中文日期
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToChineseAndNumber(this DateTime date)
        {
            // Zero-padded month and day with 年, 月 and 日, the same text as the format yyyy年MM月dd日.
            return $"{date.Year}年{date.Month.ToString().PadLeft(2, '0')}月{date.Day.ToString().PadLeft(2, '0')}日";
        }

        /// <summary>
        /// 将日期转化成中文日期分钟
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToChineseDateAndNumberMinute(this DateTime date)
        {
            // Same date part as ToChineseNumberDateAndSecond, with a space before the time and no
            // seconds.
            return date.ToString("yyyy年MM月dd日 HH:mm");
        }

        /// <summary>
        /// 将日期转化成中文日期秒
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToChineseDateAndNumberSecond(this DateTime date)
        {
            // Differs from ToChineseNumberDateAndSecond only in having no space between 日 and the
            // hour.
            return date.ToString("yyyy年MM月dd日HH:mm:ss");
        }

        #endregion

        #region 哈希加密

        #region 哈希枚举

        /// <summary>
        /// 获取哈希类型枚举
        /// </summary>
        /// <returns></returns>
        public enum HashType
        {
            /// <summary>
            /// GetFileHash picks its algorithm from this value; SHA256 and MD5 have their own
            /// cases, and SHA1 or any other number cast to HashType falls through to SHA1.
            /// </summary>
            SHA256 = 1,

            MD5 = 2,

            SHA1 = 3
        }

        #endregion 哈希枚举

        #region 加密

        #region 根据一个流加密成16进制hash字符串

        /// <summary>
        /// 根据一个流加密成16进制hash字符串
        /// </summary>
        /// <param name="inputStream"></param>
        /// <param name="hashType"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string GetFileHash(this Stream inputStream, HashType hashType)
        {
            // The default branch shares the SHA1 case, so an out-of-range hashType still gets SHA1
            // and hashMatch is never null when ComputeHash runs.
            HashAlgorithm hashMatch = null;
            switch (hashType)
            {
                case HashType.SHA256:
                    hashMatch = new SHA256Managed();
                    break;

                case HashType.MD5:
                    hashMatch = new MD5CryptoServiceProvider();
                    break;

                case HashType.SHA1:
                default:
                    hashMatch = new SHA1Managed();
                    break;
            }
            // ComputeHash reads from the stream's current position to its end; the stream is left
            // open for the caller, which owns it.
            var hashByte = hashMatch.ComputeHash(inputStream);
            // BitConverter yields dash-separated byte pairs; removing the dashes gives plain hex,
            // 32 characters for MD5, 40 for SHA1 and 64 for SHA256.
            return BitConverter.ToString(hashByte).Replace("-", "").ToUpper();
        }

        #endregion

        #region 根据一个文件加密成16进制hash字符串

        /// <summary>
        /// 根据一个文件加密成16进制hash字符串
        /// </summary>
        /// <param name="fileName">文件名字【带路径】</param>
        /// <param name="hashType"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string GetFileHash(string fileName, HashType hashType)
        {
            // A missing path returns an empty string rather than throwing, so callers must treat
            // an empty result as file not found.
            if (!File.Exists(fileName)) return ""; //fileName 没有找到
            // FileShare.ReadWrite allows other handles to read and write the file while it is
            // being hashed.
            Stream inputStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            try
            {
                return GetFileHash(inputStream, hashType);
            }
            finally
            {
                // finally closes the stream whether hashing succeeds or throws.
                inputStream.Close();//关闭输入流
                inputStream.Dispose();//释放对象
            }
        }

        #endregion

        #endregion 加密

        #endregion

        #region 字符转换转换

        #region bool类型的转换

        /// <summary>
        /// bool类型的转换
        /// </summary>
        /// <param name="obj">要转换的类型obj</param>
        /// <returns>转换后的bool类型</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool ToBool(this object obj)
        {
            // Parses the text of obj with bool.TryParse, which accepts only True or False ignoring
            // case; null, 1, yes and any other text give false.
            if (obj != null)
            {
                var resultValue = false;
                var flag = bool.TryParse(obj.ToString(), out resultValue);
                if (flag)
                    return resultValue;
                return false;
            }
            return false;
        }

        #endregion bool类型的转换

        #region int类型的转换

        /// <summary>
        /// int类型的转换
        /// </summary>
        /// <param name="obj">要转换的类型obj</param>
        /// <returns>转换后的int类型</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int ToInt(this object obj)
        {
            // Null and text that int.TryParse rejects both give 0, so 0 also stands for failure;
            // decimals such as 3.5 and values beyond int range fail.
            if (obj != null)
            {
                var resultValue = 0;
                var flag = int.TryParse(obj.ToString(), out resultValue);
                if (flag)
                    return resultValue;
                return 0;
            }
            return 0;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int ToInt(this object obj, int defaultValue)
        {
            // A failed TryParse leaves value at 0, and a parsed 0 is replaced as well, so
            // ToInt("abc", 5) and ToInt("0", 5) both return 5 while ToInt("7", 5) returns 7.
            var value = 0;
            if (obj != null)
                int.TryParse(obj.ToString(), out value);
            return value == 0 ? defaultValue : value;
        }

        #endregion int类型的转换

        #region datetime类型的转换

        /// <summary>
        /// datetime类型的转换
        /// </summary>
        /// <param name="obj">要转换的类型obj</param>
        /// <returns>转换后的datetime类型</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static DateTime ToDateTime(object obj)
        {
            // Not an extension method; calls with a string argument bind to the ToDateTime(this
            // string) overload further down, which has the same MinValue fallback. Parsing follows
            // the current culture.
            if (obj != null)
            {
                var resultValue = DateTime.MinValue;
                var flag = DateTime.TryParse(obj.ToString(), out resultValue);
                if (flag)
                    return resultValue;
                return DateTime.MinValue;
            }
            return DateTime.MinValue;
        }

        #endregion datetime类型的转换

        #region decimal类型的转换

        /// <summary>
        /// decimal类型的转换
        /// </summary>
        /// <param name="obj">要转换的类型obj</param>
        /// <returns>转换后的decimal类型</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static decimal ToDecimal(this object obj)
        {
            // Same fallback pattern as ToInt: null or unparsable text gives 0, so zero cannot be
            // told apart from failure.
            if (obj != null)
            {
                var resultValue = new decimal();
                var flag = decimal.TryParse(obj.ToString(), out resultValue);
                if (flag)
                    return resultValue;
                return decimal.Zero;
            }
            return decimal.Zero;
        }

        #endregion decimal类型的转换

        #region double类型的转换

        /// <summary>
        /// double类型的转换
        /// </summary>
        /// <param name="obj">要转换的类型obj</param>
        /// <returns>转换后的double类型</returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double ToDouble(this object obj)
        {
            // double.TryParse under the current culture; null or unparsable text returns 0.
            if (obj != null)
            {
                double resultValue = 0;
                var flag = double.TryParse(obj.ToString(), out resultValue);
                if (flag)
                    return resultValue;
                return 0.00;
            }
            return 0.00;
        }

        #endregion double类型的转换

        #endregion 字符转换转换

        #region 获取下一个数字的字符串的形式（自动测试使用）

        /// <summary>
        /// 获取下一个字符串
        /// </summary>
        /// <param name="nu"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static decimal GetDecimalNextNu(decimal nu, int length = 1)
        {
            // The path depends on whether the value's text has a decimal point. For whole numbers,
            // length 1 adds one (5 gives 6), while a larger length appends digits as text. For
            // fractions the step is one unit in the last decimal place, shrunk further by length:
            // 1.25 with length 1 gives 1.26, and with length 2 gives 1.2501.
            var data = nu.ToString();
            if (!data.Contains("."))
            {
                if (length <= 1)
                {
                    return ToDecimal(nu + 1);
                }
                // nu + string is string concatenation, not addition: with nu 5 and length 3,
                // "1".PadLeft(2, '0') is 01, and the text 501 is parsed back to 501.
                return ToDecimal(nu + "1".PadLeft(length - 1, '0'));
            }
            var len = data.Length - data.IndexOf('.') - 1;
            // len is the number of digits after the point; the double step is cast to decimal and
            // added, e.g. len 2 and length 1 add 0.01.
            return nu + (decimal)(((length == 1) ? 1.0 : (1.0 / Math.Pow(10, length))) / Math.Pow(10, len));
        }

        #endregion 获取下一个数字的字符串的形式（自动测试使用）

        #region 获取资源下一个自动代码

        /// <summary>
        /// 获取下一个字符串
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string GetNextCode(this string code, bool isChild = false)
        {
            // Null or empty code starts numbering at 1. Outside child mode a plain integer
            // increments (7 gives 8) and a dotted code increments its last segment (1.2 gives
            // 1.3). In child mode, or when the last segment is not numeric, .1 is appended: 1.2
            // with isChild gives 1.2.1 and abc gives abc.1.
            if (string.IsNullOrEmpty(code)) return "1";
            if (!isChild)
            {
                var num = 0;
                if (int.TryParse(code, out num)) return (num + 1).ToString();
                // LastIndexOf returns -1 when there is no dot, which makes lastIndex 0, and the
                // next check rejects that.
                var lastIndex = code.LastIndexOf('.') + 1;
                if (lastIndex > 0 && int.TryParse(code.Substring(lastIndex, code.Length - lastIndex), out num))
                {
                    return code.Substring(0, lastIndex) + (num + 1);
                }
            }
            return code + ".1";
        }

        #endregion 获取资源下一个自动代码

        #region 转换成中文小写

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string MoneyToChinese(string LowerMoney)
        {
            // Null or empty input is returned as is. Text that fails to parse leaves proof at 0
            // and so also returns ○, the same as a real zero amount; nonzero amounts go to
            // MoneyToCNY.ToLarge.
            if (string.IsNullOrEmpty(LowerMoney)) return LowerMoney;
            decimal proof;
            decimal.TryParse(LowerMoney, out proof);
            if (proof == Decimal.Zero)//0为零
            {
                return "○";
            }
            return MoneyToCNY.ToLarge(proof);
        }

        #endregion 转换成中文小写

        #region 获取进程id

        /// <summary>
        /// 获取进程id
        /// </summary>
        /// <param name="AppId"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int GetProcessIdByWindowTitle(string AppId)
        {
            // Scans all processes and returns the Id of the first, in the order returned, whose
            // main window title equals AppId with an ordinal, case-sensitive comparison;
            // int.MaxValue means no match. Processes without a main window have an empty title, so
            // an empty AppId can match one of them.
            Process[] pss = Process.GetProcesses();
            for (int i = 0; i < pss.Length; i++)
            {
                if (pss[i].MainWindowTitle.Equals(AppId))
                {
                    return pss[i].Id;
                }
            }
            return Int32.MaxValue;
        }

        #endregion 获取进程id

        #region 枚举

        #region showWindow定义显示的方式

        /// <summary>
        /// Win32 show-window command values. Several names share a number (1, 3 and 10 each appear
        /// twice), so casting a number back to this enum yields only one of the names. Cast to int,
        /// the values fit the nShowCmd argument of ShellExecute.
        /// </summary>
        public enum ShowWindowCommands
        {
            /// <summary>
            /// Hides the window and activates another window.
            /// </summary>
            SW_HIDE = 0,

            /// <summary>
            /// Activates and displays a window. If the window is minimized or
            /// maximized, the system restores it to its original size and position.
            /// An application should specify this flag when displaying the window
            /// for the first time.
            /// </summary>
            SW_SHOWNORMAL = 1,

            /// <summary>
            /// Alias with the same value as SW_SHOWNORMAL.
            /// </summary>
            SW_NORMAL = 1,

            /// <summary>
            /// Activates the window and displays it as a minimized window.
            /// </summary>
            SW_SHOWMINIMIZED = 2,

            /// <summary>
            /// Activates the window and displays it as a maximized window.
            /// </summary>
            SW_SHOWMAXIMIZED = 3,

            /// <summary>
            /// Maximizes the specified window.
            /// </summary>
            SW_MAXIMIZE = 3,
            /// <summary>
            /// Displays a window in its most recent size and position. This value
            /// is similar to the SW_SHOWNORMAL, except the window is not
            /// actived.
            /// </summary>
            SW_SHOWNOACTIVATE = 4,

            /// <summary>
            /// Activates the window and displays it in its current size and position.
            /// </summary>
            SW_SHOW = 5,

            /// <summary>
            /// WsMinimizes the specified window and activates the next top-level
            /// window in the Z order.
            /// </summary>
            SW_MINIMIZE = 6,

            /// <summary>
            /// Displays the window as a minimized window. This value is similar to
            /// the SW_SHOWMINIMIZED, except the window is not activated.
            /// </summary>
            SW_SHOWMINNOACTIVE = 7,

            /// <summary>
            /// Displays the window in its current size and position. This value is
            /// similar to the SW_SHOW, except the window is not activated.
            /// </summary>
            SW_SHOWNA = 8,

            /// <summary>
            /// Activates and displays the window. If the window is minimized or
            /// maximized, the system restores it to its original size and position.
            /// An application should specify this flag when restoring a minimized window.
            /// </summary>
            SW_RESTORE = 9,

            /// <summary>
            /// Sets the show state based on the SW_* value specified in the
            /// STARTUPINFO structure passed to the CreateProcess function by the
            /// program that started the application.
            /// </summary>
            SW_SHOWDEFAULT = 10,

            /// <summary>
            /// Shares the value 10 with SW_SHOWDEFAULT, the largest value in the list.
            /// </summary>
            SW_MAX = 10
        }

        #endregion showWindow定义显示的方式

        #region 获取枚举的描述

        /// <summary>
        /// 获取枚举的描述
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToDescription(this Enum value)
        {
            // Looks up the enum field by the name EnumHelper.GetEnumName gives and reads its
            // VerificationDescription attributes without inheritance; the first attribute's Name
            // is returned, otherwise the name itself.
            var arr = (VerificationDescription[])value.GetType().GetField(EnumHelper.GetEnumName(value)).GetCustomAttributes(typeof(VerificationDescription), false);
            return arr.Length > 0 ? arr[0].Name : EnumHelper.GetEnumName(value);
        }

        #endregion 获取枚举的描述

        #endregion

        #region 去除中文

        /// <summary>
        /// 去除字符串中的中文
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string RemoveChineses(string str)
        {
            // Copies each character outside U+4E00 to U+9FA5, the main CJK ideograph block, into a
            // buffer and trims it to the kept count, so a中b gives ab; null gives an empty string.
            // CJK punctuation and full-width characters lie outside that range and are kept.
            if (str != null)
            {
                char[] chinese = str.ToCharArray();
                int index = 0;
                var newChar = new char[chinese.Length];
                for (int i = 0; i < chinese.Length; i++)
                {
                    if (chinese[i] < 0x4E00 || chinese[i] > 0x9FA5)
                    {
                        newChar[index] = chinese[i];
                        index++;
                    }
                }
                var last = new char[index];
                Array.Copy(newChar, last, index);
                return new string(last);
            }
            return "";
        }

        #endregion

        #region 将中文替换为空格

        /// <summary>
        /// 将字符串中的中文替换为空格
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ReplaceChinesesWithSpace(string str)
        {
            // Same range test as RemoveChineses, but each ideograph becomes one space, so the
            // result keeps the input length: a中b gives "a b".
            if (str != null)
            {
                char[] chinese = str.ToCharArray();
                int index = 0;
                var newChar = new char[chinese.Length];
                for (int i = 0; i < chinese.Length; i++)
                {
                    if (chinese[i] < 0x4E00 || chinese[i] > 0x9FA5)
                    {
                        newChar[index] = chinese[i];
                    }
                    else
                    {
                        newChar[index] = ' ';
                    }
                    index++;
                }
                var last = new char[index];
                Array.Copy(newChar, last, index);
                return new string(last);
            }
            return "";
        }

        #endregion

        #region string 去空格

        /// <summary>
        /// string 去空格
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string TrimAll(this string str)
        {
            // Only U+0020 spaces are removed; tabs, newlines and full-width spaces stay. Null and
            // empty strings are returned unchanged.
            if (string.IsNullOrEmpty(str)) return str;
            return str.Replace(" ", "");
        }

        #endregion

        #region 强制清除内存

        /// <summary>
        /// Win32 ShellExecute from shell32; nShowCmd can take a ShowWindowCommands value cast to
        /// int.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "ShellExecute")]
        public static extern IntPtr ShellExecute(int hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

        /// <summary>
        /// 强制清除内存
        /// </summary>
        /// <param name="process"></param>
        /// <param name="minSize"></param>
        /// <param name="maxSize"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll", EntryPoint = "SetProcessWorkingSetSize")]
        public static extern int SetProcessWorkingSetSize(IntPtr process, int minSize, int maxSize);

        /// <summary>
        /// 清除内存
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void ClearMomory(bool isForce = false)
        {
            // Runs only on Windows NT-family platforms, where the kernel32 import is available;
            // elsewhere the method does nothing.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                lock (_lockObj)
                {
                    var currentTime = DateTime.Now;
                    // On the first call oldTime is set to now, so the elapsed time below is zero
                    // and nothing is trimmed until a later call.
                    if (!oldTime.HasValue) oldTime = currentTime;
                    var currentProcess = Process.GetCurrentProcess();
                    // flag is true when forced or when the working set exceeds 700 MB (bytes
                    // divided by 1024 twice); it shortens the wait and adds a garbage collection.
                    var flag = isForce || (currentProcess.WorkingSet64 / 1024 / 1024) > 700;
                    // && binds tighter than ||: trim when more than 5 seconds have passed, or more
                    // than 1 second when flag is set. Seconds is the 0–59 seconds component of the
                    // span, not TotalSeconds, so a gap of 62 seconds counts as 2 and a gap of
                    // exactly one minute as 0.
                    if ((currentTime - oldTime.Value).Seconds > 5 || (currentTime - oldTime.Value).Seconds > 1 && flag)
                    {
                        // The timestamp moves before the work, so the next interval is measured
                        // from this trim.
                        oldTime = currentTime;
                        if (flag)
                        {
                            // A full collection and waiting for finalizers release managed memory
                            // first, so the working-set trim below can return more pages.
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                        }
                        // Passing -1 for both sizes asks Windows to remove as many pages as
                        // possible from this process's working set; pages come back from the page
                        // file when touched again.
                        SetProcessWorkingSetSize(currentProcess.Handle, -1, -1);
                        // If the reading is still above 700 MB the caller is held for 100 ms,
                        // still inside the lock, so other callers wait too.
                        if (currentProcess.WorkingSet64 / 1024 / 1024 > 700)
                            Thread.Sleep(100);
                    }
                }
            }
        }

        #endregion 强制清除内存

        #region 替换第一次出现的字符

        /// <summary>
        /// Replaces the first occurence of the specified text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="search">The new value to search.</param>
        /// <param name="replace">The replace.</param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ReplaceFirst(this string text, string search, string replace)
        {
            // IndexOf(string) is a culture-sensitive search; when found, the text before and after
            // is rejoined around replace, so a-b-c with - and + gives a+b-c. A null text throws
            // here, while ReplaceLast returns it.
            var position = text.IndexOf(search);
            if (position < 0)
            {
                return text;
            }
            return text.Substring(0, position) + replace + text.Substring(position + search.Length);
        }

        #endregion 替换第一次出现的字符

        #region 替换最后一次出现的字符

        /// <summary>
        /// Replaces the last occurence of the specified text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="search">The search.</param>
        /// <param name="replace">The replace.</param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ReplaceLast(this string text, string search, string replace)
        {
            // Uses the last match, so a-b-c with - and + gives a-b+c. GetNextId relies on this to
            // reach the trailing digit run, which is always the last occurrence of its own text.
            if (string.IsNullOrEmpty(text)) return text;
            var position = text.LastIndexOf(search);
            if (position < 0)
            {
                return text;
            }
            return text.Substring(0, position) + replace + text.Substring(position + search.Length);
        }

        #endregion

        #region 将带有unicode表示形式的字符串转换为对应的纯字符串

        /// <summary>
        /// 将带有unicode表示形式的字符串转换为对应的纯字符串
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string GetLowOrderASCIICharacters(string input)
        {
            // Decodes escapes written as \x, one to three hex digits and ;, for the codes 0–8, 11,
            // 12 and 14–32; other codes, such as 9, 10 and 13, stay as escape text. For example
            // a\x1F;b becomes a, the character with code 31, and b.
            if (string.IsNullOrEmpty(input)) return string.Empty;
            int index;
            short iBit;
            const string padPrefix = "000";
            const string unicodeFlag = @"\x";
            var lastIndex = 0;
            var totalLen = input.Length;
            // Inputs of four characters or fewer are returned unchanged, so a lone \x0; is not
            // decoded.
            if (totalLen <= padPrefix.Length + 1) return input;
            var resultStr = new StringBuilder();
            while ((index = input.IndexOf(unicodeFlag, lastIndex)) >= 0)
            {
                var isUnicode = false;
                var orgString = string.Empty;
                var dispString = string.Empty;
                // The search for ; covers six characters from the escape start, or the rest of the
                // input when fewer remain, which caps the hex part at three digits.
                var len = totalLen - index < padPrefix.Length + 1 + 2 ? totalLen - index : padPrefix.Length + 1 + 2;
                var endIndex = input.IndexOf(";", index, len);
                if (endIndex >= 0)
                {
                    orgString = input.Substring(index, endIndex - index + 1);
                    // The hex text is the part from the third character of the match up to the
                    // ";".
                    if (short.TryParse(orgString.Substring(2, endIndex - index - 2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out iBit))
                    {
                        // Only codes in these ranges are replaced; AllowHexSpecifier parses the
                        // digits without a 0x prefix into a short.
                        if ((0 <= iBit && iBit <= 8) || (11 <= iBit && iBit <= 12) || (14 <= iBit && iBit <= 32))
                        {
                            isUnicode = true;
                            dispString = Convert.ToChar(iBit).ToString();
                        }
                    }

                    // Decoded or not, scanning resumes after the ;, so an escape with a rejected
                    // or unparsable code is copied through unchanged.
                    index = endIndex + 1;
                }
                else
                {
                    // No ; in the window: the whole window is copied as plain text and the next
                    // search starts after it.
                    index += len;
                }
                // The segment from the previous stop to here ends with the escape; Replace swaps
                // that escape text for the decoded character.
                var subString = input.Substring(lastIndex, index - lastIndex);
                if (isUnicode)
                    resultStr.Append(subString.Replace(orgString, dispString));
                else
                    resultStr.Append(subString);
                lastIndex = index;
            }
            // Whatever follows the last processed segment is appended as is.
            resultStr.Append(input.Substring(lastIndex));
            return resultStr.ToString();
        }

        #endregion

        #region Dictionary扩展方法

        /// <summary>
        /// Inserts or overwrites the value for key. A null dictionary is ignored, while a null key
        /// throws from ContainsKey.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void AddOrUpdate<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            if (dict != null)
            {
                if (dict.ContainsKey(key))
                    dict[key] = value;
                else
                    dict.Add(key, value);
            }
        }

        #endregion Dictionary扩展方法

        #region 获取图像占用内存大小

        /// <summary>
        /// 获取图像占用内存大小
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static decimal GetImageMemorySize(Image img)
        {
            // Measures the encoded size, not the pixel buffer: the image is copied to a Bitmap,
            // saved in the source's RawFormat, and the byte count is divided by 1024, so 2048
            // bytes give 2 KB as a decimal.
            using (var bitmap = new Bitmap(img))
            {
                using (var ms = new System.IO.MemoryStream())
                {
                    bitmap.Save(ms, img.RawFormat);
                    var bytes = ms.ToArray();
                    ms.Close();
                    return bytes.Length * 1.0m / 1024;
                }
            }
        }

        #endregion 获取图像占用内存大小

        #region 获取文档插入图片

        /// <summary>
        /// 获取文档插入图片
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Image GetWordInsertImage(string filePath)
        {
            // Loads the file, re-encodes it as JPEG in memory and decodes that, then passes it to
            // CompressImage with its defaults (quality 90, target 1024 KB). The result is null
            // when that compression fails and logs an error.
            var stream = new MemoryStream();
            var bitmap = new Bitmap(filePath);
            bitmap.Save(stream, ImageFormat.Jpeg);
            var bytes = stream.GetBuffer();
            // The image returned by Image.FromStream reads from ms, and GDI+ requires such a
            // stream to stay open while the image is in use.
            var ms = new MemoryStream(bytes);
            var img = Image.FromStream(ms);
            return CompressImage(img, null);
        }

        #endregion 获取文档插入图片

        #region 压缩图片

        /// <summary>
        /// 压缩图片
        /// </summary>
        /// <param name="image"></param>
        /// <param name="compression"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Image CompressImage(Image image, int compression, int size)
        {
            // size here is in bytes and is compared with the ImageConverter output; inputs already
            // smaller are decoded again from those bytes and returned as a new Image.
            var imgconvert = new ImageConverter();
            var bytes = (byte[])imgconvert.ConvertTo(image, typeof(byte[]));

            if (bytes.Length < size)
            {
                var ms = new MemoryStream(bytes);
                var img = Image.FromStream(ms);
                return img;
            }
            // Larger inputs go through the byte-level overload at the image's own width and
            // height, which lowers JPEG quality in steps of 5.
            var resbyte = CompressImage(bytes, compression, size, image.Width, image.Height);
            var s = new MemoryStream(resbyte);
            var res = Image.FromStream(s);
            return res;
        }

        /// <summary>
        /// 压缩图片
        /// </summary>
        /// <param name="imageBytes"></param>
        /// <param name="compression"></param>
        /// <param name="size"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static byte[] CompressImage(byte[] imageBytes, int compression, int size, int width, int height)
        {
            // Returns the bytes unchanged when compression is 50 or less, which also ends the
            // recursion below, or when it is exactly 70 and a side exceeds 4000 pixels.
            if (compression <= 50 || (compression == 70 && (width > 4000 || height > 4000))) return imageBytes;
            // For quality up to 90 with a side over 4000 pixels, the shorter side is scaled to
            // 1400 and the longer one in proportion, with quality reset to 60. Example: 6000×4500
            // becomes 1866×1400, 6000·1400/4500 truncated. If the shorter side is 1400 or less the
            // size is kept.
            if (compression <= 90 && (width > 4000 || height > 4000))
            {
                var lenght = width > height ? height : width;
                if (lenght > 1400)
                {
                    if (width > height)
                    {
                        height = 1400;
                        width = width * 1400 / lenght;
                    }
                    else
                    {
                        width = 1400;
                        height = height * 1400 / lenght;
                    }
                    compression = 60;
                }
            }
            using (var ms = new MemoryStream(imageBytes))
            {
                imageBytes = null;
                using (var bit = new Bitmap(ms))
                {
                    var b = new Bitmap(width, height); //按比例缩放
                    // 96 dpi is set for low quality or oversized output; otherwise the new Bitmap
                    // keeps its default resolution.
                    if (compression < 60 || width > 4000 || height > 4000)
                    {
                        b.SetResolution(96, 96);
                    }
                    using (var g = Graphics.FromImage(b))
                    {
                        var rec = new Rectangle(0, 0, width, height);
                        // The canvas is filled with WhiteSmoke first, so transparent source areas
                        // come out WhiteSmoke in the JPEG, which has no alpha channel.
                        g.Clear(Color.WhiteSmoke);
                        g.CompositingQuality = CompositingQuality.HighQuality;
                        g.SmoothingMode = SmoothingMode.HighQuality;
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.DrawImage(bit, rec);
                        g.Dispose();
                        var qualityList = new EncoderParameters(1);
                        // Encoder.Quality takes a long from 0 to 100, and compression is passed as
                        // that value.
                        qualityList.Param[0] = new EncoderParameter(Encoder.Quality, (long)compression);
                        var jpgCodecInfo = GetEncoder(ImageFormat.Jpeg);
                        using (var m = new MemoryStream())
                        {
                            b.Save(m, jpgCodecInfo, qualityList);
                            var bt = new byte[m.Length];
                            m.Position = 0;
                            // The encoded JPEG is copied out of m by rewinding and reading
                            // m.Length bytes.
                            m.Read(bt, 0, bt.Length);
                            m.Close(); m.Dispose();
                            // Accepts once the output is strictly below size bytes; otherwise
                            // recurses on the new JPEG bytes at quality 5 lower. Starting at 60,
                            // passes run at 60 and 55, and the call at 50 returns the 55 result
                            // unchanged, so the final result can still exceed size.
                            if (bt.Length < size)
                            {
                                return bt;
                            }
                            return CompressImage(bt, compression - 5, size, width, height);
                        }
                    }
                }
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            // Searches the installed decoder list for an entry whose FormatID equals the format's
            // Guid and returns the first match; with no match an ArgumentException is thrown with
            // messages from AppResources.
            var decoders = ImageCodecInfo.GetImageDecoders();
            foreach (var decoder in decoders)
            {
                if (decoder.FormatID == format.Guid)
                {
                    return decoder;
                }
            }
            throw new ArgumentException(AppResources.ImageEncoderParaException, AppResources.Tips);
        }

        /// <summary>
        /// 压缩图片
        /// </summary>
        /// <param name="sImage"></param>
        /// <param name="tFormat"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Image CompressImage(Image sImage, ImageFormat tFormat = null, int flag = 90, int size = 1024, bool sfsc = true)
        {
            // size here is in kilobytes as measured by GetImageMemorySize; with sfsc true, an
            // image already under it is returned as the same instance, not a copy.
            if (sfsc && GetImageMemorySize(sImage) < size)
            {
                return sImage;
            }
            // tFormat is used only when no JPEG encoder is installed; otherwise the output is
            // always JPEG.
            if ((tFormat == null)) tFormat = sImage.RawFormat;
            int sw = 0, sh = 0;
            //按比例缩放
            var tem_size = new Size(sImage.Width, sImage.Height);
            // Width and height equal the source's, so the redraw does not resize; it flattens the
            // image onto a WhiteSmoke background before encoding.
            sw = tem_size.Width;
            sh = tem_size.Height;
            var b = new Bitmap(sw, sh);
            var g = Graphics.FromImage(b);
            g.Clear(Color.WhiteSmoke);
            g.CompositingQuality = CompositingQuality.HighQuality;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.DrawImage(sImage, new Rectangle(0, 0, sw, sh), 0, 0, sImage.Width, sImage.Height, GraphicsUnit.Pixel);
            g.Dispose();
            //以下代码为保存图片时，设置压缩质量
            var ep = new EncoderParameters();
            var qy = new long[1];
            qy[0] = flag;//设置压缩的比例1-100
            var eParam = new EncoderParameter(Encoder.Quality, qy);
            // The parameterless EncoderParameters has room for one parameter, which holds the
            // quality.
            ep.Param[0] = eParam;
            try
            {
                var arrayIci = ImageCodecInfo.GetImageEncoders();
                ImageCodecInfo jpegIc = null;
                for (int x = 0; x < arrayIci.Length; x++)
                {
                    // The JPEG encoder is found by its FormatDescription text, not by format Guid
                    // as GetEncoder does.
                    if (arrayIci[x].FormatDescription.Equals("JPEG"))
                    {
                        jpegIc = arrayIci[x];
                        break;
                    }
                }
                if (jpegIc != null)
                {
                    using (var ms = new MemoryStream())
                    {
                        // The save uses the JPEG codec that was found, with the quality in ep.
                        b.Save(ms, jpegIc, ep);
                        // The encoded bytes are copied into a new MemoryStream that the returned
                        // image keeps, so closing ms afterwards leaves img readable.
                        var img = Image.FromStream(new MemoryStream(ms.ToArray()));
                        ms.Close();
                        // Each retry re-encodes the previous JPEG at flag - 5 through this
                        // overload, whose size check at the top returns early once under. From 90
                        // this allows at most 18 encodes, 90 down to 5; at 5 the oversized result
                        // is returned.
                        if (GetImageMemorySize(img) > size)
                        {
                            // If the result is still over size, it goes through again at a
                            // lower quality.
                            return flag > 5 ? CompressImage(img, null, flag - 5, size) : img;
                        }
                        return img;
                    }
                }
                // Fallback when no JPEG encoder exists: saves once in tFormat without the quality
                // parameter and returns the decoded image.
                using (var ums = new MemoryStream())
                {
                    b.Save(ums, tFormat);
                    var img = Image.FromStream(ums);
                    ums.Close();
                    return img;
                }
            }
            catch (Exception ex)
            {
                // Any failure in encoding or decoding is logged through LogHelper and becomes a
                // null result, which callers such as GetWordInsertImage pass on.
                LogHelper.WriteLog(AppResources.SaveImageFailTips + ex);
                return null;
            }
            finally
            {
                // b is disposed on every exit; the returned images are decoded from separate
                // streams and do not depend on it.
                b.Dispose();
            }
        }

        /// <summary>
        /// BitmapImage to Bitmap
        /// </summary>
        /// <param name="bitmapImage"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static System.Drawing.Bitmap BitmapImageToBitmap(BitmapImage bitmapImage)
        {
            // Converts a WPF BitmapImage to a GDI+ Bitmap by encoding it as PNG in memory, which
            // keeps alpha, and loading that.
            using (var outStream = new MemoryStream())
            {
                BitmapEncoder enc = new PngBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapImage));
                enc.Save(outStream);
                var bmp = new System.Drawing.Bitmap(outStream);

                // The second Bitmap copies the pixels, so the result stays valid after outStream
                // is disposed at the end of the using block.
                return new System.Drawing.Bitmap(bmp);
            }
        }

        #endregion 压缩图片

        #region Image 自动缩放函数

        /// <summary>
        /// Image 按照指定宽高dpi缩放
        /// </summary>
        /// <param name="image"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="dpi"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static System.Drawing.Image ImageZoom(Image image, int width, int height, int dpi)
        {
            // Stretches the image to exactly width × height with no aspect-ratio correction,
            // stores dpi as the resolution and re-encodes in the source's RawFormat.
            var imageFormat = image.RawFormat;
            var bmp = new System.Drawing.Bitmap(width, height);//按比例缩放
            bmp.SetResolution(dpi, dpi);
            var g = System.Drawing.Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.DrawImage(image, new System.Drawing.Rectangle(0, 0, width, height));
            g.Dispose();
            using (var ms = new System.IO.MemoryStream())
            {
                bmp.Save(ms, imageFormat);
                ms.Position = 0;
                var bi = Image.FromStream(ms);
                ms.Close();
                return bi;
            }
        }

        /// <summary>
        /// Image 按照指定宽高dpi缩放
        /// </summary>
        /// <param name="image"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="dpi"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static BitmapImage BitmapImageZoom(Image image, int width, int height, int dpi)
        {
            // Same resize as ImageZoom, but the result is loaded into a WPF BitmapImage.
            var bImage = new BitmapImage();
            var imageFormat = image.RawFormat;
            var bmp = new System.Drawing.Bitmap(width, height);//按比例缩放
            bmp.SetResolution(dpi, dpi);
            var g = System.Drawing.Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.DrawImage(image, new System.Drawing.Rectangle(0, 0, width, height));
            g.Dispose();
            using (var ms = new System.IO.MemoryStream())
            {
                bmp.Save(ms, imageFormat);
                ms.Position = 0;
                bImage.BeginInit();
                // OnLoad makes EndInit read the whole stream, so ms can be closed right after;
                // Freeze makes the image read-only and usable from other threads.
                bImage.CacheOption = BitmapCacheOption.OnLoad;
                bImage.StreamSource = ms;
                bImage.EndInit();
                bImage.Freeze();
                ms.Close();
                ms.Dispose();
            }

            return bImage;
        }

        #endregion

        #region image变灰

        /// <summary>
        /// image变灰
        /// </summary>
        /// <param name="original"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Bitmap ConvertImageToGrayscale(Bitmap original)
        {
            // Draws the source through a ColorMatrix whose first three rows give each output R, G
            // and B the same mix: 0.3 of red, 0.59 of green and 0.11 of blue. Pure red (255, 0, 0)
            // becomes about (76, 76, 76); alpha passes through unchanged and no offset is added.
            var newBitmap = new Bitmap(original.Width, original.Height);
            var graphics = Graphics.FromImage(newBitmap);
            var matrix = new ImageAttributes();
            var colorMatrix = new ColorMatrix(new[] { new float[]
               {
                   0.3f,0.3f,0.3f,0.0f,0.0f
               },new float[]
               {
                   0.59f,0.59f,0.59f,0.0f,0.0f
               }, new float[]
               {
                   0.11f,0.11f,0.11f,0.0f,0.0f
               },new float[]
               {
                   0f,0f,0f,1.0f,0f
               }, new float[]
               {
                   0f,0f,0f,0f,1
               }
           });
            matrix.SetColorMatrix(colorMatrix);
            graphics.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height), 0, 0, original.Width, original.Height, GraphicsUnit.Pixel, matrix);
            graphics.Dispose();
            return newBitmap;
        }

        #endregion

        #region model对象拷贝

        /// <summary>
        /// model对象拷贝
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="model"></param>
        /// <param name="NewModel"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static T CopyModel<T>(T model, T NewModel)
        {
            // Copies each public instance property of model's runtime type to the property of the
            // same name on NewModel's runtime type, skipping names the target lacks. Values are
            // assigned as they are, so reference-type properties end up shared. A matching target
            // property without a setter, or of an incompatible type, makes SetValue throw.
            if (model != null && NewModel != null)
            {
                var properties = model.GetType().GetProperties();
                if (properties != null && properties.Length > 0)
                {
                    foreach (var property in properties)
                    {
                        var newProperty = NewModel.GetType().GetProperty(property.Name);
                        if (newProperty != null)
                        {
                            newProperty.SetValue(NewModel, property.GetValue(model, null), null);
                        }
                    }
                }
            }
            // NewModel is returned even when either argument is null, in which case nothing is
            // copied.
            return NewModel;
        }

        #endregion

        /// <summary>
        /// 获取文本显示 长度
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int GetTextLength(this string text)
        {
            // This counts characters after removing HTML tags and entities. For example,
            // "<p>a&nbsp;b</p>" gives 2.
            if (string.IsNullOrEmpty(text)) return 0;
            var tempText = System.Text.RegularExpressions.Regex.Replace(text, @"<[^>]+>|&[^;]+;", "");
            tempText = tempText.Replace("<br>", "").Replace("<p>", "").Replace("&nbsp;", "");
            return tempText.Length;
        }

        /// <summary>
        /// Same lenient pattern as ToInt over the long range: null or unparsable text returns 0.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static long ToLong(this object obj)
        {
            if (obj != null)
            {
                var resultValue = 0L;
                var flag = long.TryParse(obj.ToString(), out resultValue);
                if (flag)
                    return resultValue;
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// list根据索引插入
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="index"></param>
        /// <param name="obj"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void InsertObjToList<T>(this IList<T> list, int index, T obj)
        {
            // A null list is ignored. Any index at or past Count appends, e.g. index 5 on a
            // three-item list puts obj at position 3; a negative index reaches Insert and throws.
            if (list == null) return;
            if (list.Count <= index)
                list.Add(obj);
            else
                list.Insert(index, obj);
        }

        /// <summary>
        /// 对象转换
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static T ConvertObjectData<T>(T t)
        {
            // Maps T onto a new T with AutoMapper, giving a member-wise copy; a fresh
            // MapperConfiguration is built on every call.
            var config = new MapperConfiguration(cfg => cfg.CreateMap<T, T>());
            var mapper = config.CreateMapper();
            var newModel = mapper.Map<T>(t);
            return newModel;
        }

        #region 序号的处理

        /// <summary>
        /// 数字
        /// </summary>
        public static char[] NumberArray = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

        /// <summary>
        /// 获取下一个序号
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string GetNextId(this string str)
        {
            // Increments the trailing digit run while keeping zero padding: A009 gives A010, A99
            // gives A100, and text without a trailing digit, such as abc, gets 1 appended. Null or
            // empty input is returned unchanged. Digit tests use the public NumberArray, so
            // changing that array changes what counts as a digit here and in the character filters
            // below.
            if (string.IsNullOrEmpty(str)) return str;
            // last name is not a number
            if (!NumberArray.Contains(str[str.Length - 1]))
                return str + "1";
            // count last number
            var lastNumberStr = "";
            for (var i = str.Length - 1; i >= 0; --i)
            {
                if (NumberArray.Contains(str[i]))
                {
                    lastNumberStr = str[i] + lastNumberStr;
                }
                else
                {
                    break;
                }
            }
            // Prefixing 1 keeps the zero padding through the addition: 009 becomes 1009, plus one
            // is 1010, and dropping the first character gives 010. When the run is all nines after
            // its zeros, as in 0999, the width grows: 10999 + 1 is 11000, giving 1000.
            if (lastNumberStr.StartsWith("0"))
            {
                var paddedNumberStr = "1" + lastNumberStr;
                if (long.TryParse(paddedNumberStr, out long tempLastNumber))
                {
                    var aaa = (tempLastNumber + 1) + "";
                    return ReplaceLast(str, lastNumberStr, aaa.Substring(1));
                }
                // A run too long for long makes TryParse fail, and 1 is appended instead.
                return str + "1";
            }
            else
            {
                // try parse
                if (long.TryParse(lastNumberStr, out long lastNumber))
                {
                    // Without leading zeros the number simply grows, so 99 becomes 100.
                    var newNumberStr = (lastNumber + 1) + "";
                    return ReplaceLast(str, lastNumberStr, newNumberStr);
                }
                return str + "1";
            }
        }

        #endregion 序号的处理

        /// <summary>
        /// 去除字符中的特殊字符
        /// </summary>
        /// <param name="str"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ExceptSpecialChar(string str)
        {
            // Keeps ASCII digits, ASCII letters, and any other character for which the ChineseChar
            // constructor succeeds; characters whose constructor throws are dropped. Order is
            // preserved, and a null str throws at the foreach.
            var tempList = new List<char>();
            var errStr = string.Empty;
            foreach (var tempChar in str)
            {
                if (NumberArray.Contains(tempChar))
                    tempList.Add(tempChar);
                else if ((tempChar >= 'A' && tempChar <= 'Z')
                    || (tempChar >= 'a' && tempChar <= 'z'))
                {
                    tempList.Add(tempChar);
                }
                else
                {
                    try
                    {
                        // The ChineseChar instance serves only as a test and is discarded.
                        var chineseChar = new ChineseChar(tempChar);
                        tempList.Add(tempChar);
                    }
                    catch
                    {
                        errStr += tempChar;
                    }
                }
            }
            return new string(tempList.ToArray());
        }

        /// <summary>
        /// 除了中文、英文、字母，数字之外判断是否存在其他字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool IsChineseOrNumberOrAbc(string str)
        {
            // Same acceptance test as ExceptSpecialChar, returning false at the first rejected
            // character; an empty string returns true.
            foreach (var tempChar in str)
            {
                if (NumberArray.Contains(tempChar))
                {
                    continue;
                }
                else if ((tempChar >= 'A' && tempChar <= 'Z')
                    || (tempChar >= 'a' && tempChar <= 'z'))
                {
                    continue;
                }
                try
                {
                    var chineseChar = new ChineseChar(tempChar);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 除了英文、字母，数字之外判断是否存在其他字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool IsNumberOrAbc(string str)
        {
            // Only ASCII 0–9, A–Z and a–z pass, so accented or full-width letters fail. An empty
            // string returns true and null throws.
            foreach (var tempChar in str)
            {
                if (NumberArray.Contains(tempChar))
                {
                    continue;
                }
                else if ((tempChar >= 'A' && tempChar <= 'Z')
                    || (tempChar >= 'a' && tempChar <= 'z'))
                {
                    continue;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取字段节点拼接字符串
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string GetFieldNodeContent(ObservableCollection<string> list)
        {
            // Joins the items with ; and no trailing separator, so a and b give a;b and an empty
            // collection gives an empty string; null items contribute empty text.
            var msg = "";
            if (list.Count() == 0)
            {
                return msg;
            }
            foreach (var item in list)
            {
                msg += item + ";";
            }
            return msg.Substring(0, msg.Length - 1);
        }

        /// <summary>
        /// 去除字符串最后一个指定的字符
        /// </summary>
        /// <param name="strSrc"></param>
        /// <param name="strTrim"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string TrimEnd(this string strSrc, string strTrim)
        {
            // Removes strTrim repeatedly from the end, so a;;; with ; gives a. strTrim must be
            // non-empty, since every string ends with the empty string and the recursion would not
            // stop.
            if (strSrc.EndsWith(strTrim))
            {
                var strResult = strSrc.Substring(0, strSrc.Length - strTrim.Length);
                return (TrimEnd(strResult, strTrim));
            }
            return strSrc;
        }

        /// <summary>
        /// 判断是否乱码
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool IsMessyCode(string str)
        {
            // Treats text as garbled when more than 20% of its non-whitespace characters fall
            // outside both printable ASCII and U+2E80–U+9FFF. Null, empty or all-whitespace input
            // returns false.
            if (string.IsNullOrWhiteSpace(str)) return false;
            //将字符串中的换行与空格转为空
            str = Regex.Replace(str, "\\r\\n", "");//\r\n
            // \s removes every whitespace character, so the ratio below uses the length after
            // removal.
            str = Regex.Replace(str, "\\s", "");

            if (string.IsNullOrWhiteSpace(str)) return false;

            //16进制数值范围(*部分自己加的防止乱码计算错误,因为截取字符串不一定刚好截取掉最后一个乱码或者半个乱码字符)
            uint start = 0x2E80;
            uint end = 0x9FFF;
            int count = 0;
            var strLen = str.Length;
            foreach (var item in str)
            {
                // && binds tighter than ||, so a character counts when it is below 32, between 127
                // and U+2E7F, or above U+9FFF.
                int iTemp = item;
                //如果字符不在ascii码范围中且在中日韩等他国文字的范围中则统计
                if (iTemp < 32 || iTemp > 126 //(32-126)[95个]为常用的Ascll码中可显示字符编码范围
                      && iTemp < start //*
                      || iTemp > end)//(0x2e80-0x9fff)基本为常用的中文编码,当然还有:([0x3040-0x30ff]:日文,[0x3130-0x318f]:朝鲜文)
                {
                    // Returns as soon as the running count exceeds a fifth of the length: in 你好，世界
                    // the full-width comma U+FF0C is the only counted character, 1/5 is exactly
                    // 0.2, and the result is false.
                    count++;
                    //超过一定的占比则确认为乱码(将占比调小可增加乱码识别率但也会增加非乱码被识别的概率,具体看业务需求)
                    if (count / (float)strLen > 0.2f)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 分割字符串并保留分割字符
        /// </summary>
        /// <param name="source"></param>
        /// <param name="startStr"></param>
        /// <param name="endStr"></param>
        /// <param name="keepStartAndEnd"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<string> Split(this string source, string startStr, string endStr, bool keepStartAndEnd = false)
        {
            // startStr and endStr go into the pattern as regular-expression text, not escaped, so
            // characters such as [ or . act as pattern syntax. Lookarounds make the match the
            // shortest text between them, without the delimiters.
            var pattern = @"(?<=(" + startStr + "))([\\s\\S]+?)(?=(" + endStr + "))";
            var strings = new List<string>();

            // Because the pattern has capturing groups, Regex.Split also puts captured text into
            // the returned array alongside the pieces between matches.
            var str = Regex.Split(source, pattern);

            foreach (var item in str)
            {
                // keepStartAndEnd wraps every element, including the pieces outside any
                // delimiters.
                if (keepStartAndEnd)
                    strings.Add(startStr + item + endStr);
                else
                    strings.Add(item);
            }
            return strings;
        }

        /// <summary>
        /// 是否是同一对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tOne"></param>
        /// <param name="tTwo"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool IsSame<T>(this T tOne, T tTwo)
        {
            // Compares the Json.NET serializations, so equality depends on the serialized members
            // and their order; two nulls both serialize to null and compare equal.
            return JsonConvert.SerializeObject(tOne) == JsonConvert.SerializeObject(tTwo);
        }

        /// <summary>
        /// 对象克隆
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static T ObjClone<T>(this T t)
        {
            // Deep copy by JSON round trip: only what Json.NET serializes survives, and a null
            // input returns default(T).
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(t));
        }

        /// <summary>
        /// 透明度图片
        /// </summary>
        /// <param name="image"></param>
        /// <param name="opacity"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Image ImageToTransparent(Image image, float opacity)
        {
            // Opacity must lie in [0, 1); 1 or more, or a negative value, returns the same image
            // instance unchanged.
            if (opacity >= 1.0F || opacity < 0.0F) return image;
            var bmp = new Bitmap(image.Width, image.Height);

            using (Graphics gp = System.Drawing.Graphics.FromImage(bmp))
            {
                // Matrix33 scales alpha while the rest of the matrix stays identity, so 0.5 turns
                // a fully opaque pixel's alpha of 255 into roughly 127.
                var colorMatrix = new ColorMatrix { Matrix33 = opacity };
                var imgAttributes = new ImageAttributes();
                imgAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                var rec = new Rectangle(0, 0, bmp.Width, bmp.Height);
                gp.DrawImage(image, rec, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imgAttributes);
            }
            return bmp;
        }

        /// <summary>
        /// 是否是Guid字符串
        /// </summary>
        /// <param name="strSrc"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool IsGuidStr(string strSrc)
        {
            // Guid.TryParse accepts the standard textual forms, with or without hyphens and
            // braces; null or any other text gives false.
            var result = Guid.Empty;
            return Guid.TryParse(strSrc, out result);
        }

        #endregion

        #endregion

        #region 区域版本调用的成员

        /// <summary>
        /// 程序所在目录
        /// </summary>
        public static string ExecPath => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// 日期、日期时间、年月的显示格式
        /// </summary>
        public const string FormatForDate = "yyyy-MM-dd";
        /// <summary>
        /// Matches the pattern that ToNumberDateAndSecond formats with.
        /// </summary>
        public const string ForamtForDateTime = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Year and month only, with a two-digit month.
        /// </summary>
        public const string FormatForYearMonth = "yyyy-MM";

        /// <summary>
        /// 属性不存在或值为空
        /// </summary>
        public static bool IsEmpty(System.Xml.Linq.XAttribute attribute)
        {
            // A missing attribute and a whitespace-only value are both empty, the value being
            // checked through the string overload.
            return attribute == null || IsEmpty(attribute.Value);
        }

        /// <summary>
        /// 字符串为空或只有空白
        /// </summary>
        public static bool IsEmpty(string value)
        {
            // Whitespace-only text counts as empty here, while IsNotEmpty treats it as content.
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// 属性值为 true/1/是 时为真，其余（含属性不存在）为假
        /// </summary>
        public static bool ToBoolean(System.Xml.Linq.XAttribute attribute)
        {
            // The value is trimmed and compared exactly to 1 or 是, and to true ignoring case; yes,
            // 0 and any other text give false.
            if (IsEmpty(attribute))
                return false;
            string value = attribute.Value.Trim();
            return value == "1" || value == "是" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 整改内容：有整改说明时取整改说明，否则保留原内容；给出旧文本时，把原内容中的旧文本换成新文本
        /// </summary>
        public static string RectifyContent(string content, string rectification, string oldText, string newText)
        {
            // When oldText and content are both non-empty the replacement wins and rectification
            // is ignored: content abc, oldText b and newText null give ac. Otherwise a non-empty
            // rectification replaces content, and an empty one keeps content as is.
            if (!string.IsNullOrEmpty(oldText) && !string.IsNullOrEmpty(content))
                return content.Replace(oldText, newText ?? string.Empty);
            return string.IsNullOrEmpty(rectification) ? content : rectification;
        }

        #endregion

        #region 区域版本调用的扩展方法

        /// <summary>
        /// 文本转日期，不是日期时为 DateTime.MinValue
        /// </summary>
        public static DateTime ToDateTime(this string value)
        {
            // Calls with a string argument bind here rather than to the object overload;
            // unparsable or null text gives DateTime.MinValue, with current-culture parsing.
            DateTime result;
            return DateTime.TryParse(value, out result) ? result : DateTime.MinValue;
        }

        /// <summary>
        /// 四舍五入保留两位小数
        /// </summary>
        public static decimal Det2(this decimal value)
        {
            // AwayFromZero rounds midpoints outward: 2.345 gives 2.35 and -2.345 gives -2.35,
            // whereas Math.Round's default rounding to even would give 2.34.
            return Math.Round(value, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Only null and empty count as empty, so whitespace-only text returns true here while
        /// IsEmpty(string) calls it empty.
        /// </summary>
        public static bool IsNotEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// 文本转数字，不是数字时为 0
        /// </summary>
        public static decimal ConvertToDecimal(this string value)
        {
            // Null or unparsable text returns 0m; parsing follows the current culture.
            decimal result;
            return decimal.TryParse(value, out result) ? result : 0m;
        }

        /// <summary>
        /// 先按 convert 处理文本再转整数，不是整数时为 defaultValue
        /// </summary>
        public static int ConvertToInt(this string value, Func<string, string> convert, int defaultValue)
        {
            // convert runs first when given, e.g. one stripping a px suffix turns 12px into 12. An
            // ArgumentException thrown by convert, or a failed parse, returns defaultValue; other
            // exceptions from convert propagate.
            try
            {
                int result;
                return int.TryParse(convert == null ? value : convert(value), out result) ? result : defaultValue;
            }
            catch (ArgumentException)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Forwards to EnumHelper.ParseEnum, which decides what happens with unknown text.
        /// </summary>
        public static T ParseEnum<T>(this string value)
        {
            return EnumHelper.ParseEnum<T>(value);
        }

        /// <summary>
        /// This and the next three extensions only forward to JsonHelper and FormatHelper and add
        /// no checks of their own.
        /// </summary>
        public static string Serialize(this object obj)
        {
            return JsonHelper.Serialize(obj);
        }

        public static T Deserialize<T>(this string json)
        {
            return JsonHelper.Deserialize<T>(json);
        }

        public static string GetSourceFieldCode(this string codeText)
        {
            return FormatHelper.GetSourceFieldCode(codeText);
        }

        public static string ToBase64(this string value)
        {
            return FormatHelper.ToBase64(value);
        }

        /// <summary>
        /// A null collection counts as empty, and as an extension method it can be called on a null
        /// reference.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this ICollection<T> list)
        {
            return list == null || list.Count == 0;
        }

        /// <summary>
        /// 扩展名为 .doc 或 .docx
        /// </summary>
        public static bool IsWordFile(this string path)
        {
            // Checks only the extension, case-insensitively through ToLower, without touching the
            // disk: report.DOCX gives true whether or not the file exists.
            if (string.IsNullOrEmpty(path))
                return false;
            string ext = System.IO.Path.GetExtension(path).ToLower();
            return ext == ".doc" || ext == ".docx";
        }

        /// <summary>
        /// 文件存在且以 PDF 文件头 "%PDF-" 开始
        /// </summary>
        public static bool IsPdfFile(this string path)
        {
            // Reads the first five bytes and compares them with the ASCII text %PDF-; missing
            // files and files shorter than five bytes return false, while errors opening an
            // existing file are not caught.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return false;
            byte[] head = new byte[5];
            using (FileStream stream = File.OpenRead(path))
            {
                if (stream.Read(head, 0, head.Length) < head.Length)
                    return false;
            }
            return Encoding.ASCII.GetString(head) == "%PDF-";
        }

        /// <summary>
        /// 同一目录下换成另一个文件名
        /// </summary>
        public static string ChangeFileName(this string path, string newFileName)
        {
            // Keeps the directory part and swaps the file name, so dir\old.txt with new.pdf gives
            // dir\new.pdf. For a bare file name the directory is empty and the result is
            // newFileName alone; a null directory, as for a root path, is treated as empty.
            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path) ?? string.Empty, newFileName);
        }

        #endregion
    }
}
