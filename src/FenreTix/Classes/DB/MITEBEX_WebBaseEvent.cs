/*
 * Defines a custom event for ASP.NET health monitoring, plus a read-only, index-accessible
 * collection of such events. The event class passes all its arguments straight to WebBaseEvent.
 * The collection is filled only by its constructors and offers lookup but no changes afterwards.
 */
using System;
using System.Web;
using System.Web.Management;
using FenreTix.Classes.Utils;
using System.Collections;
using Microsoft.VisualBasic;
using System.Runtime.InteropServices;
namespace FenreTix.Classes.DB
{
	[ComVisible(true)]
	public class MITEBEX_WebBaseEvent : WebBaseEvent
	{
		/// <summary>
		/// Adds no fields or behaviour; message, source and codes go unchanged to the base event.
		/// </summary>
		public MITEBEX_WebBaseEvent(string message, object eventSource, int eventCode, int eventDetailCode) : base(message, eventSource, eventCode, eventDetailCode)
		{
		}
	}
	
	[ComVisible(true)]
	public sealed class MITEBEX_WebBaseEventCollection : System.Collections.ReadOnlyCollectionBase
	{
		/// <summary>
		/// Copies the events in enumeration order; a null argument throws the custom argument
		/// exception.
		/// </summary>
		public MITEBEX_WebBaseEventCollection(System.Collections.ICollection events)
		{
			if (events == null)
			{
				throw new MITEBEX_ArgumentNullException(1004, "events");
			}
            
			foreach (object current in events)
			{
				// An element that is not a WebBaseEvent throws InvalidCastException here, so
				// construction fails and no collection is returned.
				WebBaseEvent item = ((WebBaseEvent) (current));
                
				((System.Collections.ArrayList) (InnerList)).Add(item);
			}
		}
		
		/// <summary>
		/// Wraps a single event; only code in the same assembly can use this constructor.
		/// </summary>
		internal MITEBEX_WebBaseEventCollection(WebBaseEvent eventRaised)
		{
			if (eventRaised == null)
			{
				throw new MITEBEX_ArgumentNullException(1005, "eventRaised");
			}
            
			((System.Collections.ArrayList) (InnerList)).Add(eventRaised);
		}
		
		public WebBaseEvent this[int index]
		{
			get
			{
				// The index is passed on to the inner list, so an index out of range throws
				// ArgumentOutOfRangeException.
				return ((WebBaseEvent) (((System.Collections.ArrayList) (InnerList))[index]));
			}
		}
		
		public int IndexOf(WebBaseEvent value)
		{
			return ((System.Collections.ArrayList) (InnerList)).IndexOf(value);
		}
		
		public bool Contains(WebBaseEvent value)
		{
			return ((System.Collections.ArrayList) (InnerList)).Contains(value);
		}
	}
}
