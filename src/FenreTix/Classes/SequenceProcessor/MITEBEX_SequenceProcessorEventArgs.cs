/*
 * Event data for a sequence processor that gives handlers the source list, the destination list
 * and the index of the current item.
 */
using System;
using System.Collections.Generic;

namespace FenreTix.Classes.SequenceProcessor
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_SequenceProcessorEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Starts at -1, but the only constructor always overwrites it with the given index.
        /// </summary>
        private int currentItemIndex = -1;
        private List<T> srcArray = null;
        private List<T> dstArray = null;

        public MITEBEX_SequenceProcessorEventArgs(List<T> src, List<T> dst, int i) : base()
        {   
            srcArray = src;
            dstArray = dst;
            this.currentItemIndex = i;
        }
        
        public List<T> SrcArray
        {
            get { return srcArray; }

        }

        public List<T> DstArray
        {
            get { return dstArray; }
        }

        public int CurrentItemIndex
        {
            get { return currentItemIndex; }
        }
    }
}
