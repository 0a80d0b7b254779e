using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Definisce le caratteristiche degli oggetti contenenti un nome corto associato
    /// </summary>
    [ComVisible(true)]
    public interface Due_IHasShortName
    {
        /// <summary>
        /// Nome dell'oggetto
        /// </summary>
        string ShortName { get; }
    }

    /// <summary>
    /// Definisce le caratteristiche degli oggetti contenenti un nome corto associato che può essere specificato
    /// </summary>
    [ComVisible(true)]
    public interface Due_IHasShortNameGetSet
    {
        /// <summary>
        /// Nome dell'oggetto
        /// </summary>
        string ShortName { get; set; }
    }
}
