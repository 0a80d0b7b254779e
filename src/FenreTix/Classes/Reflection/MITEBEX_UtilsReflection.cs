/*
 * Static reflection helpers. They test type ancestry by combining equality, class inheritance and
 * interface lookup by full name, list properties including those of inherited interfaces, search
 * every DLL in a folder for the first other type deriving from a base, match constructor
 * signatures, describe members and enum values from resources or attributes, and copy matching
 * properties. IsTypeDerivedFromType is the shared core of the instance checks and the implementor
 * search, and GetDescription feeds the enum data-source and index helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using FenreTix.Classes.Utils;
using System.Reflection;
using log4net;
using System.ComponentModel;
using System.Resources;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Reflection
{
    /// <summary>
    /// Utils collection for .Net Reflection
    /// </summary>
    [ComVisible(true)]
    public static class MITEBEX_UtilsReflection
    {
        /// <summary>
        /// Used only by GetDescription(MemberInfo), to log failed resource lookups as warnings.
        /// </summary>
        private static ILog _log = LogManager.GetLogger(typeof(MITEBEX_UtilsReflection));

        /// <summary>
        /// Returns true at the first listed type accepted by IsTypeDerivedFromType. A null entry
        /// counts as no match, and an empty list gives false.
        /// </summary>
        public static bool IsInstanceDerivedFromAtLeastOneOfTypes(object obj, IEnumerable<Type> types)
        {

            if (obj == null)
            {
                return false;
            }

            if (types == null)
            {
                return false;
            }

            // The runtime type is tested, so an object held through a base-class reference is
            // checked as its actual subclass.
            Type objClass = obj.GetType();
            foreach (Type currPadre in types)
            {
                if (IsTypeDerivedFromType(objClass, currPadre))
                {
                    return true;
                }
            }

            return false;
      }


      /// <summary>
      /// Proxy to IsTypeDerivedFromType
      /// </summary>
      /// <param name="istanza"></param>
      /// <param name="tipo"></param>
      /// <returns></returns>
      public static bool IsInstanceDerivedFromType(this object istanza, Type tipo)
      {
         if (istanza == null)
         {
            return false;
         }

         if (tipo == null)
         {
            return false;
         }

         // Null instance or null type yields false rather than an exception.
         return IsTypeDerivedFromType(istanza.GetType(), tipo);
      }


      /// <summary>
      /// Check if a specified Type inherits from another Type
      /// </summary>
      /// <param name="tipoFiglio">The child Type</param>
      /// <param name="tipoPadre">The parent Type</param>
      /// <returns></returns>
      public static bool IsTypeDerivedFromType(this Type tipoFiglio, Type tipoPadre)
      {
         if (tipoFiglio == null)
         {
            return false;
         }

         if (tipoPadre == null)
         {
            return false;
         }

         // Identity counts as derivation, so a type passed as its own parent gives true;
         // FindImplementorClassInAssembly excludes this case itself.
         if (tipoFiglio == tipoPadre)
         {
            return true;
         }

         // IsSubclassOf follows only the base-class chain and is false for interfaces, which is
         // why the interface lookup by name follows.
         if (tipoFiglio.IsSubclassOf(tipoPadre))
         {
            return true;
         }

         // Last chance: check if the parent is an interface, and if the child implements it
         if (typeInheritsFromInterface(tipoFiglio, tipoPadre.FullName))
         {
            return true;
         }

         return false;
      }

      /// <summary>
      /// Check if a given interface fullname is inherited from a given type.
      /// <para>
      /// <i>Note that this methods doesn't consider Generic Interfaces, due to reflection's internal bug.
      /// For more information see:
      /// <href>http://stackoverflow.com/a/15595740</href>
      /// </i>
      /// </para>
      /// </summary>
      /// <param name="t">Type to check [for example: typeof(MyClass)]</param>
      /// <param name="interfaceFullName">interface full name to check</param>
      /// <returns>true if the type acually inherits the given interface</returns>
      public static bool typeInheritsFromInterface(Type t, Type interfaceFullName)
      {
         if (t == null)
         {
            return false;
         }

         if (interfaceFullName == null)
         {
            return false;
         }

         // Matching is by FullName string, not by type identity, so an interface with the same
         // full name loaded from another assembly also matches.
         return typeInheritsFromInterface(t, interfaceFullName.FullName);
      }

      /// <summary>
      /// Check if a given interface fullname is inherited from a given type.
      /// <para>
      /// <i>Note that this methods doesn't consider Generic Interfaces, due to reflection's internal bug.
      /// For more information see:
      /// <href>http://stackoverflow.com/a/15595740</href>
      /// </i>
      /// </para>
      /// </summary>
      /// <param name="t">Type to check [for example: typeof(MyClass)]</param>
      /// <param name="interfaceFullName">interface full name to check</param>
      /// <returns>true if the type acually inherits the interface with the given name</returns>
      public static bool typeInheritsFromInterface(Type t, string interfaceFullName)
      {
         // True exactly when getInterfaceFromType finds a match, so a null type or an empty name
         // gives false through that method's guards.
         if (getInterfaceFromType(t, interfaceFullName) == null)
         {
            return false;
         }

         return true;
      }

      public static Type getInterfaceFromType(Type t, string interfaceFullName)
      {
         if (t == null)
         {
            return null;
         }

         if (String.IsNullOrEmpty(interfaceFullName))
         {
            return null;
         }

         // GetInterfaces includes interfaces inherited through base classes and other interfaces,
         // so indirect implementation also matches, and the first interface with an equal full
         // name is returned.
         foreach (Type currInterface in t.GetInterfaces())
         {
            if (currInterface.FullName == interfaceFullName)
            {
               return currInterface;
            }

         }

         return null;
      }


      public static PropertyInfo[] GetProperties(Type tt)
      {
         if (tt == null)
         {
            throw new MITEBEX_ArgumentNullException(1204, "tt", "Cannot get the list of properties for a null type");
         }

         // On an interface, Type.GetProperties omits members of the interfaces it extends. So the
         // interface and all its ancestors are scanned together, the interface first, so its own
         // declarations win duplicate checks.
         if (tt.IsInterface)
         {
            Type[] typeInterfaces = tt.GetInterfaces();
            List<Type> interfacesToscan = new List<Type>();
            interfacesToscan.Add(tt);
            interfacesToscan.AddRange(typeInterfaces);
            return GetInterfacesProperties(interfacesToscan).ToArray();
         }
         else
         {
            // For a class, FlattenHierarchy with Public and Instance returns public instance
            // properties, inherited ones included.
            return tt.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy);
         }

      }

      /// <summary>
      /// Merges public instance properties type by type and skips one when an earlier kept property
      /// has the same name, property type, CanRead and CanWrite. Example: two interfaces both
      /// declaring string Name { get; } yield one Name; if the second also had a setter, both would
      /// be kept because CanWrite differs.
      /// </summary>
      public static List<PropertyInfo> GetInterfacesProperties(IEnumerable<Type> interfaces)
      {
         List<PropertyInfo> temp = new List<PropertyInfo>();
         foreach (Type currType in interfaces)
         {
            foreach (PropertyInfo currProp in currType.GetProperties(
                                                 BindingFlags.Instance | 
                                                 BindingFlags.Public | 
                                                 BindingFlags.FlattenHierarchy))
            {
               bool exists = false;
               // A linear scan of the kept list, so the cost grows quadratically with the number
               // of properties.
               foreach (PropertyInfo currTempProperty in temp)
               {
                  if (currTempProperty.PropertyType == currProp.PropertyType
                        && currTempProperty.Name == currProp.Name
                        && currTempProperty.CanRead == currProp.CanRead
                        && currTempProperty.CanWrite == currProp.CanWrite)
                  {
                     exists = true;
                     break;
                  }
               }

               if (!exists)
               {
                  temp.Add(currProp);
               }
            }
         }

         return temp;
      }


      /// <summary>
      /// Only *.dll files directly inside folderName are searched. Any failure, a missing folder
      /// included, is wrapped in MITEBEX_ReflectionException naming the folder.
      /// </summary>
      public static Type FindImplementorClassInAssemblyFolder(string folderName, Type baseClassType)
      {
         try
         {
            DirectoryInfo di = new DirectoryInfo(folderName);
            return FindImplementorClassInFilesList(di.GetFiles("*.dll"), baseClassType);
         }
         catch (Exception xc)
         {
            throw new MITEBEX_ReflectionException("Unable to find a implementor implementor in the given folder name: " + folderName, xc);
         }
      }

      /// <summary>
      /// Returns the first file's match in array order, or null when no file has one. A file that
      /// fails to load makes the exception leave the loop, so later files are not tried, and by the
      /// folder level the original error sits under three nested MITEBEX_ReflectionException
      /// layers, which Describe can flatten.
      /// </summary>
      public static Type FindImplementorClassInFilesList(FileInfo[] files, Type baseClassType)
      {
         try
         {
            foreach (FileInfo fi in files)
            {
               Type temp = FindImplementorClassInFile(fi, baseClassType);
               if (temp != null)
               {
                  return temp;
               }
            }

            return null;

         }
         catch (Exception xc)
         {
            throw new MITEBEX_ReflectionException("Unable to find a implementor implementor in the given files list", xc);
         }
      }


      public static Type FindImplementorClassInFile(FileInfo fi, Type baseClassType)
      {
         return FindImplementorClassInFile(fi.FullName, baseClassType);
      }

      public static Type FindImplementorClassInFile(string fileName, Type baseClassType)
      {
         try
         {
            // LoadFrom loads the file into the running application domain, where the assembly
            // stays after the search.
            return FindImplementorClassInAssembly(Assembly.LoadFrom(fileName), baseClassType);
         }
         catch (Exception xc)
         {
            throw new MITEBEX_ReflectionException("Unable to find a implementor implementor in the give file: " + fileName, xc);
         }
      }

      /// <summary>
      /// Scans GetTypes and returns the first type other than baseClassType that
      /// IsTypeDerivedFromType accepts, abstract or not. A ReflectionTypeLoadException from
      /// GetTypes is wrapped like any other failure.
      /// </summary>
      public static Type FindImplementorClassInAssembly(Assembly appoAss, Type baseClassType)
      {
         try
         {
            Type[] types = appoAss.GetTypes();
            foreach (Type currType in types)
            {
               // Without the inequality test, an assembly that defines baseClassType could return
               // the base type itself.
               if (currType != baseClassType && IsTypeDerivedFromType(currType, baseClassType))
               {
                  return currType;
               }
            }

            return null;
         }
         catch (Exception xc)
         {
            throw new MITEBEX_ReflectionException("Unable to find a implementor implementor in the given Assembly: " + appoAss.FullName, xc);
         }
      }


      /// <summary>
      /// Defaults to public instance constructors.
      /// </summary>
      public static List<KeyValuePair<ConstructorInfo, ConstructorInfo>> FindIdenticalConstructors(Type t1, Type t2)
      {
          return FindIdenticalConstructors(t1, t2, BindingFlags.Instance | BindingFlags.Public);
      }

      /// <summary>
      /// Returns every pair of a t1 constructor and a t2 constructor whose parameter types match
      /// position by position; parameter names are ignored. Example: t1 (string) and (string,int)
      /// against t2 (string,int) and (int,string) gives the single pair of the two (string,int)
      /// constructors.
      /// </summary>
      public static List<KeyValuePair<ConstructorInfo, ConstructorInfo>> FindIdenticalConstructors(Type t1, Type t2, BindingFlags bf)
      {
          if (t1 == null)
          {
              throw new MITEBEX_ArgumentNullException(747, "t1", "Unable to compare constructors of null type references");
          }
          if (t2 == null)
          {
              throw new MITEBEX_ArgumentNullException(748, "t2", "Unable to compare constructors of null type references");
          }
          List<KeyValuePair<ConstructorInfo, ConstructorInfo>> blackList = new List<KeyValuePair<ConstructorInfo, ConstructorInfo>>();
          ConstructorInfo[] constructorsToScan = t1.GetConstructors(bf);
          ConstructorInfo[] declaringConstructors = t2.GetConstructors(bf);
          foreach (ConstructorInfo currConstructorToScan in constructorsToScan)
          {
              foreach (ConstructorInfo currDeclaringConstructor in declaringConstructors)
              {
                  // Compare the lengths
                  ParameterInfo[] paramsToScan = currConstructorToScan.GetParameters();
                  ParameterInfo[] declaringParams = currDeclaringConstructor.GetParameters();

                  // Two parameterless constructors pass this check, skip the loop and count as
                  // identical.
                  if (paramsToScan.Length == declaringParams.Length)
                  {
                      // Compare the params' types
                      bool identicalParams = true;
                      for (int jj = 0; jj < paramsToScan.Length; jj++)
                      {
                          ParameterInfo toScanParam = paramsToScan[jj];
                          ParameterInfo declaringParam = declaringParams[jj];

                          Type toScanParamType = toScanParam.ParameterType;
                          Type declaringParamType = declaringParam.ParameterType;

                          // Exact type equality: a derived parameter type does not match its base,
                          // and a ref parameter's by-ref type does not match the plain type.
                          if (!toScanParamType.Equals(declaringParamType))
                          {
                              identicalParams = false;
                              break;
                          }
                      }

                      if (identicalParams)
                      {
                          KeyValuePair<ConstructorInfo, ConstructorInfo> tempCouple = new KeyValuePair<ConstructorInfo, ConstructorInfo>(
                                               currConstructorToScan, currDeclaringConstructor);
                          blackList.Add(tempCouple);
                      }
                  }
              }
          }

          return blackList;
    }


    public static bool TypesHasIdenticalConstructors(Type t1, Type t2)
    {
        return TypesHasIdenticalConstructors(t1, t2, BindingFlags.Instance | BindingFlags.Public);
    }

    /// <summary>
    /// True when at least one pair exists, so passing the same type twice gives true whenever it
    /// has any constructor matching bf.
    /// </summary>
    public static bool TypesHasIdenticalConstructors(Type t1, Type t2, BindingFlags bf)
    {
        if (FindIdenticalConstructors(t1, t2, bf).Count > 0)
        {
            return true;
        }

        return false;
    }


      public static string GetDescription(Enum value)
      {
         return GetDescription(GetEnumField(value));
      }

      public static FieldInfo GetEnumField(Enum value)
      {
         // The field is found by value.ToString(), so only a value equal to a single defined
         // member resolves to a field.
         return value.GetType().GetField(value.ToString());
      }

      public static string GetResourcesRoot(Assembly asm)
      {
         if (asm == null)
         {
            return null;
         }

         // Example: an assembly named Foo.Core gives the resource base name "Foo.Core.Resources";
         // a null assembly gives null.
         return asm.GetName().Name + ".Resources";
      }
      /// <summary>
      /// Gets a resourced-translated description for the given <see cref="MemberInfo"/>.
      /// If the given member contains a <see cref="DescriptionAttribute"/>, this method
      /// tries to use it like a resources key, searching in the assembly that owns the
      /// declaring type the <see cref="MemberInfo"/>.
      /// If no translation is found, the method will take the element within the <see cref="DescriptionAttribute"/>
      /// </summary>
      /// <param name="fi"></param>
      /// <returns></returns>
      public static string GetDescription(MemberInfo fi)
      {
         // Lookup order: resource string, then DescriptionAttribute text, then the member name.
         try
         {
            string nomeFile = GetResourcesRoot(fi.DeclaringType.Assembly);
            Assembly asm = fi.DeclaringType.Assembly;
            ResourceManager rm = new ResourceManager(nomeFile, asm);

            // The key joins the declaring type's short name and the member name, e.g. member Red
            // of enum Color gives "Color_Red", so same-named types in different namespaces of one
            // assembly share keys.
            string chiave = string.Format("{0}_{1}", fi.DeclaringType.Name, fi.Name);
            string translated = rm.GetString(chiave);
            if (translated != null)
            {
               return translated;
            }
         }
         catch (Exception xc)
         {
            // Any failure here, such as a missing resource set, is only logged, and the method
            // falls back to the attribute or name.
            _log.Warn(xc);
         }

         DescriptionAttribute da = GetAttribute<DescriptionAttribute>(fi);

         if (da != null)
         {
            return da.Description;
         }
         return fi.Name;
      }

      /// <summary>
      /// Parameters skip resource lookup: only a DescriptionAttribute, or else the parameter name.
      /// </summary>
      public static string GetDescription(ParameterInfo fi)
      {
         DescriptionAttribute da = GetAttribute<DescriptionAttribute>(fi);

         if (da != null)
         {
            return da.Description;
         }
         return fi.Name;
      }

      public static T GetAttribute<T>(ParameterInfo fi) where T : Attribute
      {
         T[] attributes = ((T[])fi.GetCustomAttributes(typeof(T), false));
         if (attributes.Length == 0)
         {
            return default(T);
         }

         return attributes[0];
      }

      /// <summary>
      /// Considers only attributes declared directly on the member (inherit false), takes the first
      /// when several are applied, and returns null when none are.
      /// </summary>
      public static T GetAttribute<T>(MemberInfo fi) where T : Attribute
      {
         T[] attributes = ((T[])fi.GetCustomAttributes(typeof(T), false));
         if (attributes.Length == 0)
         {
            return default(T);
         }

         return attributes[0];
      }

      public static T[] GetAttributes<T>(MemberInfo fi) where T : Attribute
      {
         // An empty array when no attribute of T is applied, again ignoring inherited ones.
         return ((T[])fi.GetCustomAttributes(typeof(T), false));
      }
      /// <summary>
      /// Copies all the properties from a given object to another
      /// </summary>
      /// <param name="src"></param>
      /// <param name="dst"></param>
      public static void CopyPropertiesTo(object src, object dst)
      {
         if (src == null)
         {
            throw new MITEBEX_ArgumentNullException(50353567333, "src", "Cannot copy properties from a null source");
         }

         if (dst == null)
         {
            throw new MITEBEX_ArgumentNullException(93245853421, "dst", "Cannot copy properties to a null source");
         }

         PropertyInfo[] sourcePropertiesList = GetProperties(src.GetType());
         PropertyInfo[] destPropertiesList = GetProperties(dst.GetType());

         // Each source property feeds every destination property with the same name and exactly
         // the same type, if the source is readable and the destination writable; unmatched
         // properties stay untouched. Example: src int Age, string Name and dst long Age, string
         // Name copy only Name.
         foreach(PropertyInfo currSourceProp in sourcePropertiesList)
         {
            foreach (PropertyInfo currDestProp in destPropertiesList)
            {
               if ((currSourceProp.Name == currDestProp.Name) &&
                    (currSourceProp.PropertyType == currDestProp.PropertyType) &&
                    (currSourceProp.CanRead) &&
                    (currDestProp.CanWrite))
               {


                  // An exception thrown by a getter or setter propagates, wrapped by reflection in
                  // TargetInvocationException.
                  currDestProp.SetValue(dst, currSourceProp.GetValue(src, null), null);
               }
            }
         }
      }

      /// <summary>
      /// Generates a Specific and immediate human readable description for the given exception
      /// </summary>
      /// <param name="exc"></param>
      /// <returns></returns>
      public static string Describe(Exception exc)
      {
         if (exc == null)
         {
            return string.Empty;
         }
         // Messages are joined outermost first, one per line: "Load failed" with inner "File
         // missing" gives "Load failed", NewLine, "File missing", recursing through the whole
         // inner chain.
         string description = exc.Message;

         if (exc.InnerException != null)
         {
            description += Environment.NewLine + Describe(exc.InnerException);
         }
         return description;
      }

      /// <summary>
      /// Returns the index of an Enum Value in the list (using its resourced mapping description)
      /// </summary>
      /// <typeparam name="T">enum type</typeparam>
      /// <param name="value">input value</param>
      /// <returns>(default) -1 if does not exist else value 0 to n</returns>
      public static int GetEnumValueIndex<T>(T value) where T : new()
      {
         Type generatedEnumType = typeof(T);
         // Only types whose direct base is System.Enum pass; the new() constraint alone would
         // admit any struct.
         if (generatedEnumType.BaseType != typeof(Enum))
         {
            throw new ArgumentException("Type T must inherit from System.Enum.");
         }

         // This trick binds an Object Enum list to the translation of every Enum item
         SortedList<string, string> dataSource = GetEnumDataSource<T>();

         string[] enumItems = Enum.GetNames(generatedEnumType);

         int counter = 0;
         // The data source is ordered by description, so the index is the position in description
         // order, not the declaration order or numeric value. Example: enum {B, A} described
         // "Zeta" and "Alpha" gives A index 0 and B index 1.
         foreach (KeyValuePair<string, string> currentMapping in dataSource)
         {
            // Compares the value's string form with member names, which are the data source
            // values; when no name matches, the loop ends and -1 is returned.
            if (MITEBEX_Utils.SafeCastToString(value) == currentMapping.Value)
            {
               return counter;
            }
            counter++;
         }

         return -1;
      }

      /// <summary>
      /// Builds pairs of description and member name for every member of T, kept sorted by
      /// description in the SortedList.
      /// </summary>
      public static SortedList<string, string> GetEnumDataSource<T>() where T : new()
      {
         Type generatedEnumType = typeof(T);
         if (generatedEnumType.BaseType != typeof(Enum))
         {
            throw new ArgumentException("Type T must inherit from System.Enum.");
         }

         // This trick binds an Object Enum list to the translation of every Enum item
         SortedList<string, string> dataSource = new SortedList<string, string>();
         string[] enumItems = Enum.GetNames(generatedEnumType);
         foreach (string currEnumItem in enumItems)
         {
            // The value is the member name itself.
            string value = enumItems[Array.IndexOf(enumItems, currEnumItem)];
            // The key is the member's description from GetDescription(Enum); two members with the
            // same description make SortedList.Add throw ArgumentException.
            string key = GetDescription((Enum)Enum.Parse(generatedEnumType, enumItems[Array.IndexOf(enumItems, currEnumItem)]));
            dataSource.Add(key, value);
         }

         return dataSource;
      }
   }
}
