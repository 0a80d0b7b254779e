/*
 * Converts loosely typed values, such as objects and IDataReader columns, into numbers and
 * booleans, computes compound discounts, clamps and compares values within tolerances, and formats
 * money and byte sizes. Conversions never throw on bad data: null, DBNull, a failed parse or an
 * overflow all fall back to the caller's default. Each reader overload resolves the column,
 * returns the default for a null reader or DB null, and then delegates to the matching object
 * overload. The discount pair chains GetImponibileScontato into
 * GetFattoreDiScontoTotaleNormalizzato.
 */
using System;
using System.Data;
using log4net;
using System.Runtime.InteropServices;


namespace Due.Utils
{
    [ComVisible(true)]
	public static class Due_MathUtils
	{
		/// <summary>
		/// Used only by the reader overloads to warn when a column ordinal is negative.
		/// </summary>
		private static readonly ILog _log = LogManager.GetLogger(typeof(Due_MathUtils));


		/// <summary>
		/// Example: 100 with discounts 10, 20, 30, 40 gives 100 × 0.3024 = 30.24; a null amount
		/// counts as 0.
		/// </summary>
		public static double GetImponibileScontato(double? nullableImponibile, double? nullableSconto1, double? nullableSconto2, double? nullableSconto3, double? nullableSconto4)
		{
			double imponibile = Due_MathUtils.ToDoubleNotNullable(nullableImponibile, 0); 
			double fattoreDiScontoTotaleNormalizzato = GetFattoreDiScontoTotaleNormalizzato(nullableSconto1, nullableSconto2, nullableSconto3, nullableSconto4);
			return imponibile * fattoreDiScontoTotaleNormalizzato;
		}
		
		
		/// <summary>
		/// Percentages compound rather than add: with the example values the factor is 0.9 × 0.8 ×
		/// 0.7 × 0.6 = 0.3024, a 69.76% total discount, where a plain sum would be 100%. Null
		/// discounts count as 0 and give a factor of 1.
		/// </summary>
		public static double GetFattoreDiScontoTotaleNormalizzato(double? nullableSconto1, double? nullableSconto2, double? nullableSconto3, double? nullableSconto4)
		{
			double sconto1 = Due_MathUtils.ToDoubleNotNullable(nullableSconto1, 0); //es. 10
			double sconto2 = Due_MathUtils.ToDoubleNotNullable(nullableSconto2, 0); //es. 20
			double sconto3 = Due_MathUtils.ToDoubleNotNullable(nullableSconto3, 0); //es. 30
			double sconto4 = Due_MathUtils.ToDoubleNotNullable(nullableSconto4, 0); //es. 40
			
			return (1 - sconto1 / 100) * (1 - sconto2 / 100) * (1 - sconto3 / 100) * (1 - sconto4 / 100);
		}
		
		
		#region MATH
		/// <summary>
		/// Parses with NumberStyles.Any in the current culture, so currency symbols, group
		/// separators, parentheses and exponents are accepted; in en-US "(1,000)" counts as
		/// numeric.
		/// </summary>
		public static bool IsNumeric(object value)
		{
			if (value == null)
				return false;
			
			bool isNumeric;
			try
			{
				double.Parse(value.ToString(), System.Globalization.NumberStyles.Any);
				isNumeric = true;
			}
			catch
			{
				isNumeric = false;
			}
			return isNumeric;
		}
		
		/// <summary>
		/// Uses default integer parsing in the current culture, so "1.5" and "3000000000" (beyond
		/// Int32) both give false.
		/// </summary>
		public static bool IsInteger(object value)
		{
			if (value == null)
				return false;
			
			bool isInteger;
			try
			{
				Int32.Parse(value.ToString());
				return true;
			}
			catch
			{
				isInteger = false;
			}
			return isInteger;
		}
		
		public static bool IsLong(object value)
		{
			if (value == null)
				return false;
			
			bool isLong;
			try
			{
				Int64.Parse(value.ToString());
				return true;
			}
			catch
			{
				isLong = false;
			}
			return isLong;
		}
		
		/// <summary>
		/// Busy-waits until DateTime.Now reports a new tick before seeding, so two calls inside the
		/// same clock reading do not reuse a seed; the seed is the tick count cast to int.
		/// </summary>
		public static double GetRnd()
		{
			DateTime time = DateTime.Now;
			long ticks = time.Ticks;
			while(ticks == time.Ticks)
			{
				time = DateTime.Now;
			}
			time = DateTime.Now;
			ticks = time.Ticks;
			Random randomizer = new Random((int)ticks); //Ticks is a long value. The Random constructor takes an int, called a "seed"
			return randomizer.NextDouble();
		}
		
