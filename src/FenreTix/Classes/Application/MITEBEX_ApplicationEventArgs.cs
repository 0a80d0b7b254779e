/*
 * Event arguments that carry only a description, which starts empty and is set through the
 * constructor or the Description property.
 */
using System;
using FenreTix.Classes.Utils;
using FenreTix.Classes.GenericInterfaces;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Application
{
    [ComVisible(true)]
    public sealed class MITEBEX_ApplicationEventArgs : EventArgs,
                                                   MITEBEX_IHasDescription
    {
        #region Constructors
        public MITEBEX_ApplicationEventArgs()
        {
        }

        public MITEBEX_ApplicationEventArgs(string d)
        {
            Description = d;
        }
        #endregion

        #region MITEBEX_IHasDescription interfcae implementation
        private string description = string.Empty;

        public string Description
        {
            // Both accessors route through the Get/Set methods, so every write, the constructor's
            // included, passes through MITEBEX_Utils.SafeCastToString.
            get { return this.GetDescription(); }
            set { this.SetDescription(value); }
        }

        public string GetDescription()
        {
            return description;
        }

        public void SetDescription(string n)
        {
            description = MITEBEX_Utils.SafeCastToString(n);
        }
        #endregion
    }
}
