using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.ComponentModel;
using log4net;

namespace Due.Utils
{

	/// <summary>
	/// Static helpers shared by the installer. The class is exposed to COM, so every public member
	/// is reachable from non-.NET callers as well.
	/// </summary>
	[ComVisible(true)]
	public static class Due_ReflectionUtils
	{
		static ILog _log = LogManager.GetLogger(typeof(Due_ReflectionUtils));
		
		/// <summary>
		/// All-zero four-part version string. It has the same value To4Version returns by default
		/// for an empty input.
		/// </summary>
		public const string NO_VERSION = "0.0.0.0";

		//-------------------------------------------------------------------------
		/// <summary>
		/// Gets the list of possible values for an enumerate type
		/// </summary>
		/// <param name="enumType">Enumerate type to inspect</param>
		/// <returns>A list of available enum values</returns>
		public static Enum[] GetEnumValues(Type enumType)
		{
			// Only a type deriving directly from System.Enum passes this check. Any other type,
			// including a plain class, gets an ArgumentException instead of an empty array.
			if (enumType.BaseType == Type.GetType("System.Enum"))
			{
				// The enum members are its public static fields. The instance field holding the
				// underlying value is not public, so it is excluded here.
				FieldInfo[] fi = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);
				Enum[] result = new Enum[fi.Length];
				for (int i = 0; i < fi.Length; i++)
				{
					result[i] = (Enum) fi[i].GetValue(null);
				}
				return result;
			}
			else
				throw new ArgumentException("enumType parameter is not an System.Enum");
		}

		//-------------------------------------------------------------------------
		/// <summary>
		/// Semi-generic value conversion. Unlike Convert.ChangeType, the destination type is deduced from the type of the destination parameter and hence it's not writed explicitely.   
		/// </summary>
		/// <typeparam name="T">Destination type</typeparam>
		/// <param name="sourceValue">Source object</param>
		/// <param name="defaultValue">Default object value (and so type) if sourceValue is null</param>            
		/// <returns>Converted value</returns>        
		public static T ExecuteConvert<T>(object sourceValue, T defaultValue)
		{
			// The untyped overload can return the source unchanged when it is not IConvertible. In
			// that case this cast to T throws InvalidCastException unless the source is already a
			// T.
			return (T) ExecuteConvert(sourceValue, defaultValue, typeof(T));
		}

		//-------------------------------------------------------------------------
		/// <summary>
		/// Wrapper around <see cref="System.Convert.ChangeType(object, Type)"/> that:
		/// 1) returns a default value if source value is null
		/// 2) handles recognition of boolean values for strings such as "true", "vero", "false", "falso", etc
		/// 3) use <see cref="Due_StringUtils.ToString(object, string)"/> for string handling
		/// </summary>
		/// <param name="sourceValue">Value to convert</param>
		/// <param name="defaultValue">Default value to use if sourceValue is null</param>
		/// <param name="destinationType">Type of return value</param>
		/// <returns>Converted value</returns>
		public static object ExecuteConvert(object sourceValue, object defaultValue, Type destinationType)
		{
			//== null value -> default value ==
			if (sourceValue == null)
			{
				// A null source returns the default as is, without converting it to the
				// destination type.
				return defaultValue;
			}

			//== Vero / falso -> boolean ==
			if (destinationType == typeof(Boolean))
			{
				// "1", "true" and "vero" map to true. "true" and "vero" match in any letter case
				// because of ToLower; "1" must match exactly.
				if (sourceValue.ToString() == "1" || sourceValue.ToString().ToLower() == "true" || sourceValue.ToString().ToLower() == "vero")
				{
					return true;
				}

				// Any other string, such as "yes", is not handled here. It falls through to
				// Convert.ChangeType, which throws FormatException for unrecognised boolean text.
				if (sourceValue.ToString() == "0" || sourceValue.ToString().ToLower() == "false" || sourceValue.ToString().ToLower() == "falso")
				{
					return false;
				}
			}

