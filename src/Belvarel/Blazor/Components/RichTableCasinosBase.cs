/*
 * Sortable, paged table over generic rows. Sort stores the chosen column and direction in
 * SortColumn and reorders Data. OnParametersSet reorders a freshly passed Data the same way, and
 * the paging state stays in Page and RowsPerPage.
 */
using Microsoft.AspNetCore.Components;

namespace Belvarel.Blazor.Components
{
    public class RichTableCasinosBase<T> : ComponentBase
    {
        [Parameter]
        public IEnumerable<T> Data { get; set; } = null!;

        [Parameter]
        public IEnumerable<string>? HeaderLabels { get; set; }

        [Parameter]
        public IEnumerable<Func<T, object>> OrderByKeySelectors { get; set; } = null!;

        [Parameter]
        public RenderFragment<T>? RowTemplate { get; set; } = null!;

        [Parameter]
        public string TableName { get; set; } = null!;

        [Parameter]
        public string TableId { get; set; } = null!;

        protected (int by, bool isDescending)? SortColumn { get; set; }

        protected void Sort(int column)
        {
            // Any click returns the table to the first page, even a click on an index that has no
            // selector.
            Page = 1;
            if (OrderByKeySelectors.Count() > column)
            {
                // The order is descending unless the same column is already descending. The first
                // click on a column gives descending, the second ascending, and the third
                // descending again.
                SortColumn = (column, SortColumn is null ||
                                       SortColumn.Value.by != column ||
                                       SortColumn.Value.isDescending is false);

                if (SortColumn.Value.isDescending)
                {
                    // Sorting the previous ordering is stable, so ties keep their former order.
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
            // When no column has been chosen yet, Data is used as passed.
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
