/*
 * Declares a COM-visible contract that turns dictionaries, sequences or key-value pairs into
 * ADO.NET DataSet or DataTable objects, and exposes the reflected properties of a type through
 * GetDataFields.
 */
using System;
using System.Collections.Generic;

using System.Collections;
using System.Reflection;
using System.Data;

namespace FenreTix.Classes.DesignPatterns.Adapter
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IDataAdapter
	{
		PropertyInfo[] GetDataFields(System.Type tt);
		DataSet GetDataSet<TKey, TValue>(Dictionary<TKey, TValue> items);
		DataTable GetDataTable<TKey, TValue>(Dictionary<TKey, TValue> items);
		DataSet GetDataSet<T>(IEnumerable<T> items);
		DataTable GetDataTable<T>(IEnumerable<T> items);
		DataSet GetDataSet<TKey, TValue>(IEnumerable<KeyValuePair<TKey, TValue>> items);
	}
}
