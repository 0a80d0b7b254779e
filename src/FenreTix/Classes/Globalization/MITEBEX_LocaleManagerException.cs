using System;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Globalization
{
  /// <summary>
  /// Raised by MITEBEX_LocaleManager when an assembly or its resources cannot back a resource manager.
  /// </summary>
  [ComVisible(true)]
  public class MITEBEX_LocaleManagerException : Exception
  {
    public MITEBEX_LocaleManagerException()
    {
    }
    public MITEBEX_LocaleManagerException(string message) : base(message)
    {
    }
    public MITEBEX_LocaleManagerException(string message, Exception inner) : base(message, inner)
    {
    }
  }
}
