#region Using Directives

using System;
using FenreTix.Classes.Utils;
using log4net;

#endregion

namespace FenreTix.Classes.GenericInterfaces
{
   [System.Runtime.InteropServices.ComVisible(true)]
   public class MITEBEX_ResetException : MITEBEX_Exception, MITEBEX_IException
   {
      /// <summary>
      /// Every constructor needs a numeric code, which is passed through to MITEBEX_Exception
      /// unchanged.
      /// </summary>
      public MITEBEX_ResetException(long code)
          :
          base(code)
      {
      }

      public MITEBEX_ResetException(long code, string message)
         : 
         base(code, message)
      {
      }

      public MITEBEX_ResetException(long code, string message, Exception innerException)
          : 
          base(code, message, innerException)
      {
      }


   }
}
