/*
 * Provides arithmetic with optional rounding for double and decimal values, plus simple checks on
 * formula strings. Each arithmetic method computes the plain result and passes it through Round,
 * which rounds half away from zero only when precision is positive and otherwise returns the value
 * unchanged. The MultiNN helpers fix the three precisions used for the two operands and the
 * product. IsEqualTo compares within a tolerance rather than exactly. The formula checks test an
 * expression for a number-with-unit pattern, balanced square brackets and division by a literal
 * zero, and each returns false when its rule fails.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace FileVerification.Common
{
    public static class CalcHlp
    {
        #region 四则运算

        /// <summary>
        /// 加法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Plus(double a, double b, int precision = 0)
        {
            // With the default precision of 0 no rounding happens, so Plus(0.1, 0.2) returns the
            // raw double sum 0.30000000000000004, while precision 2 gives 0.3.
            var r = Round(a + b, precision);
            return r;
        }

        /// <summary>
        /// 加法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Plus(decimal a, decimal b, int precision = 0)
        {
            var r = Round(a + b, precision);
            return r;
        }

        /// <summary>
        /// 减法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Minus(double a, double b, int precision = 0)
        {
            var r = Round(a - b, precision);
            return r;
        }

        /// <summary>
        /// 减法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Minus(decimal a, decimal b, int precision = 0)
        {
            var r = Round(a - b, precision);
            return r;
        }

        /// <summary>
        /// 乘法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Multi(double a, double b, int precision = 0)
        {
            var r = Round(a * b, precision);
            return r;
        }

        /// <summary>
        /// 乘法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Multi(decimal a, decimal b, int precision = 0)
        {
            var r = Round(a * b, precision);
            return r;
        }

        /// <summary>
        /// 乘法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Multi(double a, double b, int pa, int pb, int pr)
        {
            // Each operand is rounded to its own precision before multiplying, and the product is
            // rounded to pr. Converting the double result to decimal throws OverflowException for
            // NaN, infinity or values outside decimal's range.
            var r = Round(Round(a, pa) * Round(b, pb), pr);
            return (decimal)r;
        }

        /// <summary>
        /// 乘法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Multi(decimal a, decimal b, int pa, int pb, int pr)
        {
            // Example through Multi3: 1.2345 rounds to 1.235 and 2.0005 to 2.001 (half away from
            // zero), and their product 2.471235 rounds to 2.47.
            var r = Round(Round(a, pa) * Round(b, pb), pr);
            return r;
        }

        /// <summary>
        /// 除法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Div(double a, double b, int precision = 0)
        {
            // A zero divisor yields 0 rather than infinity or NaN.
            if (b == 0)
            {
                return 0;
            }
            var r = Round(a / b, precision);
            return r;
        }

        /// <summary>
        /// 除法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Div(decimal a, decimal b, int precision = 0)
        {
            // A zero divisor yields 0 here as well, instead of the DivideByZeroException that
            // decimal division would throw.
            if (b == 0)
            {
                return 0;
            }
            var r = Round(a / b, precision);
            return r;
        }

        /// <summary>
        /// 四舍五入
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Round(double a, int precision = 0)
        {
            // Only a positive precision rounds. Zero or negative precision returns a unchanged, so
            // Round(2.5) stays 2.5 rather than becoming 3. For double, Math.Round accepts at most
            // 15 digits and throws ArgumentOutOfRangeException above that.
            if (precision > 0)
            {
                return Math.Round(a, precision, MidpointRounding.AwayFromZero);
            }
            return a;
        }

        /// <summary>
        /// 四舍五入
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Round(decimal a, int precision = 0)
        {
            if (precision > 0)
            {
                // Half away from zero sends 2.345m to 2.35 and -2.345m to -2.35. Decimal accepts
                // up to 28 digits here.
                return Math.Round(a, precision, MidpointRounding.AwayFromZero);
            }
            return a;
        }

        /// <summary>
        /// 四舍五入
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double RoundDouble(decimal a, int precision = 0)
        {
            // Rounds in decimal first and converts to double afterwards, so the midpoint rule sees
            // exact decimal digits; 2.345m becomes 2.35 before the conversion.
            if (precision > 0)
            {
                return (double)Math.Round(a, precision, MidpointRounding.AwayFromZero);
            }
            return (double)a;
        }

        /// <summary>
        /// 计算结果(3+3+2)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Multi3(double a, double b)
        {
            // Operand a is rounded to 3 places, b to 3, and the product to 2. In Multi32, Multi62
            // and Multi36 the two digits give a's and b's precisions in turn, and the product is
            // rounded to 2 in all of them.
            return Multi(a, b, 3, 3, 2);
        }

        /// <summary>
        /// 计算结果(3+3+2)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Multi3(decimal a, decimal b)
        {
            return Multi(a, b, 3, 3, 2);
        }

        /// <summary>
        /// 计算结果(3+2+2)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Multi32(double a, double b)
        {
            return Multi(a, b, 3, 2, 2);
        }

        /// <summary>
        /// 计算结果(3+2+2)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Multi32(decimal a, decimal b)
        {
            return Multi(a, b, 3, 2, 2);
        }

        /// <summary>
        /// 计算结果(6+2+2)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Multi62(decimal a, decimal b)
        {
            return Multi(a, b, 6, 2, 2);
        }

        /// <summary>
        /// 计算结果(6+2+2)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Multi62(double a, double b)
        {
            return Multi(a, b, 6, 2, 2);
        }

        /// <summary>
        /// 计算结果(3+6+2)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Multi36(double a, double b)
        {
            return Multi(a, b, 3, 6, 2);
        }

        /// <summary>
        /// 计算结果(3+6+2)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Multi36(decimal a, decimal b)
        {
            return Multi(a, b, 3, 6, 2);
        }

        /// <summary>
        /// 小数点后六位
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Dot6(double d)
        {
            // Fixed-precision shortcuts follow: the Dot methods return double and the Det methods
            // return decimal, each rounding half away from zero to the stated number of places.
            return Round(d, 6);
        }

        /// <summary>
        /// 小数点后六位
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Det6(decimal d)
        {
            return Round(d, 6);
        }

        /// <summary>
        /// 小数点后三位
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Dot3(double d)
        {
            return Round(d, 3);
        }

        /// <summary>
        /// 小数点后三位
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Det3(decimal d)
        {
            return Round(d, 3);
        }

        /// <summary>
        /// 小数点后两位
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Dot2(double d)
        {
            return Round(d, 2);
        }

        /// <summary>
        /// 小数点后两位
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Det2(decimal d)
        {
            return Round(d, 2);
        }

        /// <summary>
        /// 小数点后两位
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Dot2(decimal d)
        {
            // Takes a decimal but returns a double, rounding in decimal through RoundDouble before
            // the conversion.
            return RoundDouble(d, 2);
        }

        /// <summary>
        /// 小数点后四位
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static decimal Det4(decimal d)
        {
            return Round(d, 4);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEqualTo(this double initialValue, double value)
        {
            // The default tolerance is 0.00001, and the comparison is strict, so values exactly
            // that far apart are not equal.
            return initialValue.IsEqualTo(value, 0.00001);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEqualTo(this double initialValue, double value, double maximumDifferenceAllowed)
        {
            // Example: 1.000001 and 1.000005 differ by 0.000004, which is below 0.00001, so they
            // count as equal. A zero or negative tolerance makes every comparison false.
            return Math.Abs(initialValue - value) < maximumDifferenceAllowed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEqualTo(this decimal initialValue, decimal value)
        {
            // Decimal differences are exact: 1.00001m and 1m differ by exactly 0.00001m, which is
            // not below the tolerance, so the result is false.
            return initialValue.IsEqualTo(value, 0.00001M);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEqualTo(this decimal initialValue, decimal value, decimal maximumDifferenceAllowed)
        {
            return Math.Abs(initialValue - value) < maximumDifferenceAllowed;
        }

        #endregion
        #region 公式校验

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckFloat(string expression)
        {
            // Accepts an optional number (digits with an optional fraction, or a fraction starting
            // with a dot), followed by optional characters in the range U+4E00 to U+9FA5. "12",
            // ".5" and "3.5" match, with or without such characters after them; "1." and "1e3" do
            // not. The empty string matches because every part is optional, and a null expression
            // makes Regex.IsMatch throw ArgumentNullException.
            string regStr = @"^(((([0-9]+((\.([0-9]+))?)?|(\.[0-9]+)?)(([\u4e00-\u9fa5])+)??)))$";
            return Regex.IsMatch(expression, regStr);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckFieldVariable(string expression)
        {
            // Only square brackets are examined: each '[' adds one to count, each ']' takes one
            // away, and prevIndex remembers the latest '['. A null expression skips the loop and
            // passes.
            int count = 0;
            int lastIndex = 0;
            int prevIndex = 0;
            if (expression != null)
            {
                for (int i = 0; i < expression.Length; i++)
                {
                    char c = expression[i];
                    switch (c)
                    {
                        case '[':
                            prevIndex = i;
                            count++;
                            break;

                        case ']':
                            count--;
                            // A ']' right after the latest '[' forms an empty pair such as "[]"
                            // and fails at once.
                            if (i == prevIndex + 1)
                                return false;
                            break;
                    }
                }
            }
            // Only the net count decides: "[a]*[b]" ends at 0 and passes, "[a" ends at 1 and
            // fails, and "][" also ends at 0.
            return (count == 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckDivZero(string expression)
        {
            // Null or empty expressions pass.
            if (string.IsNullOrEmpty(expression)) return true;
            // After a '/', isDivise is set and cache collects the following characters up to the
            // next operator or parenthesis; that run is the divisor text.
            var isDivise = false;
            string cache = "";
            for (var i = 0; i < expression.Length; i++)
            {
                var c = expression[i];
                switch (c)
                {
                    case '(':
                    case ')':
                    case '*':
                    case '+':
                    case '-':
                    case '/':
                        // When an operator or parenthesis ends a non-empty divisor run, the run is
                        // parsed as a decimal in the current culture. Zero rejects the expression,
                        // and text that does not parse, such as a field name, is accepted. An
                        // empty run, as right after "/(", leaves isDivise set, so "a/(0)" collects
                        // "0" and fails at ')'.
                        if (isDivise && !string.IsNullOrEmpty(cache))
                        {
                            var parseResult = Decimal.TryParse(cache, out decimal tmp);
                            if (parseResult && tmp == 0) return false;
                            cache = "";
                            isDivise = false;
                        }
                        // A '/' that ends a run starts the next one, since isDivise has just been
                        // reset.
                        if (!isDivise && c == '/') isDivise = true;
                        break;
                    default:
                        if (isDivise) cache += c.ToString();
                        break;
                }
            }
            // A divisor at the very end of the string has no operator after it, so it is parsed
            // here: "a/0.00" fails and "a/2" passes.
            if (!string.IsNullOrEmpty(cache))
            {
                var parseResult = Decimal.TryParse(cache, out decimal tmp);
                if (parseResult && tmp == 0) return false;
            }
            return true;
        }

        #endregion

    }
}
