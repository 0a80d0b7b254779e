namespace FenreTix.Classes.Events
{
    /// <summary>
    /// MITEBEX_IEventQueue.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IEventQueue
    {

        
        /// <summary>
        /// AddEvent.
        /// </summary>
        bool AddEvent(MITEBEX_IEvent evt);
        

    }
}