			//== timespan ==
			if (destinationType == typeof(TimeSpan))
			{
				// The value is always turned into text first, then parsed. So a TimeSpan that is
				// already typed makes a round trip through its string form.
				return TimeSpan.Parse(Due_StringUtils.ToString(sourceValue, string.Empty));
			}

			//== enums ==
			if (destinationType.IsEnum)
			{
				// Enum values are parsed from their text. Names and numeric strings both work, and
				// a name that is not defined throws ArgumentException.
				string temp = Due_StringUtils.ToString(sourceValue, string.Empty);
				return Enum.Parse(destinationType, temp);
			}

			//== generic conversion ==
			if (sourceValue is IConvertible)
				return Convert.ChangeType(sourceValue, destinationType);

			//== unconvertable value: return value taken from source ==
			return sourceValue;
		}

		//-------------------------------------------------------------------------
		/// <summary>
		/// Gets a standard method name by composing a type with a method name.
		/// </summary>
		/// <param name="t">Type to compose with</param>
		/// <param name="methodName">Method name to compose</param>
		/// <returns>Composed standard method name</returns>
		public static string GetMethodName(Type t, string methodName)
		{
			// Example: typeof(String) with "Trim" gives "System.String.Trim". A null type gives
			// just "Trim". An empty method name gives just the type name.
			string result = string.Empty;
			if (t != null)
				result += t.FullName;
			// The dot is added only when both parts have content, so the result never starts or
			// ends with a separator.
			if (Due_StringUtils.HasContent(result) && Due_StringUtils.HasContent(methodName))
				result += ".";
			result += methodName;
			return result;
		}

		//-------------------------------------------------------------------------
		/// <summary>
		/// Converts from Version to Version 4 (four numbers)
		/// </summary>
		/// <param name="version">Version to convert</param>
		/// <returns>A 4-numbers <see cref="Version"/> object</returns>
		public static Version To4Version(string version)
		{
			return To4Version(version, new Version(0, 0, 0, 0));
		}

		//-------------------------------------------------------------------------
		/// <summary>
		/// Converts from Version to Version 4 (four numbers)
		/// </summary>
		/// <param name="version">Version to convert</param>
		/// <param name="defaultVersion">Default Version 4 object to set if version is empty or null or if conversion fails</param>
		/// <returns>A 4-numbers <see cref="Version"/> object</returns>
		public static Version To4Version(string version, Version defaultVersion)
		{
			// The default is returned only for empty input or for more than three dots.
			// Non-numeric parts such as "a.b" are passed on to the Version constructor, which
			// throws.
			if (!Due_StringUtils.HasContent(version))
			{
				//== Use destination version if no original version has been specified ==
				return defaultVersion;
			}//empty or null version

			int dotCount = 0;
			foreach (char c in version)
			{
				if (c == '.')
					dotCount++;
			}//foreach

			switch (dotCount)
			{
				case 0:
					return new Version(version + ".0.0.0");
				
				case 1:
					return new Version(version + ".0.0");

				case 2:
					return new Version(version + ".0");

				case 3:
					return new Version(version);

				default:
					//== Unsupported format: return the default version ==
					return defaultVersion;
			}//switch
		}//func To4Version
		
		//-------------------------------------------------------------------------
		/// <summary>
		/// Gets the <see cref="FieldInfo"/> instance for an enum value.
		/// </summary>
		/// <param name="value">Enum instance to get the field info for</param>
		/// <returns>The enum field info instance for the specified enum field value</returns>
		public static FieldInfo GetEnumField(this Enum value)
		{
			Type enumType = value.GetType();
			// Lookup is by the name ToString produces. A combination of flags ("A, B") or a value
			// with no defined member (shown as a number) has no field of that name, so the result
			// is null.
			FieldInfo fi = enumType.GetField(value.ToString());
			return fi;
		}//func GetEnumField

