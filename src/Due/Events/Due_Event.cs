/*
 * Declares COM-visible event delegates that share the (sender, args) shape and differ only in the
 * argument type they carry, including a generic one for a value of any type T.
 */
using System.Runtime.InteropServices;

namespace Due.Events
{
    [ComVisible(true)]
    public delegate void Due_Event(object sender, Due_EventArgs args);

    [ComVisible(true)]
    public delegate void Due_PropertyChangedEvent(object sender, Due_PropertyChangedEventArgs args);

    [ComVisible(true)]
    public delegate void Due_StringValueEvent(object sender, Due_StringValueEventArgs args);

    [ComVisible(true)]
    public delegate void Due_IntValueEvent(object sender, Due_IntValueEventArgs args);

    /// <summary>
    /// Being generic, this delegate cannot be exposed to COM clients despite ComVisible(true).
    /// </summary>
    [ComVisible(true)]
    public delegate void Due_ValueEvent<T>(object sender, Due_ValueEventArgs<T> args);

    [ComVisible(true)]
    public delegate void Due_KeysValueEvent(object sender, Due_KeysValueEventArgs args);
}
