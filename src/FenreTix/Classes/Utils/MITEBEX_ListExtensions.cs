using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Utils
{
    /// <summary>
    /// Extensions of lists (adds some new features)
    /// </summary>
    [ComVisible(true)]
    public static class MITEBEX_ListExtensions
    {
        /// <summary>
        /// Moves an item of the list by a givem step
        /// </summary>
        public static int MoveByStep(IList list, int index, int step)
        {
            if (list.Count <= 0)
                return -1;
            if ((index < 0) || (index > (list.Count - 1)))
                return -1;

            object selectedItem = list[index];
            // The target index is clamped to the list bounds, so moving the first item up or the
            // last item down leaves it in place.
            int newIndex = MITEBEX_Utils.SafeCastToInt32(index + step, 0, list.Count - 1);
            // RemoveAt drops the item by position, so with duplicates the one at index moves
            // and no earlier copy.
            list.RemoveAt(index);
            list.Insert(newIndex, selectedItem);
            return newIndex;
        }

        /// <summary>
        /// Moves an item of the list up by one place
        /// </summary>
        public static int MoveUp(IList list, int index)
        {
            return MoveByStep(list, index, -1);
        }

        /// <summary>
        /// Moves an item of the list down by one place
        /// </summary>
        public static int MoveDown(IList list, int index)
        {
            return MoveByStep(list, index, 1);
        }
    }
}
