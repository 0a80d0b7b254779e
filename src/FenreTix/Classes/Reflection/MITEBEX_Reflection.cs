
/*
 * Provides reflection helpers: event data that carries an Assembly, an exception type for
 * reflection errors, and a static class that names, lists and parses enum values by reading an
 * enum type's public static fields. The enum helpers first check that the type's direct base is
 * System.Enum, and otherwise throw the project's argument exception with a numeric code.
 * IsDefined, GetUnderlyingType and ToObject pass straight through to System.Enum.
 */
using System;
using System.Reflection;

namespace FenreTix.Classes.Reflection
{
    #region EVENTS

    /// <summary>
    /// Hands a single Assembly to handlers through TargetAssembly; it is set once in the
    /// constructor and has no setter.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_DynamicAssembliesCacheEventArgs : EventArgs
    {
        private Assembly assembly = null;

        public MITEBEX_DynamicAssembliesCacheEventArgs(Assembly a)
            : base()
        {
            assembly = a;
        }

        public Assembly TargetAssembly
        {
            get { return this.assembly; }
        }

    }

    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_ReflectionException : System.Exception
    {
        public MITEBEX_ReflectionException() : base()
        {
        }

        public MITEBEX_ReflectionException(string message) : base(message)
        {
        }

        public MITEBEX_ReflectionException(string message, Exception inner)
            : base(message, inner)
        {
        }

    }

    #endregion

    #region ENUM

    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class MITEBEX_UtilsEnum
    {
        /// <summary>
        /// Converts each field's value to the runtime type of value, then returns the name of the
        /// first field whose converted value equals it, or null when none match. For example, with
        /// the int 2 and a member whose value is 2, the constant converts to the int 2 and Equals
        /// succeeds.
        /// </summary>
        public static string GetName(System.Type enumType, object value)
        {

            // Only types whose immediate base type is System.Enum pass; any other type falls
            // through to the exception with code 741.
            if (enumType.BaseType == System.Type.GetType("System.Enum"))
            {
                System.Reflection.FieldInfo[] fieldInfos = enumType.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                foreach (System.Reflection.FieldInfo fieldInfo in fieldInfos)
                {
                    object v = 0x0;
                    try
                    {
                        // A null value fails here on GetType and, like any conversion failure, is
                        // rethrown as code 740.
                        v = Convert.ChangeType(fieldInfo.GetValue(null), value.GetType());
                    }
                    catch (Exception ex)
                    {
                        throw new FenreTix.Classes.Utils.MITEBEX_ArgumentException(740, "Unable to convert", ex);
                    }

                    if (v.Equals(value) == true)
                        return fieldInfo.Name;
                }

                return null;
            }

            throw new FenreTix.Classes.Utils.MITEBEX_ArgumentException(741, "enumType parameter is not an System.Enum");
        }

        /// <summary>
        /// Returns one name for each public static field, in the order GetFields supplies them.
        /// </summary>
        public static string[] GetNames(System.Type enumType)
        {
            if (enumType.BaseType == System.Type.GetType("System.Enum"))
            {
                System.Reflection.FieldInfo[] fieldInfos = enumType.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);

                string[] result = new string[fieldInfos.Length];
                for (int i = 0; i < fieldInfos.Length; i++)
                {
                    result[i] = fieldInfos[i].Name;
                }
                return result;
            }

            throw new FenreTix.Classes.Utils.MITEBEX_ArgumentException(742, "enumType parameter is not an System.Enum");
        }

        public static System.Type GetUnderlyingType(System.Type enumType)
        {
            return System.Enum.GetUnderlyingType(enumType);
        }

        public static System.Enum[] GetValues(System.Type enumType)
        {
            if (enumType.BaseType == System.Type.GetType("System.Enum"))
            {
                System.Reflection.FieldInfo[] fieldInfos = enumType.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);

                Enum[] result = new Enum[fieldInfos.Length];
                for (int i = 0; i < fieldInfos.Length; i++)
                {
                    result[i] = (System.Enum)fieldInfos[i].GetValue(null);
                }
                return result;
            }

            throw new FenreTix.Classes.Utils.MITEBEX_ArgumentException(743, "enumType parameter is not an System.Enum");
        }

        public static bool IsDefined(System.Type enumType, object value)
        {
            return System.Enum.IsDefined(enumType, value);
        }

        public static object Parse(System.Type enumType, string value)
        {
            return FenreTix.Classes.Reflection.MITEBEX_UtilsEnum.Parse(enumType, value, false);
        }

        /// <summary>
        /// Accepts a comma-separated list of member names or numbers and adds their values into one
        /// long. For flags Read=1 and Write=2, "Read, Write" becomes "Read,Write", giving 1 + 2 =
        /// 3.
        /// </summary>
        public static object Parse(System.Type enumType, string value, bool ignoreCase)
        {
            // TrimEnd removes only space characters, so all-space input is rejected with code 744
            // while other whitespace passes.
            if (value.TrimEnd(' ') == string.Empty)
            {
                throw new FenreTix.Classes.Utils.MITEBEX_ArgumentException(744, "value is either an empty String (\"\") or only contains white space.");
            }

            if (enumType.BaseType == System.Type.GetType("System.Enum"))
            {
                // Stripping every space lets names sit beside commas; empty pieces from doubled or
                // trailing commas are skipped below.
                string[] names = value.Replace(" ", string.Empty).Split(new Char[] { ',' });
                long ret = 0x0;
                foreach (string name in names)
                {
                    if (name != string.Empty)
                    {
                        try
                        {
                            // For an unknown name GetField returns null, so GetValue throws and
                            // control moves to the numeric fallback.
                            if (ignoreCase == true)
                                ret += (long)Convert.ChangeType(enumType.GetField(name, BindingFlags.IgnoreCase | BindingFlags.Static | BindingFlags.Public).GetValue(null), (ret.GetType()));
                            else
                                ret += (long)Convert.ChangeType(enumType.GetField(name, BindingFlags.Static | BindingFlags.Public).GetValue(null), (ret.GetType()));

                        }
                        catch
                        {
                            try
                            {
                                // The piece is read as a number of the underlying type, so "4"
                                // adds 4; if this also fails, the parse throws code 745.
                                ret += (long)Convert.ChangeType(System.Enum.ToObject(enumType, Convert.ChangeType(name, System.Enum.GetUnderlyingType(enumType))), typeof(long));
                            }
                            catch
                            {
                                throw new FenreTix.Classes.Utils.MITEBEX_ArgumentException(745, "value is a name, but not one of the named constants defined for the enumeration.");
                            }
                        }
                    }
                }

                // Converts the summed long back to the enum type, even when the sum matches no
                // single named constant.
                return System.Enum.ToObject(enumType, ret);
            }

            throw new FenreTix.Classes.Utils.MITEBEX_ArgumentException(746, "enumType parameter is not an System.Enum");
        }

        public static object ToObject(System.Type enumType, object value)
        {
            return System.Enum.ToObject(enumType, value);
        }
    }

    #endregion

}
