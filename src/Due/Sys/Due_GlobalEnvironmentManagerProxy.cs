/*
 * Forwards to a manager registered in Due_GlobalEnvironment under a key the subclass supplies.
 * DrivenManager looks it up on every read, so it follows re-registration. An object of the wrong
 * type makes the cast throw InvalidCastException.
 */
using Due.Events;
using Due.Sys.Diagnosys;
using Due.Globalization;

namespace Due.Sys
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class Due_GlobalEnvironmentManagerProxy<T> : Due_BaseManager, Due_IGlobalEnvironmentManagerProxy<T>, Due_IManagerProxy<T>
        where T : Due_IBaseManager
    {
        public abstract string DrivenManagerIdentificationKey { get; }

        public Due_GlobalEnvironmentManagerProxy()
        {
        }

        public T DrivenManager
        {
            get
            {
                return this.FindManager();
            }
        }

        protected virtual T FindManager()
        {
            return (T)Due_GlobalEnvironment.Get(this.DrivenManagerIdentificationKey);
        }
    }
}
