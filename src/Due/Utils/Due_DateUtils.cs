using System;
using System.Data;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using Due.Globalization;

namespace Due.Utils {
	/// <summary>
	/// Classe di utilità per la gestione delle date.
	/// </summary>
    [ComVisible(true)]
    public class Due_DateUtils {

		/// <summary>
		/// Formats with the current thread culture, so the separator and the 12- or 24-hour clock
		/// vary with the machine, unlike the fixed layouts below.
		/// </summary>
		public static string GetShortTime(DateTime dt) {

			return dt.ToShortTimeString();

		}

		/// <summary>
		/// Restituisce la data specificata formattata secondo il formato breve.
		/// </summary>
		/// <param name="dateToken">data da formattare.</param>
		/// <param name="defaultIfEmptyOrNull">data utilizzata in caso di <c>dateToken</c> nullo o vuoto.</param>
		/// <returns>La data, secondo il formato breve.</returns>
		public static string GetShortDate(string dateToken, DateTime defaultIfEmptyOrNull) {

			// An empty, null or unparseable token falls back to the default date, so the result is
			// always a dd/MM/yyyy string.
			return Due_DateUtils.GetShortDate(
				Due_DateUtils.GetDateTime(dateToken, defaultIfEmptyOrNull)
			);
		}

		/// <summary>
		/// Converte la data specificata nel formato stringa dd/MM/yyyy HH:mm:ss.
		/// </summary>
		/// <param name="dt">data da formattare.</param>
		/// <returns>La data, nel formato stringa dd/MM/yyyy HH:mm:ss.</returns>
		public static string GetShortDateTime(DateTime dt) {

			// The slash in the format is the culture date separator, so a culture using '.' would
			// print 05.03.2024 rather than 05/03/2024.
			return dt.ToString("dd/MM/yyyy HH:mm:ss");
		}

		/// <summary>
		/// Converte la data specificata nel formato stringa dd/MM/yyyy.
		/// </summary>
		/// <param name="dt">data da formattare.</param>
		/// <returns>La data, nel formato stringa dd/MM/yyyy.</returns>
		public static string GetShortDate(DateTime dt) {

			return dt.ToString("dd/MM/yyyy");
		}

		/// <summary>
		/// Effettua la composizione a livello di data e ora di due token, uno relativo alla data, uno relativo all'ora.
		/// </summary>
		/// <param name="dateToken">token relativo alla data.</param>
		/// <param name="timeToken">token relativo all'ora.</param>
		/// <returns>La data ottenuta effettuando la composizione.</returns>
		public static DateTime GetDateTimeComposition(string dateToken, string timeToken) {

			// An empty time defaults to ten o'clock.
			if (!Due_StringUtils.HasContent(timeToken)) {
				timeToken = "10.00";
			}

			// Pads a single-digit hour, e.g. "9.30" becomes "09.30", since the HH.mm layout needs
			// two digits for the hour; a token already five or more characters long is left as it
			// is.
			if (timeToken.Length < 5) {
				timeToken = "0" + timeToken;
			}

			string dateTimeToken = dateToken + " " + timeToken;
			string dateTimeFormat = "dd/MM/yyyy HH.mm";

			DateTime result;

			try {
				// The time part uses a dot, not a colon, e.g. "05/03/2024 09.30" parses to 5 March
				// 2024 at 09:30.
				result = DateTime.ParseExact(
					dateTimeToken,
					dateTimeFormat,
					Due_LocalizationInfo.DEFAULT_CULTURE
				);
			} catch(Exception ex) {
				string exMsg = String.Format(
					"Impossibile convertire la data '{0}' nel formato '{1}'",
					dateTimeToken, dateTimeFormat
				);
				// Unlike GetDateTime, a bad token is not swallowed here: the caller receives an
				// InvalidOperationException carrying the token and the layout.
				throw new InvalidOperationException(exMsg, ex);
			}

			return result;
		}

