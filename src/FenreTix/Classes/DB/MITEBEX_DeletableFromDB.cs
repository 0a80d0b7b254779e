/*
 * Declares a single deleteFromDB call that returns only a bool, unlike loadFromDB and saveIntoDB,
 * which report a MITEBEX_DBOperationResult.
 */
using System.Xml.Serialization;
using System.Runtime.InteropServices;

using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Xml;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Codes;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using FenreTix.Classes.Reflection;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.DB
{
	[ComVisible(true)]
	public interface MITEBEX_DeletableFromDB
	{
		bool deleteFromDB();
	}
}
