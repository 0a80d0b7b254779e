using System.Runtime.InteropServices;

namespace Due.Utils
{
    /// <summary>
    /// Definisce le caratteristiche di un chiave di istanza
    /// </summary>
    [ComVisible(true)]
    public interface Due_IIHasInstanceKeyName
	{
		/// <summary>
		/// Nome della chiave di istanza
		/// </summary>
		string InstanceKeyName { get; }
    }

    /// <summary>
    /// Definisce le caratteristiche di un chiave di istanza
    /// </summary>
    [ComVisible(true)]
    public interface Due_IIHasInstanceKey<T>
	{
		/// <summary>
		/// Restituisce la chiave di istanza
		/// </summary>
		T GetInstanceKey();
    }
}
