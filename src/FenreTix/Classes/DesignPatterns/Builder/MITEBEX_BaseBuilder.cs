using System;

namespace FenreTix.Classes.DesignPatterns.Builder
{
	/// <summary>
	/// MITEBEX_AbstractBuilder declares an interface for parsing a complex representation. (The product of the construction.)
	/// </summary>
	/// <remarks>fonti utilizzate:
	/// [GoF95] - Gamma, Helm, Johnson, Vlissides: "Design Patterns. Elements of Reusable Object-Oriented Software"
	/// , Addison-Wesley Pub.Co., 1995.
	/// </remarks>
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class MITEBEX_BaseBuilder<OutputType> : MITEBEX_IBuilder<OutputType> where OutputType : class
	{
		/// <summary>
		/// Topmost instance that we are generating
		/// </summary>
		protected OutputType _currentInstance;

		/// <summary>
		/// Get a new instance of the requested type
		/// </summary>
		/// <returns></returns>
		protected abstract OutputType GetNewInstance();

		/// <summary>
		/// Starts the building process
		/// </summary>
		public void Start(System.Collections.Hashtable startParameters)
		{
			// Check we this is the first build
			CheckNotInstance("start the creation of a new instance of type " + typeof(OutputType).FullName);

			// Create a new instance of the topmost
			_currentInstance = GetNewInstance();
		}

		/// <summary>
		/// Finishes the building process
		/// </summary>
		public OutputType End()
		{
			// Check the current instance exists
			CheckInstance("end the creation of an instance of type " + typeof(OutputType).FullName);

			// Backup the current instance
			OutputType temp = _currentInstance;

			// Clear the instance
			_currentInstance = null;

			// Return the instance
			return temp;
		}

		/// <summary>
		/// Throws an exception if the current instance is not allocated
		/// </summary>
		protected void CheckInstance(string context)
		{
			// The caller's context is put into the message, for example "Cannot end the creation
			// of an instance of type X because the creation has never started".
			if (_currentInstance == null)
				throw new InvalidOperationException("Cannot " + context + " because the creation has never started");
		}

		/// <summary>
		/// Throws an exception if the current instance allocated
		/// </summary>
		protected void CheckNotInstance(string context)
		{
			// Only one build can run at a time; End must clear _currentInstance before Start can
			// be called again.
			if (_currentInstance != null)
				throw new InvalidOperationException("Cannot " + context + " because the previous process is not ended yet");
		}
	}
}
