using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Marca i manager che non richiedono un Due_IConfigurationManager proprio
    /// </summary>
    [ComVisible(true)]
    public interface Due_INotConfigurableManager
    {
    }
}