		//-------------------------------------------------------------------------
		/// <summary>
		/// Gets the <see cref="DescriptionAttribute"/>'s <see cref="DescriptionAttribute.Description"/> property
		/// for the specified enum value. If no <see cref="DescriptionAttribute"/> is specified, the
		/// name of the enum value is returned as the description.
		/// </summary>
		/// <param name="value">Enum instance</param>
		/// <returns>A description of the enum value</returns>
		public static string GetDescription(Enum value)
		{
			// Needs a value that is a single named member. Otherwise GetEnumField returns null and
			// reading fi.Name fails.
			return GetDescription(GetEnumField(value));
		}

		//-------------------------------------------------------------------------
		/// <summary>
		/// Gets the <see cref="DescriptionAttribute"/>'s <see cref="DescriptionAttribute.Description"/> property
		/// for the specified enum value. If no <see cref="DescriptionAttribute"/> is specified, the
		/// name of the enum value is returned as the description.
		/// </summary>
		/// <param name="fi">Enum field information</param>
		/// <returns>A description of the enum value</returns>
		public static string GetDescription(FieldInfo fi)
		{
			DescriptionAttribute descriptionAttribute = GetAttribute<DescriptionAttribute>(fi);
			// Falls back to the member name, so a member without a DescriptionAttribute is still
			// described.
			return descriptionAttribute != null ? descriptionAttribute.Description : fi.Name;
		}

		//-------------------------------------------------------------------------
		/// <summary>
		/// Gets a kind of attribute for a specific type.
		/// </summary>
		/// <typeparam name="T">Attribute type to get</typeparam>
		/// <param name="fi">Field info instance to get attribute from</param>
		/// <returns>Attribute instance</returns>
		public static T GetAttribute<T>(this FieldInfo fi) where T : Attribute
		{
			// Inherited attributes are not searched. When several attributes of this kind are
			// present, only the first one returned is used.
			object[] attrs = fi.GetCustomAttributes(typeof(T), false);
			return (attrs.Length > 0) ? (T) attrs[0] : default(T);
		}

		//-------------------------------------------------------------------------
		/// <summary>
		/// Gets a kind of attribute array for a specific type.
		/// </summary>
		/// <typeparam name="T">Attribute type to get</typeparam>
		/// <param name="fi">Field info instance to get attribute from</param>
		/// <returns>Attribute array. Empty if attribute is not found</returns>
		public static T[] GetAttributes<T>(FieldInfo fi) where T : Attribute
		{
			object[] attrs = fi.GetCustomAttributes(typeof(T), false);
			// The direct cast works because GetCustomAttributes with a type argument returns an
			// array whose element type is that attribute type.
			return (T[]) attrs;
		}

		//-------------------------------------------------------------------------
		/// <summary>
		/// Returns the location of the executing assembly
		/// </summary>
		/// <returns>Location of executing assembly</returns>
		public static FileInfo GetExecutingAssemblyLocation()
		{
			return new FileInfo(Assembly.GetExecutingAssembly().Location);
		}//func GetExecutingAssemblyLocation

		//-------------------------------------------------------------------------
		/// <summary>
		/// Loads an assembly located in the same directory of primaryAssembly
		/// </summary>
		/// <param name="primaryAssembly">Assembly to get the directory containing the referenced-assembly file</param>
		/// <param name="assemblyName">File name of the referenced assembly</param>
		/// <returns>Desired assembly instance</returns>
		public static Assembly LoadReferencedAssemblyResources(Assembly primaryAssembly, string assemblyName)
		{
			// Assembly.LoadFile loads from an exact path and does not probe. The file must sit in
			// the same directory as primaryAssembly.
			return Assembly.LoadFile(Path.Combine(GetAssemblyDirectoryFullName(primaryAssembly), assemblyName));
		}

		//-------------------------------------------------------------------------
		/// <summary>
		/// Returns the full name of the directory containing the assembly passed as parameter
		/// </summary>
		/// <param name="primaryAssembly">Assembly</param>
		/// <returns>Full directory name</returns>
		public static string GetAssemblyDirectoryFullName(Assembly primaryAssembly)
		{
			// Depends on Assembly.Location. An assembly loaded from bytes has an empty Location
			// and cannot be resolved to a directory this way.
			return new FileInfo(primaryAssembly.Location).Directory.FullName;
		}//func GetAssemblyDirectoryFullName

