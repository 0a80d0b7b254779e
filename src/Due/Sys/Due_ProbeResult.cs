using System;
using Due.Utils;
using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Represents result of a probe/sonda event execution in which value and description are determined dynamically
    /// and scope of the client listener is establish a behaviour based on the value determined and its validness
    ///
    /// normaly event handler listens a property value provider where the result is a boxed value
    /// </summary>
    [ComVisible(true)]
    public sealed class Due_ProbeResult : EventArgs, Due_IHasValue<Object>, Due_IHasDescription, Due_IIsValid
    {
        /// <summary>
        /// Creates a new instance of ProbeResult initializing
        /// all members
        /// </summary>
        /// <param name="value"></param>
        /// <param name="description"></param>
        /// <param name="isValid"></param>
        public Due_ProbeResult(Object value, String description, bool isValid)
        {
            // Value stays settable after construction, while Description and IsValid are fixed
            // once built.
            this.Value = value;
            this.Description = description;
            this.IsValid = isValid;
        }

        #region IHasValue<object> Membri di

        /// <summary>
        /// Expose/Get the value determined during probe execution
        /// </summary>
        public Object Value { get; set; }

        #endregion

        #region IHasDescription Membri di

        /// <summary>
        /// Expose/Get a description (white paper) of the result determined during probe execution
        /// </summary>
        public String Description { get; private set; }

        #endregion

        #region IIsValid Membri di

        /// <summary>
        /// Expose a value indicating the validness of the result determined during probe execution|envoked by probe listener
        /// </summary>
        public Boolean IsValid { get; private set; }

        #endregion
    }
}
