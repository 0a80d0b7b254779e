/*
 * Abstract service turning a string into a hash string; subclasses pick the algorithm, and each
 * instance sits under a parent service.
 */
using System.Runtime.InteropServices;
using FenreTix.Classes.Services;
using System.Security.Cryptography;

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    public abstract class MITEBEX_HashService : MITEBEX_Service
    {
        public abstract string GetHashedString(string sourceString);
        protected MITEBEX_HashService(
            MITEBEX_IService parent) : base(parent) { }
    }
}