		//-------------------------------------------------------------------------
		/// <summary>
		/// Shallow-copies the properties of 2 objects
		/// </summary>
		/// <param name="src">Source</param>
		/// <param name="dst">Destination</param>
		public static void CopyProperties(this object src, object dst)
		{
			// Shallow copy: properties that are neither byte arrays, IConvertible nor Guid are not
			// copied at all.
			CopyProperties(src, dst, false);
		}//func CopyProperties

		//-------------------------------------------------------------------------
		/// <summary>
		/// Copies the property of 2 objects recursively
		/// </summary>
		/// <param name="src">Source</param>
		/// <param name="dst">Destination</param>
		/// <param name="deepCopy">Determines if the copy is deep (if TRUE) or shallow (if FALSE).
		/// Shallow indicates a copy of references only. Deep indicates a possible amount of copies proportional to the level of dipth (number of subproperties navigation)
		/// </param>
		public static void CopyProperties(object src, object dst, bool deepCopy)
		{
			// Both objects must exist. Properties are matched by name only, and the two objects
			// may be of unrelated types.
			if (src == null)
				throw new ArgumentNullException("src", "Cannot copy properties from a null source");
			if (dst == null)
				throw new ArgumentNullException("dst", "Cannot copy properties to a null destination");

			// Only public properties are read. A destination property with a matching name but
			// missing setter is skipped without error.
			PropertyInfo[] srcProperties = src.GetType().GetProperties();
			foreach (PropertyInfo srcProperty in srcProperties)
			{
				PropertyInfo dstProperty = dst.GetType().GetProperty(srcProperty.Name);
				if (dstProperty != null)
				{
					// A null source value matches none of the branches below. Null is therefore
					// never written, and the destination keeps its current value.
					object srcValue = srcProperty.GetValue(src, null);
					// The byte array is cloned so that source and destination do not share one
					// buffer.
					if (srcValue is byte[])
					{
						//== reference types ==
						byte[] b = null;
						if (srcValue == null)
							b = null;
						else
						{
							byte[] sb = (byte[]) srcValue;
							long lLen = sb.Length;
							// Example: a 16-byte source array produces a new 16-byte array holding
							// the same bytes.
							b = new byte[sb.Length];
							Array.Copy(sb, b, lLen);
						}

						//== write the clone to the destination property ==
						if (dstProperty.CanWrite)
							dstProperty.SetValue(dst, b, null);
					}
					else if (srcValue is IConvertible)
					{
						//== Base types - copy by value ==
						Type dstPropType = Nullable.GetUnderlyingType(dstProperty.PropertyType);
						// A Nullable<int> destination is converted to int. Assigning the int
						// through reflection then sets the nullable property.
						if (dstPropType == null)
							dstPropType = dstProperty.PropertyType;
						Type converterType = dstPropType;
						// Conversion follows the destination type. For example, the string "12"
						// copied into an int property becomes 12, and a value that cannot be
						// converted throws.
						object convertedDstValue = srcValue != null ? Convert.ChangeType(srcValue, converterType) : null;
						if (dstProperty.CanWrite)
							dstProperty.SetValue(dst, convertedDstValue, null);
					}
					else if (srcValue is Guid)
					{
						//== Base types - copy by value ==
						object convertedDstValue = srcValue != null ? new Guid(srcValue.ToString()) : default(Guid?);
						// A Guid is not IConvertible, so it needs its own branch. It is copied by
						// value through a round trip via its string form.
						if (dstProperty.CanWrite)
							dstProperty.SetValue(dst, convertedDstValue, null);
					}
					else if (deepCopy && srcValue != null)
					{
						//== Nested copy ==
						object targetPropertyObject = dstProperty.GetValue(dst, null);
						// The deep copy only fills an object the destination already holds. A null
						// destination sub-object is left null and nothing is created for it.
						if (targetPropertyObject != null)
							CopyProperties(srcValue, targetPropertyObject, deepCopy);
					}
				}//if
			}//foreach

		}//func CopyProperties

