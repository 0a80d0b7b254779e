using System;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Services
{
	/// <summary>
	/// An helper class that allow SubSystem searches using OOP programing
	/// </summary>
	[ComVisible(true)]
	public sealed class MITEBEX_ServiceFinder
	{
		/// <summary>
		/// Walks a service tree from a start node: climbs to the root, then searches depth first,
		/// with caps on steps and elapsed time.
		/// </summary>
		private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(MITEBEX_ServiceFinder));

		private enum SearchDirection
		{
			Up,
			Down
		}

		/// <summary>
		/// Gets the time when the search has started. Is updated at the begining of each new call of FindService
		/// </summary>
		public DateTime SearchStartTime { get; private set; }

		/// <summary>
		/// Gets the time elapsed since the search has began. Is updated at each step
		/// </summary>
		public double SearchTimeMilliseconds { get; private set; }

		/// <summary>
		/// The max allowed search time
		/// </summary>
		public double MaxSearchTimeMilliseconds { get; set; }

		/// <summary>
		/// Max Allowed Steps
		/// </summary>
		public int MaxSteps { get; set; }

		/// <summary>
		/// Gets the number of steps currently done by the search procedure. This value is resetted at the of the new search
		/// </summary>
		public int Steps { get; private set; }

		public MITEBEX_ServiceFinder()
		{
			// Defaults: 100000 ms and 100 steps; a value of zero or less disables that limit.
			MaxSearchTimeMilliseconds = 100000;
			MaxSteps = 100;

			SearchStartTime = DateTime.Now;
		}

		/// <summary>
		/// Search the current service instance searching allover the current service tree
		/// </summary>
		/// <param name="current">The reference to the first subsystem instance used to search all over the current subsystem tree</param>
		/// <param name="t">The stirng key to search</param>
		/// <returns>The subsytem built on the Type given or null instance</returns>
		public MITEBEX_IService FindService(MITEBEX_IService current, string t)
		{
			// The string is wrapped in a code and matched by code value.
			return FindService(current, (Classes.Codes.MITEBEX_ICode)new Classes.Codes.MITEBEX_StringCode(t));
		}

		/// <summary>
		/// Search the current service instance searching allover the current service tree
		/// </summary>
		/// <param name="current">The reference to the first subsystem instance used to search all over the current subsystem tree</param>
		/// <param name="t">The key to search</param>
		/// <returns>The subsytem built on the Type given or null instance</returns>
		public MITEBEX_IService FindService(MITEBEX_IService current, Classes.Codes.MITEBEX_ICode t)
		{
			if (current == null) return null;
			if (t == null) return null;

			var descriptor = new MITEBEX_ServiceSubSystemIdentifierDescriptor();
			descriptor.ServiceIdentifier = t.Value;
			descriptor.ServiceIdentifierType = MITEBEX_ServiceSubSystemIdentifierType.CodeValue;

			return FindService(current, descriptor.Match);
		}

		/// <summary>
		/// Search the current service instance searching allover the current service tree
		/// </summary>
		/// <param name="current">The reference to the first subsystem instance used to search all over the current subsystem tree</param>
		/// <param name="t">The type to search</param>
		/// <returns>The subsytem built on the Type given or null instance</returns>
		public MITEBEX_IService FindService(MITEBEX_IService current, Type t)
		{
			if (current == null) return null;
			if (t == null) return null;

			var descriptor = new MITEBEX_ServiceSubSystemIdentifierDescriptor();
			// Matches services whose type is t or derives from it, resolved by assembly qualified
			// name.
			descriptor.ServiceIdentifier = t.AssemblyQualifiedName;
			descriptor.ServiceIdentifierType = MITEBEX_ServiceSubSystemIdentifierType.AssignableClassAssemblyQualifiedName;

			return FindService(current, descriptor.Match);
		}

		/// <summary>
		/// Search the current service instance searching allover the current service tree
		/// </summary>
		/// <param name="current">The reference to the first subsystem instance used to search all over the current subsystem tree</param>
		/// <param name="match">The predicate used to match the result</param>
		/// <returns>The subsytem built on the Type given or null instance</returns>
		public MITEBEX_IService FindService(MITEBEX_IService current, System.Predicate<MITEBEX_IService> match)
		{
			// Counters restart here, so one finder can be reused for several searches.
			Steps = 0;
			SearchStartTime = DateTime.Now;

			if (current == null) return null;
			if (match == null) return null;

			return FindService(current, match, SearchDirection.Up);
		}

		/// <summary>
		/// Search the current service instance searching allover the current service tree
		/// </summary>
		/// <param name="current">The reference to the first subsystem instance used to search all over the current subsystem tree</param>
		/// <param name="match">The predicate used to match the result</param>
		/// <returns>The subsytem built on the Type given or null instance</returns>
		private MITEBEX_IService FindService(MITEBEX_IService current, System.Predicate<MITEBEX_IService> match, SearchDirection direction)
		{
			if (current == null) return null;
			if (match == null) return null;

			// Every visited node costs one step; once a limit is hit, branches return null and the
			// result is "not found", with only a log entry.
			if (!CanContinue()) return null;

			var res = SearchThis(current, match);
			if (res != null) return res;

			switch (direction)
			{
				case SearchDirection.Up:
					return SearchUp(current, match);

				case SearchDirection.Down:
					return SearchDown(current, match);

				default:
					if (_log.IsErrorEnabled)
						_log.Error("Invalid search direction. Unable to retrieve the requested Service with match '" + match + "'");

					return null;
			}
		}

		private bool CanContinue()
		{
			// With MaxSteps at 100, the hundredth call already stops, so at most 99 nodes are
			// visited, climbing steps included.
			Steps++;
			if (Steps >= MaxSteps && MaxSteps > 0)
			{
				if (_log.IsErrorEnabled)
					_log.Error(string.Format(this.GetType().Name + ": Exceeded maximum number of steps {0}", MaxSteps));
				return false;
			}

			var elapsed = DateTime.Now - this.SearchStartTime;
			SearchTimeMilliseconds = elapsed.TotalMilliseconds;

			if (SearchTimeMilliseconds >= MaxSearchTimeMilliseconds && MaxSearchTimeMilliseconds > 0)
			{
				if (_log.IsErrorEnabled)
					_log.Error(string.Format(this.GetType().Name + ": Exceeded maximum search time of {0}ms", MaxSearchTimeMilliseconds));
				return false;
			}

			return true;
		}

		private MITEBEX_IService SearchUp(MITEBEX_IService current, System.Predicate<MITEBEX_IService> match)
		{
			var realCurrent = current;
			// Each step while climbing also counts toward the limits; if a limit stops the climb,
			// the search goes down from the highest node reached.
			while (realCurrent.Parent != null && CanContinue()
				)
			{
				realCurrent = realCurrent.Parent;
			}

			// From the root downward, which tests the root a second time.
			return FindService(realCurrent, match, SearchDirection.Down);
		}

		private MITEBEX_IService SearchThis(MITEBEX_IService current, System.Predicate<MITEBEX_IService> match)
		{
			if (match(current))
				return current;

			return null;
		}

		private MITEBEX_IService SearchDown(MITEBEX_IService current, System.Predicate<MITEBEX_IService> match)
		{
			var services = current.GetAttachedServices();

			foreach (var s in services)
			{
				// Each child is tested here and again as the first step of the recursive call, so
				// matches are found in depth-first order but each node is checked twice.
				var res = SearchThis(s, match);
				if (res != null) return res;

				var res2 = FindService(s, match, SearchDirection.Down);
				if (res2 != null) return res2;
			}

			return null;
		}
	}
}
