/*
 * Event arguments holding both a value, passed to MITEBEX_EventArgs<object>, and a code object
 * that stays settable after construction.
 */
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.MetaData
{
   [System.Runtime.InteropServices.ComVisible(true)]
   public class MITEBEX_ValueCodeEventArgs : MITEBEX_EventArgs<object>, MITEBEX_IHasCode<MITEBEX_ICode>
   {
      public MITEBEX_ValueCodeEventArgs(object val, MITEBEX_ICode code)
         : base(val)
      {
         Code = code;
      }

      public MITEBEX_ICode Code { get; set; }
   }
}