		/// <summary>
		/// Clamps val into [min, max]; example: Constraint(15, 0, 10) gives 10 and Constraint(-3,
		/// 0, 10) gives 0. The lower bound is checked first, so when min &gt; max any val below min
		/// returns min.
		/// </summary>
		public static int Constraint(int val, int min, int max)
		{
			if (val < min) return min;
			if (val > max) return max;
			return val;
		}
		
		public static double Constraint(double val, double min, double max)
		{
			if (val < min) return min;
			if (val > max) return max;
			return val;
		}
		
		public static long Constraint(long val, long min, long max)
		{
			if (val < min) return min;
			if (val > max) return max;
			return val;
		}

		public static float Constraint(float val, float min, float max)
		{
			if (val < min) return min;
			if (val > max) return max;
			return val;
		}
		
		public static DateTime Constraint(DateTime val, DateTime min, DateTime max)
		{
			if (val < min) return min;
			if (val > max) return max;
			return val;
		}
		
		/// <summary>
		/// Convert.ToInt32 rounds fractions to the nearest even number (2.5 gives 2, 3.5 gives 4);
		/// text such as "abc" raises a FormatException that is caught and turned into def.
		/// </summary>
		public static int? ToInt32Nullable(object id, int? def)
		{
			try
			{
				return (id == null || id == DBNull.Value) ? def : Convert.ToInt32(id);
			}
			catch
			{
				return def;
			}
		}

		/// <summary>
		/// Values outside -32768..32767 overflow Int16, and the exception is caught and returned as
		/// def.
		/// </summary>
		public static int? ToInt16Nullable(object id, short? def)
		{
			try
			{
				return (id == null || id == DBNull.Value) ? def : (int?)Convert.ToInt16(id);
			}
			catch
			{
				return def;
			}
		}

		/// <summary>
		/// Order matters: null reader, then ordinal, then IsDBNull, before the value is read and
		/// handed to the object overload.
		/// </summary>
		public static int? ToInt32Nullable(IDataReader reader, string columnName, int? def)
		{
			if (reader == null)
			{
				return def;
			}
			int ordinal = reader.GetOrdinal(columnName);
			if (ordinal < 0)
			{
				_log.Warn("No column index found by name " + columnName);
				return def;
			}
			if (reader.IsDBNull(ordinal))
			{
				return def;
			}
			return ToInt32Nullable(reader[ordinal], def);
		}
		
		public static int ToInt32NotNullable(IDataReader reader, string columnName, int def)
		{
			if (reader == null)
			{
				return def;
			}
			int ordinal = reader.GetOrdinal(columnName);
			if (ordinal < 0)
			{
				_log.Warn("No column index found by name " + columnName);
				return def;
			}
			if (reader.IsDBNull(ordinal))
			{
				return def;
			}
			return ToInt32NotNullable(reader[ordinal], def);
		}
		public static int ToInt32NotNullable(object id, int def)
		{
			try
			{
				return ((id == null || id == DBNull.Value) ? def : Convert.ToInt32(id));
			}
			catch
			{
				return def;
			}
		}
		
		public static long? ToInt64Nullable(object id, long? def)
		{
			try
			{
				return (id == null || id == DBNull.Value) ? def : Convert.ToInt64(id);
			}
			catch
			{
				return def;
			}
		}

		public static long? ToInt64Nullable(IDataReader reader, string columnName, long? def)
		{
			if (reader == null)
			{
				return def;
			}
			int ordinal = reader.GetOrdinal(columnName);
			if (ordinal < 0)
			{
				_log.Warn("No column index found by name " + columnName);
				return def;
			}
			if (reader.IsDBNull(ordinal))
			{
				return def;
			}
			return ToInt64Nullable(reader[ordinal], def);
		}
		
		public static long ToInt64NotNullable(IDataReader reader, string columnName, long def)
		{
			if (reader == null)
			{
				return def;
			}
			int ordinal = reader.GetOrdinal(columnName);
			if (ordinal < 0)
			{
				_log.Warn("No column index found by name " + columnName);
				return def;
			}
			if (reader.IsDBNull(ordinal))
			{
				return def;
			}
			return ToInt64NotNullable(reader[ordinal], def);
		}
		public static long ToInt64NotNullable(object id, long def)
		{
			try
			{
				return ((id == null || id == DBNull.Value) ? def : Convert.ToInt64(id));
			}
			catch
			{
				return def;
			}
		}
		