        /// <summary>
        /// Restituisce un oggetto DateTime a partire dal token specificato.
        /// </summary>
        /// <param name="dateToken">data nel formato stringa.</param>
        /// <param name="defaultIfEmptyOrNull">data utilizzata in caso di <c>dateToken</c> nullo o vuoto.</param>
        /// <returns>La data rappresentata dalla stringa.</returns>
        public static DateTime GetDateTime(string dateToken, DateTime defaultIfEmptyOrNull) {

            if (!Due_StringUtils.HasContent(dateToken)) {
                return defaultIfEmptyOrNull;
            }

            // In questo modo il convertitore funziona SIA che la data sia passata con data e ora, SIA con la sola data.
            DateTime dt;
            try {
                // A space marks a token that also carries a time, which must use the dotted HH.mm
                // layout; any parse failure returns the default rather than throwing.
                if (dateToken.Contains(" ")) {
                    dt = DateTime.ParseExact(dateToken, "dd/MM/yyyy HH.mm", Due_LocalizationInfo.DEFAULT_CULTURE);
                }
                else {
                    dt = DateTime.ParseExact(dateToken, "dd/MM/yyyy", Due_LocalizationInfo.DEFAULT_CULTURE);
                }
            }
            catch {
                dt = defaultIfEmptyOrNull;
            }
            return dt;
        }

		/// <summary>
		/// Calcola l'estremo inferiore per una data.
		/// </summary>
		/// <param name="dateToken">data.</param>
		/// <param name="defaultIfEmptyOrNull">data utilizzata in caso di <c>dateToken</c> nullo o vuoto.</param>
		/// <returns>L'estremo inferiore della data.</returns>
		public static DateTime GetDateLowerLimit(string dateToken, DateTime defaultIfEmptyOrNull) {

			return Due_DateUtils.GetDateLowerLimit(
				Due_DateUtils.GetDateTime(dateToken, defaultIfEmptyOrNull)
			);
		}

		/// <summary>
		/// Calcola l'estremo inferiore per una data.
		/// </summary>
		/// <param name="dt">data.</param>
		/// <returns>L'estremo inferiore della data.</returns>
		public static DateTime GetDateLowerLimit(DateTime dt) {

			// Midnight of the same day; the time part is dropped.
			return dt.Date;
		}

		/// <summary>
		/// Calcola l'estremo superiore per una data.
		/// </summary>
		/// <param name="dateToken">data.</param>
		/// <param name="defaultIfEmptyOrNull">data utilizzata in caso di <c>dateToken</c> nullo o vuoto.</param>
		/// <returns>L'estremo superiore della data.</returns>
		public static DateTime GetDateUpperLimit(string dateToken, DateTime defaultIfEmptyOrNull) {

			return Due_DateUtils.GetDateUpperLimit(
				Due_DateUtils.GetDateTime(dateToken, defaultIfEmptyOrNull)
			);
		}

		/// <summary>
		/// Calcola l'estremo superiore per una data.
		/// </summary>
		/// <param name="dt">data.</param>
		/// <returns>L'estremo superiore della data.</returns>
		public static DateTime GetDateUpperLimit(DateTime dt) {

			// The result is 23:59:59 of the same day, e.g. 05/03/2024 14:10 gives 05/03/2024
			// 23:59:59; times within that last second lie past this limit.
			DateTime result = dt.Date;
			result = result.AddHours(23D);
			result = result.AddMinutes(59D);
			return result.AddSeconds(59D);
		}

		/// <summary>
		/// Only equal bounds are widened, to the whole day from 00:00:00 to 23:59:59; distinct
		/// bounds are left untouched even if they fall on the same day.
		/// </summary>
		public static void EnsureOneDayRange(ref DateTime dtFrom, ref DateTime dtTo) {
			if (dtFrom == dtTo) {
				dtFrom = GetDateLowerLimit(dtFrom);
				dtTo = GetDateUpperLimit(dtTo);
			}
		}

		/// <summary>
		/// Restituisce un oggetto DateTime a partire dal numero di tick specificato.
		/// </summary>
		/// <param name="dateTicks">numero di tick.</param>
		/// <returns>La data rappresentata dal token.</returns>
        public static DateTime GetDateTime(long dateTicks) {
            // Throws if the tick count lies outside the range DateTime accepts.
            return new DateTime(dateTicks);
        }

        /// <summary>
        /// Restituisce la stringa di formato da utilizzare con i metodi ToString e ParseExact, a partire dal formato compatto.
        /// </summary>
        /// <returns>La stringa con il formato.</returns>
        public static string GetCompactReverseDateTimeFormat() {
            return "yyyyMMddHHmmss";
        }

