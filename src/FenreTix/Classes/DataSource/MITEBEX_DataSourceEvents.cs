/*
 * Defines event-argument types for the delete, existence-check, load and save operations of a data
 * source. Every type carries an object code and an identity profile through
 * MITEBEX_ImpersonatedCodeEventArgs. The loaded, saving and saved types derive instead from
 * MITEBEX_ImpersonatedValueCodeEventArgs, so they also carry the value involved, and the
 * existence-checked type adds a Found flag. Each constructor only forwards its arguments to the
 * base class, so the classes differ only in their type and in which data they carry.
 */
using System;


using FenreTix.Classes.Codes;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Security;

namespace FenreTix.Classes.DataSource
{
    /// <summary>
    /// The deleted, deleting and existence-checked types are sealed; the other types here can still
    /// be subclassed.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class MITEBEX_DataSourceDeletedEventArgs : MITEBEX_ImpersonatedCodeEventArgs
    {
       /// <summary>
       /// Carries no value, only the object code and the identity, which the base constructor
       /// stores.
       /// </summary>
       public MITEBEX_DataSourceDeletedEventArgs(MITEBEX_ICode objectCode, MITEBEX_IIdentityProfile identity) 
            : 
            base(objectCode, identity)
        {
            ;
        }
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class MITEBEX_DataSourceDeletingEventArgs : MITEBEX_ImpersonatedCodeEventArgs
    {
        public MITEBEX_DataSourceDeletingEventArgs(MITEBEX_ICode objectCode, MITEBEX_IIdentityProfile identity) 
            : 
            base(objectCode, identity)
        {
            ;
        }
    }

    /// <summary>
    /// Existence Checked DataSource EventArgs
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class MITEBEX_DataSourceExistenceCheckedEventArgs : MITEBEX_ImpersonatedCodeEventArgs
    {
        /// <summary>
        /// The outcome of the check; the setter is private, so only the constructor assigns it and
        /// handlers can read it but not change it.
        /// </summary>
        public bool Found
        {
            get;
            private set;
        }

        /// <summary>
        /// found is stored as given, while the code and identity go unchanged to the base.
        /// </summary>
        public MITEBEX_DataSourceExistenceCheckedEventArgs(MITEBEX_ICode objectCode, MITEBEX_IIdentityProfile identity, bool found) 
            : 
            base(objectCode, identity)
        {
           Found = found;
        }
    }
    /// <summary>
    /// Existence Checking DataSource EventArgs
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_DataSourceExistenceCheckingEventArgs : MITEBEX_ImpersonatedCodeEventArgs
    {
        public MITEBEX_DataSourceExistenceCheckingEventArgs(MITEBEX_ICode objectCode, MITEBEX_IIdentityProfile identity) 
            : 
            base(objectCode, identity)
        {
            ; 
        }
    }
    /// <summary>
    /// Loaded DataSource EventArgs
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_DataSourceLoadedEventArgs : MITEBEX_ImpersonatedValueCodeEventArgs
    {
        /// <summary>
        /// val is handed to the value-carrying base together with the code and identity; nothing
        /// here checks it for null.
        /// </summary>
        public MITEBEX_DataSourceLoadedEventArgs(object val, MITEBEX_ICode objectCode, MITEBEX_IIdentityProfile identity) 
            : 
            base(val, objectCode, identity)
        {
            ;
        }
    }

    /// <summary>
    /// Loading DataSource EventArgs
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_DataSourceLoadingEventArgs : MITEBEX_ImpersonatedCodeEventArgs
    {
        public MITEBEX_DataSourceLoadingEventArgs(MITEBEX_ICode objectCode, MITEBEX_IIdentityProfile identity) 
            : 
            base(objectCode, identity)
        {
            ;
        }
    }

    /// <summary>
    /// Saved DataSource EventArgs
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_DataSourceSavedEventArgs : MITEBEX_ImpersonatedValueCodeEventArgs
    {
        /// <summary>
        /// Has the same shape as the saving type: both carry val beside the code and identity.
        /// </summary>
        public MITEBEX_DataSourceSavedEventArgs(object val, MITEBEX_ICode objectCode, MITEBEX_IIdentityProfile identity)
            : 
            base(val, objectCode, identity)
        {
            ;
        }
    }

    /// <summary>
    /// Saving DataSource EventArgs
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_DataSourceSavingEventArgs : MITEBEX_ImpersonatedValueCodeEventArgs
    {
         public MITEBEX_DataSourceSavingEventArgs(object val, MITEBEX_ICode objectCode, MITEBEX_IIdentityProfile identity) 
            : 
            base(val, objectCode, identity)
        {
            ;
        }
    }

}
