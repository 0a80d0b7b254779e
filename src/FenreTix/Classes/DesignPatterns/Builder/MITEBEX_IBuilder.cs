/*
 * Builder contract in two calls: Start receives a Hashtable of parameters and End returns the
 * reference-type result; MITEBEX_IHasBuilder exposes a settable builder.
 */
using System.Collections;

namespace FenreTix.Classes.DesignPatterns.Builder
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IBuilder<OutputType> where OutputType : class
	{
		void Start(Hashtable startParameters);
		OutputType End();
	}
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IHasBuilder<OutputType> where OutputType : class
	{
		MITEBEX_IBuilder<OutputType> Builder
		{
			get;
			set;
		}
	}
}
