#region Using Directives

using System;
using FenreTix.Classes.GenericInterfaces;

#endregion

namespace FenreTix.Classes.MetaData
{
   /// <summary>
   /// Both key and value are read-only after construction, and null is accepted for either.
   /// </summary>
   [System.Runtime.InteropServices.ComVisible(true)]
   public class MITEBEX_KeyValuePairEventArgs
      :
       EventArgs,
       MITEBEX_IHasKeyValuePair<object, object>
   {
      /// <summary>
      /// Local backup of value
      /// </summary>
      private readonly object _val;

      /// <summary>
      /// Local backup of Key
      /// </summary>
      private readonly object _key;

      public MITEBEX_KeyValuePairEventArgs(object key, object val)
      {
         _key = key;
         _val = val;
      }

      /// <summary>
      /// Key accessor
      /// </summary>
      public object Key
      {
         get { return _key; }
      }

      /// <summary>
      /// Value accessor
      /// </summary>
      public object Value
      {
         get { return _val; }
      }
   }
}
