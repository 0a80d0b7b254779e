/*
 * Base class for factories that keep their cached instances keyed by string; all of its behaviour
 * comes from the generic factory.
 */
using Due.Data;
using Due.Events;
using log4net;

namespace Due.Sys
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class Due_AbstractFactory<T> : Due_GenericAbstractFactory<string, T> where T : class
    {
        protected Due_AbstractFactory()
        {

        }
    }
}
