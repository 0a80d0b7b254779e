/*
 * Declares the retrieval and creation part of a content items provider. It fetches item handlers
 * by code for an identity. A family of GetNewItem overloads differs in whether a culture or a
 * localized time-coded key is given, whether names are supplied, and whether the new item is saved
 * or receives initial authorization rules.
 */
using System.Runtime.InteropServices;

using FenreTix.Classes.Codes;
using FenreTix.Classes.Security;
using FenreTix.Classes.DesignPatterns.Provider;

using System.Web.Configuration;

namespace FenreTix.Classes.RelationalContents
{
  [ComVisible(true)]
  public interface MITEBEX_IContentItemsProviderCap
  {
    /// <summary>
    /// Returns an array, so one code can yield several item handlers for the given identity, or
    /// none.
    /// </summary>
    MITEBEX_IItemHandler[] GetItems(MITEBEX_ICode code, MITEBEX_IIdentityProfile identity);
    
    MITEBEX_IItemHandler GetNewItem(MITEBEX_IIdentityProfile identity, System.Globalization.CultureInfo ci);
    /// <summary>
    /// Overloads with saveIntoRepository let a caller build an item without storing it; those
    /// taking AuthorizationRule[] take starting rules in place of that flag.
    /// </summary>
    MITEBEX_IItemHandler GetNewItem(MITEBEX_IIdentityProfile identity, System.Globalization.CultureInfo ci, bool saveIntoRepository);   
    MITEBEX_IItemHandler GetNewItem(MITEBEX_IIdentityProfile identity, string shortName, string name, string shortDescription, System.Globalization.CultureInfo ci, bool saveIntoRepository);
    
    MITEBEX_IItemHandler GetNewItem(MITEBEX_IIdentityProfile identity, string shortName, string name, string shortDescription, System.Globalization.CultureInfo ci, AuthorizationRule[] authorizationRules);
    
    /// <summary>
    /// These two take an MITEBEX_ILocalizedPrefixedTimeCode key in place of a CultureInfo, so the
    /// caller fixes the new item's key in advance.
    /// </summary>
    MITEBEX_IItemHandler GetNewItem(MITEBEX_IIdentityProfile identity, MITEBEX_ILocalizedPrefixedTimeCode key,  
    string shortName, string name, string shortDescription, bool saveIntoRepository);   
    
    
    MITEBEX_IItemHandler GetNewItem(MITEBEX_IIdentityProfile identity, MITEBEX_ILocalizedPrefixedTimeCode key,
    string shortName, string name, string shortDescription, AuthorizationRule[] authorizationRules);
      
  }
}
