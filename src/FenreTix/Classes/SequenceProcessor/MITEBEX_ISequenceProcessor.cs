/*
 * Declares a generic sequence processor that is itself an IList<T> and reports whether it is
 * working. A processing delegate receives the source list, the destination list and the index of
 * the item being processed, and returns one T. It can be set through OuterProcessingFunction or
 * passed per call, and four events announce sequence-level and item-level progress.
 */
using System.Collections.Generic; 
using FenreTix.Classes.GenericInterfaces;
using System.Runtime.InteropServices;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.SequenceProcessor
{

    // Delegate Declaration
    /// <summary>
    /// This delegate just needs to declare a function to be called while processing source items. 
    /// </summary>
    [ComVisible(true)]
    public delegate T MITEBEX_SequenceProcessorDelegate<T>(List<T> srcValues, List<T> dstValues, int currentlyProcessedIndex); 

    [ComVisible(true)]
    public interface MITEBEX_ISequenceProcessor<T> : IList<T>, 
        MITEBEX_IIsWorking
    { 
        
        #region Properties

        MITEBEX_SequenceProcessorDelegate<T> OuterProcessingFunction
        {
            get; 
            set; 
        }

        #endregion

        #region Processing Functions

        /// <summary>
        /// Array and List inputs each have an overload taking an explicit delegate, so oPF can be
        /// supplied per call instead of through OuterProcessingFunction.
        /// </summary>
        List<T> ProcessSequence(T[] src); 
        
        List<T> ProcessSequence(T[] src, MITEBEX_SequenceProcessorDelegate<T> oPF);
        
        List<T> ProcessSequence(List<T> src); 
        
        List<T> ProcessSequence(List<T> src, MITEBEX_SequenceProcessorDelegate<T> oPF);
 
        #endregion

        #region Events

        event MITEBEX_SequenceProcessorEventHandler<T> ProcessingSequenceStarted; 
        
        event MITEBEX_SequenceProcessorEventHandler<T> ProcessingSequenceFinished;

        event MITEBEX_SequenceProcessorEventHandler<T> ProcessingItemStarted;

        event MITEBEX_SequenceProcessorEventHandler<T> ProcessingItemFinished;
        
        #endregion
    }
   

    /// <summary>
    /// Under [Flags], Numeric is the zero value, so Enum.HasFlag(Numeric) is true for every value.
    /// Test for Numeric by comparing with 0, or by checking that the Bars bit is clear.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Flags]
    public enum MITEBEX_SequenceProcessorOutputStyle
    {
        Numeric = 0,
        Bars = 1
    }

    // Delegate Declaration
    [ComVisible(true)]
    public delegate void MITEBEX_SequenceProcessorEventHandler<T>(object sender, MITEBEX_SequenceProcessorEventArgs<T> e);


}