		//-------------------------------------------------------------------------
		/// <summary>
		/// Returns the <see cref="Version"/> for four version numbers
		/// </summary>
		/// <param name="major">Major version</param>
		/// <param name="minor">Minor version</param>
		/// <param name="build">Build number</param>
		/// <param name="revision">Revision number</param>
		/// <returns>Computed version</returns>
		public static Version GetVersion(int major, int minor, int build, int revision)
		{
			// Thin wrapper, exposed so COM callers can build a four-part Version.
			return new Version(major, minor, build, revision);
		}

		//-------------------------------------------------------------------------
		/// <summary>
		/// Gets the main application assembly.
		/// The order in which the main assembly is searched for is:
		/// 1) <see cref="Assembly.GetEntryAssembly"/>
		/// 2) <see cref="Assembly.GetCallingAssembly"/>
		/// 3) <see cref="Assembly.GetExecutingAssembly"/>
		/// </summary>
		/// <returns><see cref="Assembly"/> main application assembly.</returns>
		public static Assembly GetApplicationAssembly()
		{
			// The entry assembly is null when the process was started from unmanaged code, for
			// example through COM. In that case the calling assembly is used.
			if (Assembly.GetEntryAssembly() != null) 
				return Assembly.GetEntryAssembly();

			// This is the assembly that called GetApplicationAssembly, not the caller further up
			// the stack.
			if (Assembly.GetCallingAssembly() != null)
				return Assembly.GetCallingAssembly();

			if (Assembly.GetExecutingAssembly() != null)
				return Assembly.GetExecutingAssembly();

			throw new InvalidOperationException("Unable to get the application assembly");
		}//func GetApplicationAssembly
	
		//-------------------------------------------------------------------------
		/// <summary>
		/// Return the most informative exception message available
		/// </summary>
		/// <param name="exc">Source exception</param>
		/// <returns>The most informative available message</returns>
		public static string GetReadableMessage(Exception exc)
		{
			// A null exception gives an empty string. GetExtendedDescription gives null in the
			// same case.
			if (exc == null) 
				return string.Empty;

			if (exc is SqlException)
				return ((SqlException)exc).Message;

			return exc.Message;
		}//func GetReadableMessage

		//-------------------------------------------------------------------------
		/// <summary>
		/// Return the most informative exception details available
		/// </summary>
		/// <param name="exc">Source exception</param>
		/// <returns>The most informative available details</returns>
		public static string GetExtendedDescription(Exception exc)
		{
			// Unlike GetReadableMessage, a null exception returns null here rather than an empty
			// string.
			if (exc == null)
				return null;

			string s = string.Empty;

			//== Exception ==
			if (exc.Message == typeof(SqlException).Name)
				s += GetReadableMessage(exc) + Due_StringUtils.ReturnNewLine;
			// ToString already includes the stack trace and the inner exceptions. The sections
			// below add loader details and a separately framed inner report.
			s += exc.ToString();

			//== Special case: ReflectionTypeLoadException ==
			if (exc is ReflectionTypeLoadException)
			{
				ReflectionTypeLoadException rtloadexc = exc as ReflectionTypeLoadException;
				// The loader exceptions are the only place that names the type or dependency that
				// failed to load. ToString of the outer exception does not list them.
				if (rtloadexc != null && rtloadexc.LoaderExceptions != null)
				{
					s += Due_StringUtils.ReturnNewLine + "--------------------------------------------";
					s += Due_StringUtils.ReturnNewLine + "Approfondimenti per " + typeof(ReflectionTypeLoadException).Name + ":";
					// Entries in LoaderExceptions can be null. Calling ToString on such an entry
					// would throw.
					foreach (Exception eloop in rtloadexc.LoaderExceptions)
						s += Due_StringUtils.ReturnNewLine + "> LoaderExceptions: "
							+ Due_StringUtils.ReturnNewLine + (eloop != null ? eloop.ToString() : string.Empty)
							+ Due_StringUtils.ReturnNewLine;

					s += Due_StringUtils.ReturnNewLine + "--------------------------------------------";
				}
			}

			//== Inner exception ==
			if (exc.InnerException != null)
			{
				s += Due_StringUtils.ReturnNewLine + "++++++++++++++++++++++++++++++++++++++++++++++++++++++++++";
				s += Due_StringUtils.ReturnNewLine + "Eccezione interna di tipo " + exc.InnerException.GetType().Name + ":";
				// The recursion follows the whole inner-exception chain. Each level nests its own
				// framed block, so deep chains produce nested frames.
				s += GetExtendedDescription(exc.InnerException);
				s += Due_StringUtils.ReturnNewLine + "++++++++++++++++++++++++++++++++++++++++++++++++++++++++++";
			}

			return s;
		}

