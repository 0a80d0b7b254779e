/*
 * Runs a caller-supplied function once for each index of a sequence of doubles and returns the
 * list that function fills, raising events around the whole run and around each item. The
 * processor is itself the list being processed. Each source overload first replaces its contents
 * with a copy of the input, then calls the parameterless ProcessSequence. The function receives
 * the processor, a new result list and the current index. The processor adds nothing to the result
 * list itself, so the function and the event handlers are the only things that can fill it.
 */
using FenreTix.Classes.GenericInterfaces;
using System;
using FenreTix.Classes.Utils;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.SequenceProcessor
{
    /// <summary>
    /// Defines a processor for Double type sequences
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_SequenceProcessor_Double :
        List<Double>,
        MITEBEX_ISequenceProcessor<Double>
    {
        /// <summary>
        /// Creates a processor for Double type sequences
        /// </summary>
        public MITEBEX_SequenceProcessor_Double() { }

        #region MITEBEX_ISequenceProcessor<T> Members

        /// <summary>
        /// Order within one run: SequenceStarted, then ItemStarted, the function and ItemFinished
        /// for each index, then SequenceFinished. The two sequence events carry index -1, and
        /// SequenceStarted carries a null result list.
        /// </summary>
        public event MITEBEX_SequenceProcessorEventHandler<Double> ProcessingSequenceStarted;
        public event MITEBEX_SequenceProcessorEventHandler<Double> ProcessingSequenceFinished;
        public event MITEBEX_SequenceProcessorEventHandler<Double> ProcessingItemStarted;
        public event MITEBEX_SequenceProcessorEventHandler<Double> ProcessingItemFinished;

        /// <summary>
        /// The parameterless ProcessSequence throws 693 while this is null, so it must be set
        /// before that call, or supplied through an overload that takes oPF.
        /// </summary>
        private MITEBEX_SequenceProcessorDelegate<Double> _outerProcessingFunction;
        public MITEBEX_SequenceProcessorDelegate<Double> OuterProcessingFunction
        {
            get { return _outerProcessingFunction; }
            set { _outerProcessingFunction = value; }
        }

        /// <summary>
        /// For example, a processor holding [1, 2, 3] that is given [4, 5] ends up holding [4, 5]
        /// and calls the function with indexes 0 and 1. Later changes to src do not reach the
        /// processor, because the values are copied in.
        /// </summary>
        public List<double> ProcessSequence(List<Double> src)
        {
            if (src == null)
                throw new MITEBEX_ArgumentException(689, "The source list cannot be null !");
            
            if (src.Count == 0)
                throw new MITEBEX_ArgumentException(690, "The source list cannot be empty !");

            // The processor is the list being processed, so without this the new items would be
            // appended after those from any earlier run.
            Clear();
            for (int i = 0; i < src.Count; i++)
                Add(src[i]);

            return ProcessSequence();
        }
        public List<double> ProcessSequence(List<Double> src, MITEBEX_SequenceProcessorDelegate<Double> oPF)
        {
            // The function is used for this call only; the previous one is put back afterwards.
            var previousFunction = OuterProcessingFunction;
            OuterProcessingFunction = oPF;
            try { return ProcessSequence(src); }
            finally { OuterProcessingFunction = previousFunction; }
        }

        /// <summary>
        /// Same as the list overload, with its own error codes for a null or empty array.
        /// </summary>
        public List<double> ProcessSequence(Double[] src)
        {
            if (src == null)
                throw new MITEBEX_ArgumentException(691, "The source array cannot be null !");
            
            if (src.Length == 0)
                throw new MITEBEX_ArgumentException(692, "The source array cannot be empty !");

            Clear();
            for (int i = 0; i < src.Length; i++)
                Add(src[i]);

            return ProcessSequence();
        }
        /// <summary>
        /// The source checks run before the function check, so a null array with a null oPF reports
        /// 691 rather than 693. The finally block restores the previous function in either case.
        /// </summary>
        public List<double> ProcessSequence(Double[] src, MITEBEX_SequenceProcessorDelegate<Double> oPF)
        {
            var previousFunction = OuterProcessingFunction;
            OuterProcessingFunction = oPF;
            try { return ProcessSequence(src); }
            finally { OuterProcessingFunction = previousFunction; }
        }

        /// <summary>
        /// Set at the start of a run and cleared after the item loop but before SequenceFinished is
        /// raised, so a SequenceFinished handler already sees IsWorking as false.
        /// </summary>
        bool isWorking = false;
        
        /// <summary>
        /// Works on whatever the processor holds at the time, including items added directly
        /// through the List methods. Unlike the overloads, it does not reject an empty list: the
        /// loop runs zero times, both sequence events still fire and an empty result is returned.
        /// </summary>
        public List<double> ProcessSequence()
        {
            isWorking = true;
            if (OuterProcessingFunction == null)
                throw new MITEBEX_InvalidOperationException(693, "An outer processing function was not specified !");

            if (ProcessingSequenceStarted != null)
                ProcessingSequenceStarted.Invoke(this, new MITEBEX_SequenceProcessorEventArgs<Double>(this, null, -1));

            // A new list for each run, so results returned by earlier runs are not touched.
            List<Double> result = new List<Double>();
            // Count is read on every pass, so items the function or a handler adds to or removes
            // from the processor change how many indexes are visited.
            for (Int32 i = 0; i < Count; i++)
            {
                if (ProcessingItemStarted != null)
                    ProcessingItemStarted.Invoke(this, new MITEBEX_SequenceProcessorEventArgs<Double>(this, result, i));
                // The function reads the current item as this[i] through the processor argument.
                OuterProcessingFunction(this, result, i);
                if (ProcessingItemFinished != null)
                    ProcessingItemFinished.Invoke(this, new MITEBEX_SequenceProcessorEventArgs<Double>(this, result, i));
            }
            
            isWorking = false;
            if (ProcessingSequenceFinished != null)
                ProcessingSequenceFinished.Invoke(this, new MITEBEX_SequenceProcessorEventArgs<Double>(this, result, -1));
            return result;
        }

        #endregion
        
        #region MITEBEX_ISequenceProcessor Members
        
        public bool IsWorking
        {
            get { return this.GetWorkingState(); }
        }

        public bool GetWorkingState()
        {
            return isWorking;
        }
        #endregion
    }
}
