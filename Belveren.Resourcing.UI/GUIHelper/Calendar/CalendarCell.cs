/*
 * Holds one calendar cell's state: an ordered list of items added one at a time, a day count fixed
 * when the cell is built, and three independent flags that callers set freely.
 */
using System.Collections;

namespace Belveren.Resourcing.UI.GUIHelper.Calendar
{
    public class CalendarCell
    {
        /// <summary>
        /// Untyped list; AddItem only accepts CalendarCellItem, which keeps the cast in the indexer
        /// valid.
        /// </summary>
        private ArrayList items = new ArrayList();
        private bool isUnavailable;
        private bool isPlaceholder;
        private bool inProjectTimeSpan;
        private int totalDaysInCell;

        public CalendarCell(int totalDaysInCell)
        {
            this.totalDaysInCell = totalDaysInCell;
        }

        public void AddItem(CalendarCellItem item)
        {
            items.Add(item); 
        }
  
        public bool HasItems
        {
            get { return items.Count > 0; }
        }
  
        /// <summary>
        /// With one item, HasItems is true but this is false.
        /// </summary>
        public bool HasMultipleItems
        {
            get { return items.Count > 1; }
        }
  
        public int NumItems
        {
            get { return items.Count; }
        }
  
        /// <summary>
        /// Items keep the order in which they were added; an index outside 0 to NumItems-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public CalendarCellItem this[int index]
        {
            get { return (CalendarCellItem)items[index]; }
        }

        public bool IsUnavailable
        {
            get{return isUnavailable;}
            set{isUnavailable = value;}
        }
  
        public bool IsPlaceholder
        {
            get{return isPlaceholder;}
            set{isPlaceholder = value;}
        }

        public bool InProjectTimeSpan
        {
            get{return inProjectTimeSpan;}
            set{inProjectTimeSpan = value;}
        }

        public int TotalDaysInCell
        {
            get { return totalDaysInCell; }
        }

    }//end of CalendarCell
}//end of namespace Belveren.Resourcing.UI.GUIHelper.Calendar
