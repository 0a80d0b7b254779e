using System;
using FenreTix.Classes.Xml;
using FenreTix.Classes.DataSource;

using FenreTix.Classes.Codes;
using FenreTix.Classes.Security;
using FenreTix.Classes.Trace;
using FenreTix.Classes.DesignPatterns.Factory;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.DesignPatterns.Observer;


namespace FenreTix.Classes.DesignPatterns.Provider
{
	/// <summary>
	/// Provides informations on how evaluating a dynamic reference inside cache
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IItemHandlerEvaluator 
	{
		/// <summary>
		/// Decides whether a cached handler may be released from the cache.
		/// </summary>
		bool CanBeFlushed(MITEBEX_ITrackingHandler handler);
	}

	/// <summary>
	/// Represents an ItemHandler that holds a factory generated object with life time features
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IItemHandler :  MITEBEX_ITrackingHandler, MITEBEX_IHasCode<MITEBEX_ICode>
	{
		/// <summary>
		/// Raised around Flush so listeners can save or release state.
		/// </summary>
		event EventHandler AfterFlushing;
		event EventHandler BeforeFlushing;
		/// <summary>
		/// Cached item; it can change once the handler is flushed or renewed.
		/// </summary>
		MITEBEX_IFactoryGeneratedObject DynamicReference
		{
			get;
		}
		MITEBEX_IItemHandlerEvaluator Evaluator
		{
			get;
		}
		/// <summary>
		/// Set when the item has been deleted; see NotifyDeletion.
		/// </summary>
		bool IsInstanceDeleted
		{
			get;
		}
		/// <summary>
		/// The evaluator has judged this handler releasable.
		/// </summary>
		bool CandidateForFlush
		{
			get;
		}
		/// <summary>
		/// The handler can reload its item after a flush.
		/// </summary>
		bool CanBeRenewed
		{
			get;
		}
		/// <summary>
		/// Releases the cached item, raising BeforeFlushing first and AfterFlushing last.
		/// </summary>
		void Flush();
		/// <summary>
		/// Time of the last renewal of the handler.
		/// </summary>
		DateTime LastRenewDateTime
		{
			get;
		}
		MITEBEX_IProvider CreatorProvider
		{
			get;
		}
		MITEBEX_CacheBehaviour CacheBehaviour
		{
			get;
		}
		MITEBEX_IAbstractFactory CreatorFactory
		{
			get;
		}
		/// <summary>
		/// Tells the handler that its item was deleted, so it stops being served.
		/// </summary>
		void NotifyDeletion();
	}

}
