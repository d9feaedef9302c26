/*
 * Keeps a generic table's rows sorted by a clicked column. Sort records the column index and
 * direction in SortColumn and replaces Data with an ordered sequence. OnParametersSet applies that
 * same choice again whenever the parent supplies Data. Page and RowsPerPage are kept here for
 * paging.
 */
using Microsoft.AspNetCore.Components;

namespace Belvarel.Blazor.Components
{
    public class EasyDataTableSortableBase<T>  : ComponentBase
    {
        [Parameter]
        public IEnumerable<T> Data { get; set; } = null!;

        [Parameter]
        public IEnumerable<string>? HeaderLabels { get; set; }

        [Parameter]
        public string TableName { get; set; } = null!;

        [Parameter]
        public string TableId { get; set; } = null!;

        [Parameter]
        public IEnumerable<Func<T, object>> OrderByKeySelectors { get; set; } = null!;

        [Parameter]
        public RenderFragment<T>? RowTemplate { get; set; }

        /// <summary>
        /// Null until the first accepted Sort call; after that it holds an index into
        /// OrderByKeySelectors and whether the order is descending.
        /// </summary>
        protected (int by, bool isDescending)? SortColumn { get; set; }

        protected void Sort(int column)
        {
            // Indexes at or past the number of selectors are ignored, leaving SortColumn and Data
            // unchanged.
            if (OrderByKeySelectors.Count() > column)
            {
                // The first click on a column sorts ascending, a second click on the same column
                // descending, and a third ascending again; switching to another column starts
                // ascending.
                SortColumn = (column, SortColumn is not null && SortColumn.Value.by == column && !SortColumn.Value.isDescending);

                if (SortColumn.Value.isDescending)
                {   
                    // OrderByDescending is deferred and stable, so rows with equal keys keep their
                    // order from the previous sort.
                    Data = Data.OrderByDescending(OrderByKeySelectors.ElementAt(column));
                }
                else
                {
                    Data = Data.OrderBy(OrderByKeySelectors.ElementAt(column));
                }
            }
        }

        /// <summary>
        /// A parent render passes Data in again unsorted, so the current sort is applied to it anew.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (SortColumn is not null && Data != null)
            {
                Data = SortColumn.Value.isDescending
                    ? Data.OrderByDescending(OrderByKeySelectors.ElementAt(SortColumn.Value.by))
                    : Data.OrderBy(OrderByKeySelectors.ElementAt(SortColumn.Value.by));
            }
        }

        protected int Page { get; set; } = 1;

        protected int RowsPerPage { get; set; } = 10;
    }
}
