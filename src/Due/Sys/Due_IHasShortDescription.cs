using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Definisce le caratteristiche degli oggetti contenenti una descrizione breve associata
    /// </summary>
    [ComVisible(true)]
    public interface Due_IHasShortDescription
    {
        /// <summary>
        /// Descrizione breve dell'oggetto
        /// </summary>
        string ShortDescription { get; }
    }
}
