namespace Due.Sys
{
    using System;
    using System.Runtime.InteropServices;
    using log4net;
    using Due.Sys.Diagnosys;
    using Due.Utils;

    /// <summary>
    /// Due version of a AMSObject which is diagnosable. If you need a LocalizedDiagnosableObject, derive from this class and add your checks in ForceDiagnosableCheck
    /// </summary>
    [ComVisible(true)]
    public class Due_LocalizedDiagnosableObject : Due_LocalizedObject, Due_IDiagnosable
    {
        /// <summary>
        /// Tests that ToString() is not null
        /// </summary>
        /// <returns></returns>
        public virtual Due_DiagnosysDescriptorsList GetDiagnostics()
        {
            Due_DiagnosysDescriptorsList res = new Due_DiagnosysDescriptorsList();

            try
            {
                // The check runs only when the delegate is invoked. The try only catches failures
                // while the descriptor is being built.
                res.Add(new Due_DiagnosysDescriptor(this, "To String", "Test if a valid string representation can be generated", delegate(object sender, Due_DiagnosysResultArgs e)
                {
                    e.Result = ToString() == null ? Due_DiagnosysResult.Failed : Due_DiagnosysResult.Succeeded;
                }));
            }
            catch (Exception ex)
            {
                res.Add(new Due_DiagnosysDescriptor(this, "Unexpected error in Due_LocalizedDiagnosableObject.GetDiagnostics()", ex.ToString(), Due_DiagnosysResult.Failed, ex));
            }
            return res;
        }

    }
}
