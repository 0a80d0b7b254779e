/*
 * Declares command contracts in three arities: no parameter, one typed parameter, or a typed
 * parameter that returns a typed result.
 */
using System.Runtime.InteropServices;

namespace Due.Sys
{
    [ComVisible(true)]
    public interface Due_ICommand
    {
        void Execute();
    }

    [ComVisible(true)]
    public interface Due_ICommand<ParamType>
    {
        void Execute(ParamType parameters);
    }

    [ComVisible(true)]
    public interface Due_ICommand<ParamType, ReturnType>
    {
        ReturnType Execute(ParamType parameters);
    }
}