        /// <summary>
        /// Restituisce la data data specificata nel formato compatto.
        /// </summary>
        /// <param name="dateTime">data da formattare.</param>
        /// <returns>La data rappresentata in formato compatto.</returns>
        public static string GetCompactReverseDateTime(DateTime dateTime) {

            string format = Due_DateUtils.GetCompactReverseDateTimeFormat();
            return dateTime.ToString(format);
        }

        /// <summary>
        /// Restituisce la stringa di formato da utilizzare con i metodi ToString e ParseExact, a partire dal formato compatto.
        /// </summary>
        /// <returns>La stringa con il formato.</returns>
        public static string GetCompactReverseDateFormat() {
            return "yyyyMMdd";
        }

        /// <summary>
        /// Restituisce la data data specificata nel formato compatto.
        /// </summary>
        /// <param name="dateTime">data da formattare.</param>
        /// <returns>La data rappresentata in formato compatto.</returns>
        public static string GetCompactReverseDate(DateTime dateTime) {

            string format = Due_DateUtils.GetCompactReverseDateFormat();
            return dateTime.ToString(format);
        }

        /// <summary>
        /// Restituisce l'oggetto che contiene i formati di data e ora del sistema.
        /// </summary>
        /// <returns>Il riferimento all'oggetto di formattazione.</returns>
        public static System.Globalization.DateTimeFormatInfo GetCompactReverseDateFormatInfo() {

            // Built from the invariant defaults; only the short and long date patterns are
            // replaced with the compact layout.
            System.Globalization.DateTimeFormatInfo protoDtFormat = new System.Globalization.DateTimeFormatInfo();

            // Imposta la formattazione della data in formato compatto.
            protoDtFormat.ShortDatePattern = Due_DateUtils.GetCompactReverseDateTimeFormat();
            protoDtFormat.LongDatePattern = Due_DateUtils.GetCompactReverseDateTimeFormat();

            return protoDtFormat;
        }

        /// <summary>
        /// Restituisce la data/ora relativa alla data specificata nel formato compatto.
        /// </summary>
        /// <param name="date">la data da convertire.</param>
        /// <returns>La data convertita.</returns>
        public static DateTime GetDateFromCompactReverseFormat(string date) {

            if (!Due_StringUtils.HasContent(date)) {
                throw new ArgumentException("Cannot get the date from an empty or null string");
            }

            // An 8-character token is read as date only, e.g. "20240305"; any other length must
            // match yyyyMMddHHmmss exactly or ParseExact throws.
            string format = (date.Length == 8 ? Due_DateUtils.GetCompactReverseDateFormat() : Due_DateUtils.GetCompactReverseDateTimeFormat());
            DateTimeFormatInfo dtFormat = GetCompactReverseDateFormatInfo();
            return DateTime.ParseExact(date, format, dtFormat);
        }

		/// <summary>
		/// Restituisce il formato dello short time pattern del sistema.
		/// </summary>
		/// <returns>Il formato di ora breve.</returns>
        public static string GetShortTimePattern() {
            return Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern;
        }

		/// <summary>
		/// Restituisce il formato dello short date pattern del sistema.
		/// </summary>
		/// <returns>Il formato di data breve.</returns>
		public static string GetShortDatePattern() {
			return Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern;
		}

        /// <summary>
        /// Restituisce una data univoca.
        /// Le date 2010-10-19T08:14:01.0006453Z e 2010-10-19T08:14:01.0025302Z possono coincidere, anche se sono distinte,
        /// perchè la precisione delle date (milesimi) è molto più bassa rispetto alla precisione dei counter interni (decimilionesimi di secondo).
        /// In questo metodo è garantita l'unicità della data a scapito di perdere qualche decimillionesimo di secondo.
        /// </summary>
        /// <returns>Restituisce la data odierna.</returns>
        public static DateTime GetUniqueDate() {

            // Spins until the clock moves past the tick value seen at entry, so two calls are not
            // expected to return the same time; the value returned is read after the loop.
            DateTime now = DateTime.Now;
            long startTicks = now.Ticks;
            long endTicks;

            do {
                endTicks = startTicks;
                now = DateTime.Now;
            }
            while(endTicks == now.Ticks);

            return DateTime.Now;
        }

