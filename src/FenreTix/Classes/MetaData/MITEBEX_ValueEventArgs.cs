/*
 * Event arguments holding only an optional value, with no code or identity attached.
 */
#region Using Directives

using FenreTix.Classes.Utils;

#endregion

namespace FenreTix.Classes.MetaData
{
   [System.Runtime.InteropServices.ComVisible(true)]
   public class MITEBEX_ValueEventArgs : MITEBEX_EventArgs<object>
   {
      public MITEBEX_ValueEventArgs()
         : base()
      {
      }

      public MITEBEX_ValueEventArgs(object val)
         : base(val)
      {

      }
   }
}