		/// <summary>
		/// Only null returns def; any other value, including DBNull, is compared as text, so "1" or
		/// "true" in any case gives true and everything else, such as "0", "yes" or the integer 2,
		/// gives false.
		/// </summary>
		public static bool? ToBoolNullable(object sourceVal, bool? def)
		{
			if (sourceVal == null)
			{
				return def;
			}
			if (sourceVal.ToString() == "1" || sourceVal.ToString().Equals(Boolean.TrueString, StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same textual rule as ToBoolNullable, but DBNull also returns def.
		/// </summary>
		public static bool ToBoolNotNullable(object sourceVal, bool def)
		{
			if (sourceVal == null || sourceVal == DBNull.Value)
			{
				return def;
			}
			if (sourceVal.ToString() == "1" || sourceVal.ToString().Equals(Boolean.TrueString, StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
			return false;
		}

		public static bool ToBoolNotNullable(IDataReader reader, string columnName, bool def)
		{
			if (reader == null)
			{
				return def;
			}
			int ordinal = reader.GetOrdinal(columnName);
			if (ordinal < 0)
			{
				_log.Warn("No column index found by name " + columnName);
				return def;
			}
			if (reader.IsDBNull(ordinal))
			{
				return def;
			}
			return ToBoolNotNullable(reader[ordinal], def);
		}

		public static double ToDoubleNotNullable(object text, double def) 
		{
			try
			{
				if(text == null  || text == DBNull.Value)
				{
					return def;
				}
				// A dot after the last comma is read as the decimal separator with en-US rules, so
				// "1.5" is 1.5 whatever the current culture. Otherwise the current culture decides, so
				// "1,5" is 1.5 in Italian but 15 in en-US.
				if (text.ToString().Contains(".") && text.ToString().LastIndexOf('.') > text.ToString().LastIndexOf(','))
				{
					return Convert.ToDouble(text, new System.Globalization.CultureInfo("en-US"));
				}
				
				return Convert.ToDouble(text);
			}
			catch //Overflow or NOT number exceptions
			{
				return def;
			}
        }

		public static double ToDoubleNotNullable(IDataReader reader, string columnName, double def)
		{
			if (reader == null)
			{
				return def;
			}
			int ordinal = reader.GetOrdinal(columnName);
			if (ordinal < 0)
			{
				_log.Warn("No column index found by name " + columnName);
				return def;
			}
			if (reader.IsDBNull(ordinal))
			{
				return def;
			}
			return ToDoubleNotNullable(reader[ordinal], def);
		}

		public static double? ToDoubleNullable(object text, double? def) 
		{
			try
			{
				if(text == null  || text == DBNull.Value)
				{
					return def;
				}
				
				if (text.ToString().Contains(".") && text.ToString().LastIndexOf('.') > text.ToString().LastIndexOf(','))
				{
					return Convert.ToDouble(text, new System.Globalization.CultureInfo("en-US"));
				}

				return Convert.ToDouble(text);
			}
			catch //Overflow or NOT number exceptions
			{
				return def;
			}
        }

		
		/// <summary>
		/// Same conversion as ToInt64NotNullable; strings are parsed with the current culture and
		/// doubles are rounded to the nearest even number.
		/// </summary>
		public static long ToLongNotNullable(object text, long def) 
		{
			try
			{
				if(text == null  || text == DBNull.Value)
				{
					return def;
				}
				return Convert.ToInt64(text);
			}
			catch //Overflow or NOT number exceptions
			{
				return def;
			}
        }
		
		public static long ToLongNotNullable(IDataReader reader, string columnName, long def)
		{
			if (reader == null)
			{
				return def;
			}
			int ordinal = reader.GetOrdinal(columnName);
			if (ordinal < 0)
			{
				_log.Warn("No column index found by name " + columnName);
				return def;
			}
			if (reader.IsDBNull(ordinal))
			{
				return def;
			}
			return ToLongNotNullable(reader[ordinal], def);
		}

		public static long? ToLongNullable(object text, long? def) 
		{
			try
			{
				if(text == null  || text == DBNull.Value)
				{
					return def;
				}
				return Convert.ToInt64(text);
			}
			catch //Overflow or NOT number exceptions
			{
				return def;
			}
        }

		/// <summary>
		/// The implicit int-to-decimal conversion is exact for every int.
		/// </summary>
		public static decimal ToDecimal(this int value)
		{
			return value;
		}

		public static decimal ToDecimalNotNullable(object text, decimal def) 
		{
			try
			{
				if(text == null || text == DBNull.Value)
				{
					return def;
				}
				return Convert.ToDecimal(text);
			}
			catch //Overflow or NOT number exceptions
			{
				return def;
			}
        }
		
		/// <summary>
		/// Uses binary megabytes: 1,572,864 bytes gives 1.5 here, 1 in the Long variant (integer
		/// division truncates), and "1.50" in the Str variant, with the current culture's decimal
		/// separator.
		/// </summary>
		public static double FromBytesToMegaBytes(long bytes)
		{
			return bytes / (1024.0 * 1024.0);
		}

		public static long FromBytesToMegaBytesLong(long bytes)
		{
			return bytes / (1024L * 1024L);
		}
		
		public static string FromBytesToMegaBytesStr(long bytes)
		{
			double megaBytes = FromBytesToMegaBytes(bytes);
			
			return megaBytes.ToString("F2");
		}

		/// <summary>
		/// Returns int.MaxValue when no values are passed.
		/// </summary>
		public static int Min(params int[] values)
		{
			int min = int.MaxValue;
			foreach (int value in values)
			{
				if (value <= min)
					min = value;
			}
			return min;
		}

		/// <summary> Formats values like 12,3456";  $12.35 </summary>
		public static string ToMoney_Currency_00(double val)
		{
			// Uses the current UI culture's currency symbol and decimal digits, not the culture
			// used by ToMoney_00.
			return string.Format(System.Globalization.CultureInfo.CurrentUICulture, @"{0:C}", val);
		}
		
		public static string ToMoney_00(double val)
		{
			return ToMoney_00((decimal)val);
		}
		
		public static string ToMoney_00(decimal val)
		{
			// Double values pass through a decimal cast in the overload above, and both then use
			// the library's default culture.
			return ToMoney_00(val, Globalization.Due_LocalizationInfo.DEFAULT_CULTURE);
		}

		/// <summary> Formats values like 12.3456; ",35" </summary>
		public static string ToMoney_00(decimal val, System.Globalization.CultureInfo ci)
		{
			// The "#.00" pattern drops a zero integer part, so 0.35 formats as ",35" with a comma
			// culture and becomes "0,35"; with a dot culture ".35" is left without the leading
			// zero.
			string text = val.ToString("#.00", ci);
			if (text.StartsWith(","))
			{ 
				text = "0" + text; 
			}
			return text;
		}


		/// <summary>
		/// Checks that valueThatShouldBeBigger is bigger than or equal to valueThatShouldBeSmaller,
		/// allowing a money tolerance of 0.00999.
		/// </summary>
		public static bool IsMoneyBiggerOrEqual(decimal valueThatShouldBeBigger, decimal valueThatShouldBeSmaller)
		{
			// Example: 10.00 against 10.009 gives true (10.00999 ≥ 10.009), but against 10.01
			// gives false.
			return valueThatShouldBeBigger + 0.00999m >= valueThatShouldBeSmaller;
		}

		/// <summary> es. value=5.0004 is similar TO comparisionValue=5 if epsilon=0.0005</summary>
		public static bool IsSimilar(double value, int comparisionValue, double epsilon)
		{
			// Both bounds are inclusive, so a value exactly epsilon away still counts as similar.
			double max = comparisionValue + epsilon;
			double min = comparisionValue - epsilon;

			if (value >= min && value <= max)
				return true;

			return false;
		}

		/// <summary> es. value=5.0004 is similar TO comparisionValue=5 if epsilon=0.0005</summary>
		public static bool IsSimilar(this double value, double comparisionValue, double epsilon = 0.000001)
		{
			double max = comparisionValue + epsilon;
			double min = comparisionValue - epsilon;

			if (value >= min && value <= max)
				return true;

			return false;
		}

		public static bool IsSimilar(decimal value, decimal comparisionValue, decimal epsilon)
		{
			decimal max = comparisionValue + epsilon;
			decimal min = comparisionValue - epsilon;

			if (value >= min && value <= max)
				return true;

			return false;
		}

		public static bool IsSimilar(float value, float comparisionValue, float epsilon)
		{
			float max = comparisionValue + epsilon;
			float min = comparisionValue - epsilon;

			if (value >= min && value <= max)
				return true;

			return false;
		}
		#endregion
	}
}
