/*
 * Runs commands over an IDbConnection built from ConnectionString and ConnectionType. Parameters
 * are passed as a name-to-value dictionary. Commands can return a scalar, an affected-row count or
 * a data reader, and the proxy can also test the connection.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Security;
using System.Web;
using System.Web.Security;
using System.Web.Profile;
using System.Web.Management;
using System.Web.Configuration;
using System.Security.Principal;
using System.Security.Permissions;
using System.Windows;
using System.Xml.Serialization;
using System.Xml.Schema;
using FenreTix.Classes.DB;
using FenreTix.Classes.Xml;
using FenreTix.Classes.GenericInterfaces;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
namespace FenreTix.Classes.DB
{
	[ComVisible(true)]
	public interface MITEBEX_IDatabaseProxy{
		string ConnectionString {get;set;}
		Type ConnectionType { set;get;}
		IDbConnection GetNewConnection();
		IDbCommand CreateCommand(string command,IDictionary<string,object> parameters);
		object ExecuteScalarCommand(string command,IDictionary<string,object> parameters);
		int ExecuteNonQueryCommand(string command,IDictionary<string,object> parameters);
		/// <summary>
		/// Hands the command and connection back through out parameters alongside the reader, so
		/// the caller holds all three and can dispose them once reading ends.
		/// </summary>
		IDataReader ExecuteReaderCommand(string command,IDictionary<string,object> parameters,out IDbCommand cmd,out IDbConnection conn);
		bool TestConnection();
	}
}