		//-------------------------------------------------------------------------
		/// <summary>
		/// Extracts object properties:
		/// - Name
		/// - Value
		/// </summary>
		/// <param name="o">Source object</param>
		/// <param name="makeHumanReadable">Highlight enumerates</param>
		/// <param name="lineHeader">Header of each property</param>
		/// <param name="lineFooter">Footer of each property</param>
		/// <returns>Object properties</returns>
		public static string GetReflectionDescription(object o, bool makeHumanReadable, string lineHeader, string lineFooter)
		{
			// Depth 1 with a start depth of 0: only top-level properties are listed, and nested
			// objects appear through their ToString.
			return GetReflectionDescription(o, makeHumanReadable, lineHeader, lineFooter, 1, 0);
		}

		//-------------------------------------------------------------------------
		/// <summary>
		/// Extracts object properties:
		/// - Name
		/// - Value
		/// </summary>
		/// <param name="o">Source object</param>
		/// <param name="makeHumanReadable">Highlight enumerates</param>
		/// <param name="lineHeader">Header of each property</param>
		/// <param name="lineFooter">Footer of each property</param>
		/// <param name="recursionMaxDepth">Max depth of inclusion of the recursion tree</param>
		/// <returns>Object properties</returns>
		public static string GetReflectionDescription(object o, bool makeHumanReadable, string lineHeader, string lineFooter, int recursionMaxDepth)
		{
			// Example: recursionMaxDepth 2 expands one level of nested objects between braces.
			// Deeper levels appear through ToString.
			return GetReflectionDescription(o, makeHumanReadable, lineHeader, lineFooter, recursionMaxDepth, 0);
		}

