using FenreTix.Classes.Codes;
using FenreTix.Classes.Events;
using FenreTix.Classes.Membership;
using FenreTix.Classes.Security;

namespace FenreTix.Classes.DesignPatterns.Observer
{
	/// <summary>
	/// An implementation of a MITEBEX_IObserverNotification.
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_ObserverNotification : MITEBEX_IObserverNotification, MITEBEX_IHasObserverNotificationSourceTarget, MITEBEX_IImpersonated
	{
		/// <summary>
		/// See FenreTix.Classes.Events.MITEBEX_IObserverNotification.Event
		/// </summary>
		private MITEBEX_IEvent _event;

		/// <summary>
		/// See MITEBEX_IHasObserverNotificationSourceTarget.SourceTarget
		/// </summary>
		private MITEBEX_IObserverNotificationTarget _sourceTarget;

		/// <summary>
		/// Readonly Identity owner of the notification. Commonly this reflects the identity of the current user
		/// </summary>
		private readonly MITEBEX_IIdentityProfile _identity;

		/// <summary>
		/// See MITEBEX_IHasObserverNotificationSourceTarget.SourceTarget
		/// </summary>
		public MITEBEX_IObserverNotificationTarget SourceTarget
		{
			set { _sourceTarget = value; }
			get { return _sourceTarget; }
		}

		/// <summary>
		/// See FenreTix.Classes.Events.MITEBEX_IObserverNotification.Event
		/// </summary>
		public MITEBEX_IEvent Event
		{
			set { _event = value; }
			get { return _event; }
		}
		/// <summary>
		/// The MITEBEX_IObserverNotification instances are allocated mostly by and for NObservors.
		/// The standard constuctor explicitly assigns the current user identity to the notification.
		/// </summary>
		public MITEBEX_ObserverNotification(MITEBEX_IEvent evt, MITEBEX_IObserverNotificationTarget t, MITEBEX_IIdentityProfile identity)
		{
			// Arguments are stored as given with no null checks; ToString and rule matching will
			// fail later on a null event or target.
			this._event = evt;
			this._sourceTarget = t;
			this._identity = identity;
		}

		/// <summary>
		/// The identity owner of the notification. Commonly this reflects the identity of the current user
		/// </summary>
		public MITEBEX_IIdentityProfile Identity
		{
			// Fixed at construction; unlike Event and SourceTarget it cannot be reassigned.
			get { return _identity; }
		}

		/// <summary>
		/// Returns an user friendly, human string 'translation' of the notification
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Shows the identity between event and target, e.g. event 'X' executed by 'user' on
			// 'target'.
			return string.Format("Notification for event '{0}' executed by '{1}' on '{2}'", Event, Identity, SourceTarget);
		}
	}
}
