/*
 * Declares commit contracts in three forms: plain, returning a typed result, or taking a typed
 * context and returning a typed result.
 */
using System.Runtime.InteropServices;

namespace Due.Sys
{
    [ComVisible(true)]
    public interface Due_ICommit
    {
        void Commit();
    }

    [ComVisible(true)]
    public interface Due_ICommit<CommitReturnType>
    {
        CommitReturnType Commit();
    }

    [ComVisible(true)]
    public interface Due_ICommit<ContextType, CommitReturnType>
    {
        CommitReturnType Commit(ContextType context);
    }
}
