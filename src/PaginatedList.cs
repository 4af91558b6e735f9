using System;
using System.Collections.Generic;
using System.Linq;

namespace ValleVan.Pagination
{
    // One page of items; the pages are worked out from the count of all items, not from this page.
    public class PaginatedList<T> : List<T>
    {
        public int PageIndex { get; }
        public int TotalPages { get; }
        public int RecordCount { get; }
        public bool HasPreviousPage => PageIndex > 1;
        public bool HasNextPage => PageIndex < TotalPages;

        public PaginatedList(List<T> items, int count, int pageIndex, int pageSize)
        {
            PageIndex = pageIndex;
            RecordCount = count;
            TotalPages = (int)Math.Ceiling(count / (double)pageSize);
            AddRange(items);
        }

        public static PaginatedList<T> Create(IQueryable<T> source, int pageIndex, int pageSize, int count) =>
            new PaginatedList<T>(source.ToList(), count, pageIndex, pageSize);
    }
}
