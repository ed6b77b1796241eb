using System;
using System.Collections;

namespace Belveren.Platform.Util
{
    /// <summary>A list shown a page at a time; pages are numbered from 1.</summary>
    public class PagingArrayList : ArrayList
    {
        /// <summary>
        /// With the int.MaxValue default the whole list is one page until PageSize is set.
        /// </summary>
        private int pageSize = int.MaxValue;

        public PagingArrayList(ICollection items) : base(items) { }

        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value < 1 ? 1 : value; }
        }

        public int PageCount
        {
            // 25 items at 10 per page: (24 / 10) + 1 = 3 pages. An empty list still counts as one
            // page, so page 1 always exists.
            get { return Count == 0 ? 1 : (int)((Count - 1L) / pageSize + 1); }
        }

        /// <summary>The items of a page; a page past the end gives the last page.</summary>
        public IList GetPage(int pageNumber)
        {
            int page = Math.Max(1, Math.Min(pageNumber, PageCount));
            // Long so that (page - 1) * pageSize cannot overflow int before it is bounded by
            // Count.
            long start = (page - 1L) * pageSize;
            // The last page may be short: 25 items, page 3 of 10 starts at 20 and holds 5.
            return GetRange((int)start, (int)Math.Min(pageSize, Count - start));
        }
    }
}