        /// <summary>
        /// Restituisce un oggetto DateTime a partire dalla stringa nel formato compatto yyyyMMddHHmmss.
        /// </summary>
        /// <param name="dateToken">La data nella forma yyyyMMddHHmmss.</param>
        /// <returns>Un oggetto DateTime con i valori presi dalla stringa.</returns>
        public static DateTime FromCompactReverseDateTime(string dateToken) {

            if (!Due_StringUtils.HasContent(dateToken)) {
                throw new ArgumentException("Cannot get a datetime from an empty or null string", "dateToken");
            }

            // Fixed offsets require at least 14 characters; a shorter token makes Substring throw,
            // and unparseable parts become 0, which the DateTime constructor then rejects.
            int year = Due_MathUtils.ToInt32NotNullable(dateToken.Substring(0, 4), 0);
            int month = Due_MathUtils.ToInt32NotNullable(dateToken.Substring(4, 2), 0);
            int day = Due_MathUtils.ToInt32NotNullable(dateToken.Substring(6, 2), 0);
            int hour = Due_MathUtils.ToInt32NotNullable(dateToken.Substring(8, 2), 0);
            int minute = Due_MathUtils.ToInt32NotNullable(dateToken.Substring(10, 2), 0);
            int second = Due_MathUtils.ToInt32NotNullable(dateToken.Substring(12, 2), 0);
            return new DateTime(year, month, day, hour, minute, second);
        }

        /// <summary>
        /// Restituisce un oggetto DateTime a partire dalla stringa nel formato compatto yyyyMMdd.
        /// </summary>
        /// <param name="dateToken">La data nella forma yyyyMMdd.</param>
        /// <returns>Un oggetto DateTime con i valori presi dalla stringa.</returns>
        public static DateTime FromCompactReverseDate(string dateToken) {

            if (!Due_StringUtils.HasContent(dateToken)) {
                throw new ArgumentException("Cannot get a date from an empty or null string", "dateToken");
            }

            // Needs at least 8 characters; e.g. "20240305" gives 5 March 2024.
            int year = Due_MathUtils.ToInt32NotNullable(dateToken.Substring(0, 4), 0);
            int month = Due_MathUtils.ToInt32NotNullable(dateToken.Substring(4, 2), 0);
            int day = Due_MathUtils.ToInt32NotNullable(dateToken.Substring(6, 2), 0);
            return new DateTime(year, month, day);
        }

        /// <summary>
        /// Restituisce un oggetto DateTime a partire dalla stringa nel formato specificato.
        /// Il formato definito nella stringa è: yyyy-MM-dd.
        /// </summary>
        /// <param name="dateToken">La data nella forma (yyyy-MM-dd)</param>
        /// <returns>Un oggetto DateTime con i valori presi dalla stringa.</returns>
        public static DateTime FromReverseDate(string dateToken) {

            if (!Due_StringUtils.HasContent(dateToken)) {
                throw new ArgumentException("Cannot get a date from an empty or null string", "dateToken");
            }

            // Positions 4 and 7 hold the separators and are skipped, so any single character works
            // there, e.g. "2024-03-05" or "2024/03/05".
            int year = Due_MathUtils.ToInt32NotNullable(dateToken.Substring(0, 4), 0);
            int month = Due_MathUtils.ToInt32NotNullable(dateToken.Substring(5, 2), 0);
            int day = Due_MathUtils.ToInt32NotNullable(dateToken.Substring(8, 2), 0);
            return new DateTime(year, month, day);
        }

        /// <summary>
        /// Restituisce una data a partire da una stringa in formato
        /// "SQL YYYY-MM-DD HH24:MI:SS".
        /// </summary>
        /// <param name="dateTime">la stringa indicante la data e ora in formato "SQL YYYY-MM-DD HH24:MI:SS".</param>
        /// <returns>la data corrispondente.</returns>
        public static DateTime FromSqlFormat(string dateTime) {
            
            // Parsed with the current culture and no fixed layout, so the result depends on the
            // machine settings.
            return DateTime.Parse(dateTime);
        }
	}
}
