/*
 * Event arguments that carry a code object on top of MITEBEX_EventArgs<object>, through the
 * MITEBEX_IHasCode contract.
 */
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Security;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.MetaData
{
   [System.Runtime.InteropServices.ComVisible(true)]
   public class MITEBEX_CodeEventArgs : MITEBEX_EventArgs<object>,
                                     MITEBEX_IHasCode<MITEBEX_ICode>
   {
       public MITEBEX_CodeEventArgs(MITEBEX_ICode code)
       {
           Code = code;
       }

       /// <summary>
       /// Public setter, so a handler can replace the code after construction.
       /// </summary>
       public MITEBEX_ICode Code
       {
           get;
           set;
       }
   }
}
