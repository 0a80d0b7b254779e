using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Definisce le caratteristiche degli oggetti inizializzabili
    /// </summary>
    [ComVisible(true)]
    public interface Due_IInitialize
    {
        /// <summary>
        /// Initialization with no input.
        /// </summary>
        void Initialize();
    }

    /// <summary>
    /// Definisce le caratteristiche degli oggetti inizializzabili
    /// </summary>
    [ComVisible(true)]
    public interface Due_IInitialize<ParamType>
    {
        /// <summary>
        /// Initialization that takes typed input.
        /// </summary>
        void Initialize(ParamType initializationData);
    }

    /// <summary>
    /// Definisce le caratteristiche degli oggetti inizializzabili
    /// </summary>
    [ComVisible(true)]
    public interface Due_IInitialize<ParamType, ReturnType>
    {
        /// <summary>
        /// Initialization that takes typed input and returns a result.
        /// </summary>
        ReturnType Initialize(ParamType initializationData);
    }
}
