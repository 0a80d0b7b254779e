/*
 * Keeps title and description pairs ordered by title and renders at most seven of them as "Title -
 * Description" lines. Reading the indexer creates an entry on first use, so callers set
 * Description through it; ToString emits the alphabetically last entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Due.BootStrapper
{
   public class Due_TwoColumnMessageListSortedByTitle
   {
      /// <summary>
      /// Caps the rows ToString emits; earlier titles in sort order are left out.
      /// </summary>
      private const int MAX_VISIBLE_ROWS = 7;

      private SortedList<string, Due_TwoColumnMessage> _messages;
      public Due_TwoColumnMessageListSortedByTitle()
      {
         _messages = new SortedList<string, Due_TwoColumnMessage>();
      }

      public Due_TwoColumnMessage this[string title]
      {
         get
         {
            // A missing title is added rather than throwing, so every lookup returns a live,
            // editable entry.
            if (!_messages.ContainsKey(title))
            {
               _messages.Add(title, new Due_TwoColumnMessage(title));
            }

            return _messages[title];
         }
      }

      public void Clear()
      {
         _messages.Clear();
      }

      public override string ToString()
      {
         StringBuilder sb = new StringBuilder();

         int numRowsToOutput = Math.Min(MAX_VISIBLE_ROWS, _messages.Count);
         for (int i = 0; i < numRowsToOutput; i++)
         {
            // With 10 messages, numRowsToOutput is 7 and indices 3 through 9 are printed, keeping
            // sorted order.
            sb.AppendLine(_messages.Values[_messages.Count - numRowsToOutput + i].ToString());
         }

         return sb.ToString();
      }

      public class Due_TwoColumnMessage
      {
         public string Description
         {
            get;
            set;
         }

         public string Title
         {
            get;
            set;
         }

         public Due_TwoColumnMessage(string title)
         {
            this.Title = title;

         }

         public override string ToString()
         {
            // Description stays null until set, which formats as nothing after the dash.
            return string.Format("{0} - {1}",
               this.Title,
               this.Description);
         }
      }
   }
}
