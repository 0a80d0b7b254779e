using System;
using System.Runtime.InteropServices;

using Due.Events;

namespace Due.Utils
{
	/// <summary>
	/// An object which fires some events acccording to some "observable-only" property values.
	/// <para/>
	/// DesignPattern: <b>OBSERVER</b>: Observable item.
	/// </summary>
    [ComVisible(true)]
	public abstract class Due_MonitoredObject : Due_XmlSerializable
	{
		[field: NonSerialized]
		public event Due_PropertyChangedEvent Changed;
		
		/// <summary>
		/// Both values are boxed in the event args, so handlers receive them as objects.
		/// </summary>
		protected virtual void OnChanged<K>(string propertyName, K propertyOldValue, K propertyNewValue)
		{
			// A handler removed between the check and the call could leave the field null.
			if (this.Changed != null)
				Changed(this, new Due_PropertyChangedEventArgs(propertyName, propertyOldValue, propertyNewValue));
		}
	}
}
