/*
 * Extends code-carrying event arguments with the identity profile of the caller, through
 * MITEBEX_IImpersonated; the data-source event types build on it.
 */
#region Using Directives

using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Security;

#endregion

namespace FenreTix.Classes.MetaData
{
   [System.Runtime.InteropServices.ComVisible(true)]
   public class MITEBEX_ImpersonatedCodeEventArgs : MITEBEX_CodeEventArgs, MITEBEX_IImpersonated
   {
      /// <summary>
      /// Identity Accessor
      /// </summary>
      public MITEBEX_IIdentityProfile Identity
      {
         get;
         private set;
      }

      /// <summary>
      /// The code goes to MITEBEX_CodeEventArgs, and the identity is stored here and is read-only
      /// afterwards.
      /// </summary>
      public MITEBEX_ImpersonatedCodeEventArgs(MITEBEX_ICode objectCode, MITEBEX_IIdentityProfile identity)
         : base(objectCode)
      {
         Identity = identity;
      }
   }
}
