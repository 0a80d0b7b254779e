/*
 * Looks up localized strings, icons, images and objects embedded in one assembly, for a culture
 * the caller can change. The constructor first takes the current UI culture, then builds a
 * ResourceManager for the assembly, because the assembly check in CanUseAssembly needs that
 * culture to find a resource set. Resources are looked up under the base name "<assembly
 * name>.AppRes.local". Each Get method logs any lookup exception and then returns null, an empty
 * string or the caller's default instead of throwing.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Globalization;
using System.Runtime.InteropServices;

using log4net;

namespace FenreTix.Classes.Globalization
{
  [ComVisible(true)]
  public class MITEBEX_LocaleManager : MITEBEX_ILocaleManager
  {
    /// <summary>
    /// This culture is passed to every lookup. It starts as the thread's current UI culture and can
    /// be changed through SetCurrentCulture.
    /// </summary>
    private CultureInfo currentCultureInfo;
    private System.Resources.ResourceManager resManager;
    /// <summary>
    /// Assigned only inside GetNewResourceManagerForAssembly, so it stays null until a resource
    /// manager has been built.
    /// </summary>
    private System.Reflection.Assembly sourceAssembly;
    private static ILog _log = LogManager.GetLogger(typeof(MITEBEX_LocaleManager));

    public MITEBEX_LocaleManager(System.Reflection.Assembly asm)
    {
      try
      {
        // The culture must be set before the assembly is checked, because the check looks up the
        // resource set for this culture.
        this.SetDefaultCurrentUICulture();
        this.SetResourceManagerForAssembly(asm);
      }
      catch(Exception x)
      {
        _log.Error("MITEBEX_LocaleManager", x);
        // Construction errors are logged and then rethrown, so a manager is never returned without
        // a resource manager.
        throw x;
      }
    }
    #region MITEBEX_ILocaleManager Members

    public string CurrentCultureNativeName
    {
      get
      {
        return this.currentCultureInfo.NativeName;
      }
    }

    public Assembly SourceAssembly
    {
      get
      {
        return this.sourceAssembly;
      }
    }
    public string CurrentCultureName
    {
      get
      {
        return this.currentCultureInfo.Name;
      }
    }
    
    /// <summary>
    /// A null culture is rejected by returning false and leaves the current culture as it was. A
    /// non-null culture is accepted without checking that the assembly has resources for it.
    /// ResourceManager then falls back to parent cultures during lookups.
    /// </summary>
    public bool SetCurrentCulture(CultureInfo c)
    {
      if (c == null)
        return false;
      this.currentCultureInfo = c;
      return true;
    }
    public bool SetCurrentCulture(string cultureName)
    {
      // Constructing a CultureInfo from an unknown name throws, so this overload reports a bad
      // name by an exception, not by returning false.
      return this.SetCurrentCulture(new CultureInfo(cultureName));
    }
    public string GetLocalizedString(string id)
    {
      string tmpLocStr;
      try
      {
        // ResourceManager.GetString returns null for an id that does not exist, so only lookup
        // exceptions reach the catch. One example is a resource that is not a string.
        tmpLocStr = resManager.GetString(id, this.currentCultureInfo);
      }
      catch(Exception x)
      {
        _log.Error("GetLocalizedString", x);
        tmpLocStr = string.Empty;
      }
      return tmpLocStr;
    }
    public string GetLocalizedString(string id, string def)
    {
      string tmpLocStr;
      try
      {
        tmpLocStr = resManager.GetString(id, this.currentCultureInfo);
      }
      catch(Exception x)
      {
        _log.Error("GetLocalizedString", x);
        // The default is returned only when the lookup throws. A missing id still returns null,
        // not def.
        tmpLocStr = def;
      }
      return tmpLocStr;
    }

    public Icon GetLocalizedIcon(string id)
    {
      Icon tmpLocIco;
      try
      {
        // The cast throws when the resource is not an Icon. That exception is caught, so a wrong
        // resource type returns null, just like a failed lookup.
        tmpLocIco = (Icon)resManager.GetObject(id,this.currentCultureInfo);
      }
      catch(Exception x)
      {
        _log.Error("GetLocalizedIcon", x);
        tmpLocIco = null;
      }
      return tmpLocIco;
    }

    public Icon GetLocalizedIcon(string id, Icon def)
    {
      Icon tmpLocIco;
      try
      {
        // As above, def comes back only on an exception, such as a non-Icon resource. A missing id
        // returns null.
        tmpLocIco = (Icon)resManager.GetObject(id, this.currentCultureInfo);
      }
      catch(Exception x)
      {
        _log.Error("GetLocalizedIcon", x);
        tmpLocIco = def;
      }
      return tmpLocIco;
    }

    public Image GetLocalizedImage(string id)
    {
      Image tmpLocImg;
      try
      {
        // A resource that is not an Image fails the cast and is caught, so the result is null.
        tmpLocImg = (Image)resManager.GetObject(id,this.currentCultureInfo);
      }
      catch(Exception x)
      {
        _log.Error("GetLocalizedImage", x);
        tmpLocImg = null;
      }
      return tmpLocImg;
    }

    public Image GetLocalizedImage(string id, Image def)
    {
      Image tmpLocImg;
      try
      {
        tmpLocImg = (Image)resManager.GetObject(id, this.currentCultureInfo);
      }
      catch(Exception x)
      {
        _log.Error("GetLocalizedImage", x);
        tmpLocImg = def;
      }
      return tmpLocImg;
    }

    public object GetLocalizedObject(string id)
    {
      object tmpLocObj;
      try
      {
        // Nothing is cast here, so any resource type is returned as it is. Only failures in the
        // lookup itself reach the catch.
        tmpLocObj = resManager.GetObject(id, this.currentCultureInfo);
      }
      catch(Exception x)
      {
        _log.Error("GetLocalizedObject", x);
        tmpLocObj = null;
      }
      return tmpLocObj;
    }

    public object GetLocalizedObject(string id, object def)
    {
      object tmpLocObj;
      try
      {
        tmpLocObj = resManager.GetObject(id, this.currentCultureInfo);
      }
      catch(Exception x)
      {
        _log.Error("GetLocalizedObject", x);
        tmpLocObj = def;
      }
      return tmpLocObj;
    }
    public void SetDefaultCurrentUICulture()
    {
      try
      {
        // This reads CurrentUICulture on the calling thread, so the result depends on which thread
        // builds the manager.
        this.currentCultureInfo = System.Globalization.CultureInfo.CurrentUICulture;
        _log.Info("Resource manager is using the culture info " + this.currentCultureInfo);
      }
      catch(Exception x)
      {
        _log.Error("SetDefaultCurrentUICulture", x);
        throw x;
      }
    }
    public void SetResourceManagerForAssembly(Assembly asm)
    {
      if (asm == null)
        throw new MITEBEX_LocaleManagerException("Cannot assign a null assembly to the resource manager !");
      // The assembly is rejected before anything changes if it has no resource set for the current
      // culture or its parent cultures.
      if (!MITEBEX_LocaleManager.CanUseAssembly(asm, this.currentCultureInfo))
        throw new MITEBEX_LocaleManagerException("The given assembly can't be used to set the resource manager: " +
          asm.FullName);
      try
      {
        // This call checks the assembly again and sets sourceAssembly. It returns null if building
        // the manager fails.
        this.resManager = GetNewResourceManagerForAssembly(asm);
        if (resManager == null)
          throw new MITEBEX_LocaleManagerException("Unable to get a new resource manager for the assembly " + asm.FullName);
        _log.Info("Resource manager initialized using the assembly " + asm.FullName);
        // With createIfNotExists and tryParents both true, the resource set is loaded and parent
        // cultures are searched. A null result means no usable resources were found.
        if (this.resManager.GetResourceSet(this.currentCultureInfo, true, true) == null)
          throw new MITEBEX_LocaleManagerException("Unable to get the resource set " +
            "from the resource manager of the assembly " + asm.FullName);
      }
      catch(Exception x)
      {
        _log.Error("Failed trying setting resource manager for assembly " + asm.FullName,x);
        // Both the local exceptions above and unexpected ones are logged and then rethrown to the
        // caller.
        throw x;
      }
    }

    public string[] GetManifestResourceNames()
    {
      // Null means no resource manager has been built yet, so there is no assembly to ask.
      if (this.sourceAssembly == null)
        return null;
      return this.sourceAssembly.GetManifestResourceNames();
    }
    public Module[] GetModules()
    {
      if (this.sourceAssembly == null)
        return null;
      return this.sourceAssembly.GetModules(); 
    }
    #endregion
    #region Static
    public static string GetAssemblyBaseName(System.Reflection.Assembly asm)
    {
      if (asm == null)
        throw new MITEBEX_LocaleManagerException("Cannot generate a base name from a null assembly reference !");
      // Example: an assembly named FenreTix gives the base name "FenreTix.AppRes.local".
      return asm.GetName().Name + ".AppRes" + ".local"; 
    }

    /// <summary>
    /// This method tries  to use the given assembly as a base to create a new resource manager.
    /// If the given assembly contains localized resources and those resources can be found, the
    /// call returns true
    /// </summary>
    public static bool CanUseAssembly(System.Reflection.Assembly asm, CultureInfo ci)
    {
      // A throwaway ResourceManager is built only to test the assembly. Nothing is stored on the
      // instance.
      ResourceManager tmpRM;
      if (asm == null)
        return false;
      try
      {
        tmpRM = new System.Resources.ResourceManager(MITEBEX_LocaleManager.GetAssemblyBaseName(asm), asm);
        if (tmpRM == null)
          return false;
        // Because tryParents is true, a resource set for a parent culture (for example "es" when
        // asked for "es-ES") also counts as usable.
        if (tmpRM.GetResourceSet(ci, true, true) == null)
          return false;
      }
      catch(Exception x)
      {
        // Exceptions, such as missing manifest resources for the base name, are logged and turned
        // into false.
        _log.Error("Can't use the given assembly in the resource manager: " + asm.FullName , x);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Compares two characters under the invariant culture while ignoring case and nonspacing
    /// marks. For example, 'É' and 'e' compare equal and return true.
    /// </summary>
    public static bool IsEqual(char a, char b)
    {
      string tmpLocStrA = System.Globalization.StringInfo.GetNextTextElement(new string(a, 1));
      string tmpLocStrB = System.Globalization.StringInfo.GetNextTextElement(new string(b, 1));
      return System.Globalization.CultureInfo.InvariantCulture.CompareInfo.Compare(
        tmpLocStrA, tmpLocStrB,
        System.Globalization.CompareOptions.IgnoreNonSpace |
        System.Globalization.CompareOptions.IgnoreCase) == 0;
    }
    #endregion

    #region Private methods
    private System.Resources.ResourceManager GetNewResourceManagerForAssembly(Assembly asm)
    {
      if (asm == null)
        throw new MITEBEX_LocaleManagerException("GetNewResourceManagerForAssembly: " +
          "Cannot use a null assembly to generate a new resource manager !");
      if (!MITEBEX_LocaleManager.CanUseAssembly(asm, this.currentCultureInfo))
        throw new MITEBEX_LocaleManagerException("GetNewResourceManagerForAssembly: Cannot use the given assembly [" +
          asm.FullName + "] to generate a new resource manager !");
      try
      {
        // The assembly is recorded before the ResourceManager is built, so it stays set even if
        // construction below fails.
        this.sourceAssembly = asm;
        string baseName = GetAssemblyBaseName(asm);
        _log.Info("The new resource manager instance will use the BaseName '" +
          baseName + "' for the given assembly '" + asm.FullName + "'");
        return new System.Resources.ResourceManager(baseName, asm); 
      }
      catch(Exception x)
      {
        _log.Error("Unexpected error while trying to get a new resource manager from the given assembly", x);
        // Null is returned instead of an exception. SetResourceManagerForAssembly turns this null
        // into a MITEBEX_LocaleManagerException.
        return null;
      }
    }
    #endregion

    public override string ToString()
    {
      // Example: "MITEBEX_LocaleManager(en-US,FenreTix.AppRes.local,FenreTix)". Any part not set
      // yet is shown as NULL.
      return string.Format("{0}({1},{2},{3})", GetType().Name,
        currentCultureInfo == null ? "NULL" : currentCultureInfo.Name,
        resManager == null ? "NULL" : resManager.BaseName,
        sourceAssembly == null ? "NULL" : sourceAssembly.GetName().Name);
    }
  }
}
