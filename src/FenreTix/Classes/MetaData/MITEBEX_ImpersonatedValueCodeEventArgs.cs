/*
 * The value-carrying counterpart of the impersonated code event arguments: a value, a code and an
 * identity, with the identity fixed after construction.
 */
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Security;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.MetaData
{
   [System.Runtime.InteropServices.ComVisible(true)]
   public class MITEBEX_ImpersonatedValueCodeEventArgs : MITEBEX_ValueCodeEventArgs, MITEBEX_IImpersonated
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
      /// val and objectCode go to MITEBEX_ValueCodeEventArgs, and only the identity is kept in this
      /// class.
      /// </summary>
      public MITEBEX_ImpersonatedValueCodeEventArgs(object val, MITEBEX_ICode objectCode, MITEBEX_IIdentityProfile identity)
         : base(val, objectCode)
      {
         Identity = identity;
      }
   }

}
