using System;
using FenreTix.Classes.Utils;
using FenreTix.Classes.GenericInterfaces;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Chronos
{
    /// <summary>
    /// Date in ticks class that allows the retrieve of time in umeric format (long) or date format
    /// (<see cref="System.DateTime"/>). It also allow an easy syncing between objects.
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_SmartDate : MITEBEX_ISmartDate
    {
        /// <summary>
        /// Raw tick count of the held date.
        /// </summary>
        protected long dateTicks;
        private bool editableBySetMethods = true;

        #region Constuctor(s)
        public MITEBEX_SmartDate(bool ebm)
        {
            // Reset runs first so the date is set to now before any given value replaces it.
            this.Reset();
            editableBySetMethods = ebm;
        }

        public MITEBEX_SmartDate(bool ebm, long t)
        {
            this.Reset();
            setDate(t);
            editableBySetMethods = ebm;
        }

        public MITEBEX_SmartDate(bool ebm, DateTime d)
        {
            this.Reset();
            setDate(d);
            editableBySetMethods = ebm;
        }
        #endregion

        #region PrettyProperties
        /// <summary>
        /// Date of this object
        /// </summary>
        public System.DateTime Date
        {
            get
            {
                return getDate();
            }
            set
            {
                setDate(value);
            }
        }

        /// <summary>
        /// String representation of the date
        /// </summary>
        public string DateString
        {
            get
            {
                return this.Date.ToString();
            }
        }

        /// <summary>
        /// Date in ticks of this object
        /// </summary>
        public long DateTicks
        {
            get
            {
                return getDateTicks();
            }
            set
            {
                setDate(value);
            }
        }
        #endregion

        public DateTime getDate()
        {
            return new DateTime(dateTicks);
        }

        public long getDateTicks()
        {
            return dateTicks;
        }

        public bool setDate(long n)
        {
            // A value that cannot be cast falls back to the current time instead of failing.
            dateTicks = MITEBEX_Utils.SafeCastToLong(n, DateTime.Now.Ticks);
            return true;
        }

        public bool setDate(DateTime n)
        {
            dateTicks = n.Ticks;
            return true;
        }

        public virtual void Reset()
        {
            // Virtual so subclasses can choose a different starting date.
            dateTicks = DateTime.Now.Ticks;
        }
    }
}