		//-------------------------------------------------------------------------
		/// <summary>
		/// Extracts object properties:
		/// - Name
		/// - Value
		/// </summary>
		/// <param name="o">Source object</param>
		/// <param name="makeHumanReadable">Highlight enumerates</param>
		/// <param name="lineHeader">Header of each property</param>
		/// <param name="lineFooter">Footer of each property</param>
		/// <param name="recursionMaxDepth">Max depth of inclusion of the recursion tree</param>
		/// <param name="depth">Current recursion depth (starts from 1)</param>
		/// <returns>Object properties</returns>
		static string GetReflectionDescription(object o, bool makeHumanReadable, string lineHeader, string lineFooter, int recursionMaxDepth, int depth)
		{
			// Simple values are formatted and returned before the depth is counted. They therefore
			// never use up a recursion level.
			if (o == null)
				return string.Empty;

			//== Enum ==
			if (o.GetType().IsEnum)
				return Due_StringUtils.ToString(o, string.Empty);

			//== String ==
			if (o.GetType() == typeof(string))
				return "\"" + o + "\"";

			//== Primitive types ==
			if (o.GetType().IsPrimitive)
				return Due_StringUtils.ToString(o, string.Empty);

			//== DateTime ==
			if (o.GetType() == typeof(DateTime))
				return Due_StringUtils.ToString(o, string.Empty);

			//== TimeSpan ==
			if (o.GetType() == typeof(TimeSpan))
				return Due_StringUtils.ToString(o, string.Empty);

			//== Recursion depth count ==
			depth++;

			// The depth has already been increased. The first call compares recursionMaxDepth
			// against 1 when deciding whether to descend into properties.
			StringBuilder sb = new StringBuilder();
			PropertyInfo[] propArray = o.GetType().GetProperties();
			// Each property is written as header, name, separator, value, footer. Human-readable
			// mode splits the camel-cased name into words and puts spaces around "=".
			foreach (PropertyInfo p in propArray)
			{
				sb.Append(lineHeader);
				if (makeHumanReadable)
				{
					sb.Append(Due_StringUtils.FromCamelCasingToPhrase(p.Name));
					sb.Append(" = ");
				}
				else
				{
					sb.Append(p.Name);
					sb.Append("=");
				}

				// Getters that throw are caught here, as are indexed properties, which cannot be
				// read with a null index. The listing continues with a marker instead of aborting.
				try
				{
					object tempObj = p.GetValue(o, null);

					//== Enum ==
					if (tempObj != null && tempObj.GetType().IsEnum)
						sb.Append(Due_StringUtils.ToString(tempObj, string.Empty));

					//== String ==
					else if (tempObj is string)
						sb.Append("\"" + tempObj + "\"");

					//== Primitive types ==
					else if (tempObj != null && tempObj.GetType().IsPrimitive)
						sb.Append(Due_StringUtils.ToString(tempObj, string.Empty));

					//== Descend recursive ==
					else if (recursionMaxDepth > depth)
					{
						// A null property value that reaches this branch prints as empty braces,
						// because the recursive call returns an empty string.
						sb.Append("{");
						sb.Append(lineFooter);
						sb.Append(GetReflectionDescription(tempObj, makeHumanReadable, lineHeader, lineFooter, recursionMaxDepth, depth));
						sb.Append(lineFooter);
						sb.Append("}");
					}//if recursion is allowed

					//== Recursion not allowed ==
					else
						sb.Append(Due_StringUtils.ToString(tempObj, string.Empty));
				} 
				catch (Exception e)
				{
					// Logged at Info level only, so inspection failures do not show as errors in
					// the log.
					_log.Info("GetReflectionDescription: Property inspection failed for " + p.Name, e);
					sb.Append("[INSPECTION FAILED]");
				}

				sb.Append(lineFooter);
			}//foreach
			return sb.ToString();
		}//func GetReflectionDescription

		//-------------------------------------------------------------------------
		/// <summary>
		/// Computes no more than two digits precision numbers to compare with last
		/// executed installer version
		/// </summary>
		/// <param name="a">Target assembly to inspect</param>
		/// <returns>The version to execute to upgrade to the target version</returns>
		public static Version SetLastExecutedVersion(Assembly a)
		{
			// Records the assembly's version in its history file and returns that version.
			if (a == null)
				throw new ArgumentNullException("Cannot set the last executed version for a null assembly");

			Version currentVersion = a.GetName().Version;
			// The history is read first. A malformed line in the file throws FormatException
			// before anything is written.
			List<Version> versions = GetExecutedVersionsHistory(a);

			//== No version has been yet executed ==
			if (versions == null)
			{
				versions = new List<Version>();
			}

			//== Version executed, but version history determine if it was an update entry ==
			bool write = false;
			if (versions.Count > 0)
			{
				// Version overloads !=, so this is a value comparison. The file is rewritten only
				// when the version differs from the last recorded entry, so repeated runs of the
				// same version add no lines.
				if (versions[versions.Count - 1] != currentVersion)
				{
					versions.Add(currentVersion);
					write = true;
				}
			}//version history not empty
			else
			{
				versions.Add(currentVersion);
				write = true;
			}//version history empty

			//== Write version history ==
			if (write)
			{
				StringBuilder sb = new StringBuilder();
				foreach (Version v in versions)
				{
					// AppendLine uses Environment.NewLine ("\r\n" on Windows, "\n" under Mono on
					// Linux); GetExecutedVersionsHistory splits on both.
					sb.AppendLine(v.ToString());
				}//foreach

				// The whole file is rewritten, not appended to. It must be writable next to the
				// assembly.
				File.WriteAllText(GetVersionsHistoryFilePath(a), sb.ToString());
			}//if: writer

			return currentVersion;
		}//func SetLastExecutedVersion

