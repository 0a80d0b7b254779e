namespace Due.Utils
{
    using System.Runtime.InteropServices;
    using System.Threading;

    [ComVisible(true)]
    public static class Due_ThreadExecutor
    {
        /// <summary>
        /// The caller waits on are to learn completion. It is set when originalDelegate finishes,
        /// whether it returns normally or throws. An exception is not passed on to the caller.
        /// </summary>
        public static void RunCodeAsSTA(AutoResetEvent are, ThreadStart originalDelegate)
        {
            Thread thread = new Thread(delegate()
            {
                try
                {
                    originalDelegate();
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    are.Set();
                }
            });
            // The apartment state must be set before Start, or SetApartmentState throws. STA is
            // what Windows Forms and COM dialogs require.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }
    }
}
