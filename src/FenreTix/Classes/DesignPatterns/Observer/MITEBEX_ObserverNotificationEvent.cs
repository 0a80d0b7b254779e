using System;

namespace FenreTix.Classes.DesignPatterns.Observer
{
	/// <summary>
	/// This is a type-safe implementation of the standard EventArgs
	/// object. Holds (besides the ones owned by its base classes) a reference to the
	/// object that triggered the notification (hence of type MITEBEX_IObserverNotification).
	/// NObservers hence receive explicitly MITEBEX_ObserverNotificationEvent instances in their
	/// NObserverListenerDelegate implementations
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class MITEBEX_ObserverNotificationEvent : EventArgs
	{
		/// <summary>
		/// Read-only reference to the MITEBEX_IObserverNotification source of the notification
		/// </summary>
		private readonly MITEBEX_IObserverNotification _notification;

		/// <summary>
		/// Read-only reference to the MITEBEX_ObserverNotificationRule that causes the propagation of this MITEBEX_ObserverNotificationEvent
		/// </summary>
		private readonly MITEBEX_ObserverNotificationRule _rule;

		/// <summary>
		/// See constructor and class description
		/// </summary>
		public MITEBEX_IObserverNotification Notification
		{
			get { return this._notification; }
		}

		/// <summary>
		/// The rule that caused this event to be propagated; it may be null as the constructor does
		/// not check.
		/// </summary>
		public MITEBEX_ObserverNotificationRule Rule
		{
			get { return _rule; }
		}

		/// <summary>
		/// This constructor accepts a MITEBEX_IObserverNotification as the source of the
		/// notification for any interested party that could be listening and
		/// a MITEBEX_ObserverNotificationRule with a reference to the rule that the
		/// originated that MITEBEX_IObserverNotification propagation via an observer
		/// </summary>
		public MITEBEX_ObserverNotificationEvent(MITEBEX_IObserverNotification n, MITEBEX_ObserverNotificationRule r)
		{
			// Both references are fixed for the life of the event; neither is checked for null.
			this._notification = n;
			this._rule = r;
		}
	}
}
