/*
 * Generic table whose rows a header click can reorder. The chosen column index and direction
 * persist in SortColumn, and each new Data from the parent is sorted the same way in
 * OnParametersSet. Paging uses Page and RowsPerPage, both held by the component.
 */
using Microsoft.AspNetCore.Components;

namespace Belvarel.Blazor.Components
{
    public class RichTableGamesBase<T>  : ComponentBase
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
            // Page goes back to one on every call, including calls that the selector check below
            // then ignores.
            Page = 1;
            if (OrderByKeySelectors.Count() > column)
            {
                // Choosing a new column, or clicking one that is currently ascending, yields
                // descending, while a second click on a descending column flips it to ascending.
                // So the sequence on one column is descending, ascending, descending.
                SortColumn = (column, SortColumn is null ||
                                       SortColumn.Value.by != column ||
                                       SortColumn.Value.isDescending is false);

                if (SortColumn.Value.isDescending)
                {
                    // The sort runs over the already ordered Data, and because it is stable, equal
                    // keys stay as they were.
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
            // Data stays as the parent passed it until some column has been sorted.
            if (SortColumn is not null && Data != null)
            {
                Data = SortColumn.Value.isDescending
                    ? Data.OrderByDescending(OrderByKeySelectors.ElementAt(SortColumn.Value.by))
                    : Data.OrderBy(OrderByKeySelectors.ElementAt(SortColumn.Value.by));
            }
        }

        protected int Page { get; set; } = 1;

        /// <summary>
        /// Ten rows per page unless a derived component changes it.
        /// </summary>
        protected int RowsPerPage { get; set; } = 10;
    }
}
