/*
 * Declares observer contracts: a generator raises Notification through a custom delegate that
 * carries an MITEBEX_IObserverNotification. That notification pairs a settable event with a
 * settable source target and also inherits MITEBEX_IImpersonated. A dispatcher accepts a sender
 * and an event object.
 */
using FenreTix.Classes.Xml;
using FenreTix.Classes.DataSource;

using FenreTix.Classes.Events;
using FenreTix.Classes.Security;

namespace FenreTix.Classes.DesignPatterns.Observer
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public delegate void MITEBEX_ObserverNotificationEventHandler(object sender, MITEBEX_IObserverNotification e);
	
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IHasObserverNotificationSourceTarget
	{
		MITEBEX_IObserverNotificationTarget SourceTarget
		{
			get;
			set;
		}
	}
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IObserverNotification : 
		Security.MITEBEX_IImpersonated, MITEBEX_IHasObserverNotificationSourceTarget
	{
		MITEBEX_IEvent Event
		{
			get;
			set;
		}
	}

	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IObserverNotificationGenerator
	{
		event MITEBEX_ObserverNotificationEventHandler Notification;
	}
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IObserverNotificationDispatcher
	{
		/// <summary>
		/// Takes the event object itself rather than a notification, unlike the delegate above.
		/// </summary>
		void DispatchNotification(object sender, MITEBEX_ObserverNotificationEvent evt);
	}
}