		//-------------------------------------------------------------------------
		/// <summary>
		/// Checks whether <paramref name="a"/> is the last executed assembly.
		/// </summary>
		/// <param name="a">Assembly to check</param>
		/// <returns>True if the assembly version is the last one in the version history</returns>
		public static bool IsLastExecutedVersion(Assembly a)
		{
			if (a == null)
				throw new ArgumentNullException("Cannot check the last executed version for a null assembly");

			List<Version> versions = GetExecutedVersionsHistory(a);
			if (versions == null || versions.Count == 0)
			{
				//== No version history found ==
				return false;
			}
			else
			{
				Version latestVersion = versions[versions.Count - 1];
				// Value comparison through the Version == operator. A missing or empty history
				// always counts as not the last one.
				return latestVersion == a.GetName().Version;
			}
		}//func IsLastExecutedVersion

		//-------------------------------------------------------------------------
		/// <summary>
		/// Returns the last executed <see cref="Version"/> of an assembly
		/// </summary>
		/// <param name="a">Target assembly</param>
		/// <returns>Last executed <see cref="Version"/> or null if no version was ever executed</returns>
		public static Version GetLastExecutedVersion(Assembly a)
		{
			if (a == null)
				throw new ArgumentNullException("Cannot get the last executed version for a null assembly");

			List<Version> versions = GetExecutedVersionsHistory(a);
			if (versions == null || versions.Count == 0)
			{
				//== No version was previously executed ==
				return null;
			}
			else
			{
				//== Return last version from version history ==
				Version latestVersion = versions[versions.Count - 1];
				// The last line of the file is treated as the most recent run. Order in the file
				// is the order of execution.
				return latestVersion;
			}
		}//func GetLastExecutedVersion

		//-------------------------------------------------------------------------
		/// <summary>
		/// Gets versions history log of an assembly
		/// </summary>
		/// <param name="a">Target assembly</param>
		/// <returns>Versions history log</returns>
		public static List<Version> GetExecutedVersionsHistory(Assembly a)
		{
			if (a == null)
				throw new ArgumentNullException("Cannot get the list of executed versions for a null assembly");

			List<Version> versions = new List<Version>();
			string verFile = GetVersionsHistoryFilePath(a);
			// A missing file means an empty history. It is not an error.
			if (!File.Exists(verFile))
			{
				//== No version history found ==
				return versions;
			}//if not exists

			//== Extract version history ==
			string[] lines = File.ReadAllText(verFile).Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string lineLoop in lines)
			{
				// Lines must be parseable versions. Empty lines are dropped by the split, but any
				// other text throws.
				versions.Add(new Version(lineLoop));
			}

			return versions;
		}//func GetExecutedVersionsHistory

		//-------------------------------------------------------------------------
		/// <summary>
		/// Returns the installer versions history file path
		/// </summary>
		/// <param name="a">Target assembly</param>
		/// <returns>Full versions history log path for the specified assembly</returns>
		public static string GetVersionsHistoryFilePath(Assembly a)
		{
			if (a == null)
				throw new ArgumentNullException("Cannot get the list of executed versions file name for a null assembly");

			// Example: C:\App\Setup.exe gives C:\App\Setup.exe.VersionsHistory.txt, stored beside
			// the assembly.
			return a.Location + ".VersionsHistory.txt";
		}//func GetVersionsHistoryFilePath
	
	}//class Due_ReflectionUtils

}//ns Due.Utils
