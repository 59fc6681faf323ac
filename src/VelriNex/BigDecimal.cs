/*
 * Exact decimal numbers held as a BigInteger mantissa and a count of decimals. The private
 * constructor normalizes every result. Addition and subtraction first bring both operands to the
 * larger scale, multiplication adds the scales, and division truncates to at least PRECISION
 * decimals. TryParse reads strings with an optional exponent into the same form, and ToString
 * writes the point back. ToUnitString prints a BigInteger in groups of four digits of the given
 * radix, each group followed by an entry of App.unit.
 */
using System;
using System.Globalization;
using System.Numerics;
using System.Text.RegularExpressions;

namespace VelriNex
{
	/// <summary>
	/// 任意桁の10進数 (mantissa * 10^-scale).
	/// </summary>
	public struct BigDecimal
	{
		/// <summary>
		/// 割り算の小数桁数.
		/// </summary>
		const int PRECISION = 40;

		BigInteger mantissa;
		int scale;

		BigDecimal(BigInteger m, int s)
		{
			// A negative scale is folded into the mantissa and trailing zeros are stripped, so
			// each value has one form: (150, 2) becomes (15, 1), and (3, -2) becomes (300, 0).
			if (s < 0) { m *= BigInteger.Pow(10, -s); s = 0; }
			while (s > 0 && (m % 10).IsZero) { m /= 10; s--; }
			mantissa = m;
			scale = s;
		}

		public static implicit operator BigDecimal(int v) { return new BigDecimal(v, 0); }
		public static implicit operator BigDecimal(BigInteger v) { return new BigDecimal(v, 0); }

		/// <summary>
		/// 往復可能な文字列から変換するので 1.05 はちょうど 1.05 になる.
		/// </summary>
		public static implicit operator BigDecimal(double v)
		{
			BigDecimal d;
			TryParse(v.ToString("R", CultureInfo.InvariantCulture), out d);
			return d;
		}

		/// <summary>
		/// 0方向に切り捨て.
		/// </summary>
		public static explicit operator BigInteger(BigDecimal d) { return d.mantissa / BigInteger.Pow(10, d.scale); }

		/// <summary>
		/// s must be at least d.scale; otherwise BigInteger.Pow gets a negative exponent and
		/// throws. Every caller here passes a larger or equal scale.
		/// </summary>
		static BigInteger At(BigDecimal d, int s) { return d.mantissa * BigInteger.Pow(10, s - d.scale); }

		public static BigDecimal operator +(BigDecimal a, BigDecimal b)
		{
			int s = Math.Max(a.scale, b.scale);
			return new BigDecimal(At(a, s) + At(b, s), s);
		}

		public static BigDecimal operator -(BigDecimal a, BigDecimal b)
		{
			int s = Math.Max(a.scale, b.scale);
			return new BigDecimal(At(a, s) - At(b, s), s);
		}

		public static BigDecimal operator *(BigDecimal a, BigDecimal b) { return new BigDecimal(a.mantissa * b.mantissa, a.scale + b.scale); }

		/// <summary>
		/// The dividend is scaled so that the quotient keeps s decimals, truncated toward zero. For
		/// example, 1 / 3 is 10^40 / 3 at scale 40, a 0 followed by 40 threes. A zero divisor
		/// throws DivideByZeroException.
		/// </summary>
		public static BigDecimal operator /(BigDecimal a, BigDecimal b)
		{
			int s = Math.Max(PRECISION, a.scale);
			return new BigDecimal(At(a, s + b.scale) / b.mantissa, s);
		}

		public static BigDecimal Pow(BigDecimal x, BigInteger n)
		{
			// Square-and-multiply: x squares on every step, and each set bit of n multiplies it
			// into r, so x^5 is x times x^4. A negative n takes the reciprocal, which division
			// truncates.
			if (n < 0) return 1 / Pow(x, -n);
			BigDecimal r = 1;
			for (; n > 0; n >>= 1, x *= x)
			{
				if (!n.IsEven) r *= x;
			}
			return r;
		}

		/// <summary>
		/// App.floatingpointCheckPattern の書式 ("-1.5e3", ".5") を読む.
		/// </summary>
		public static bool TryParse(string str, out BigDecimal result)
		{
			result = 0;
			if (str == null || !Regex.IsMatch(str, App.floatingpointCheckPattern)) return false;
			int e = str.IndexOfAny(new[] { 'e', 'E' });
			int exp = 0;
			if (e >= 0 && !int.TryParse(str.Substring(e + 1), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out exp)) return false;
			string num = e >= 0 ? str.Substring(0, e) : str;
			int point = num.IndexOf('.');
			// The scale is the number of digits after the point, less the exponent. "-1.5e3" gives
			// mantissa -15, s 1 and exp 3, so scale -2, which the constructor turns into -1500.
			int s = point < 0 ? 0 : num.Length - point - 1;
			result = new BigDecimal(BigInteger.Parse(num.Replace(".", string.Empty), CultureInfo.InvariantCulture), s - exp);
			return true;
		}

		public override string ToString()
		{
			// Padding leaves at least one digit before the point: mantissa 5 at scale 2 becomes
			// "005", then "0.05".
			string s = BigInteger.Abs(mantissa).ToString().PadLeft(scale + 1, '0');
			if (scale > 0) s = s.Insert(s.Length - scale, ".");
			return (mantissa.Sign < 0 ? "-" : string.Empty) + s;
		}
	}

	public static class BigIntegerExtensions
	{
		/// <summary>
		/// 4桁ごとに App.unit の単位を付ける. 123456789 は "1億2345万6789", 0 の組は省く.
		/// </summary>
		public static string ToUnitString(this BigInteger value, int radix)
		{
			if (value.IsZero) return App.charSet[0].ToString();
			if (value.Sign < 0) return "-" + ToUnitString(-value, radix);
			BigInteger group = BigInteger.Pow(radix, 4);
			string str = string.Empty;
			// Each pass takes the lowest group and drops that group's leading zeros. A group of
			// zero is skipped along with its unit, and groups past the end of App.unit reuse its
			// last entry. With radix 10, 100000001 gives "1" + unit[2] + "1" + unit[0].
			for (int u = 0; !value.IsZero; u++, value /= group)
			{
				int n = (int)(value % group);
				if (n == 0) continue;
				string digits = string.Empty;
				for (; n > 0; n /= radix) digits = App.charSet[n % radix] + digits;
				str = digits + App.unit[Math.Min(u, App.unit.Length - 1)] + str;
			}
			return str;
		}
	}
}
