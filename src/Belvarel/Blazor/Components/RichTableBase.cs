using Microsoft.AspNetCore.Components;

namespace Belvarel.Blazor.Components
{
    /// <summary>
    /// Sortable, paged table base without a name or id; the sorting rules are the same as
    /// EasyDataTableSortableBase.
    /// </summary>
    public class RichTableBase<T>  : ComponentBase
    {
        [Parameter]
        public IEnumerable<T> Data { get; set; } = null!;

        [Parameter]
        public IEnumerable<string>? HeaderLabels { get; set; }

        [Parameter]
        public IEnumerable<Func<T, object>> OrderByKeySelectors { get; set; } = null!;

        [Parameter]
        public RenderFragment<T>? RowTemplate { get; set; }

        protected (int by, bool isDescending)? SortColumn { get; set; }

        protected void Sort(int column)
        {
            if (OrderByKeySelectors.Count() > column)
            {
                // The second click on the same column turns descending, and the next one ascending
                // again.
                SortColumn = (column, SortColumn is not null && SortColumn.Value.by == column && !SortColumn.Value.isDescending);

                if (SortColumn.Value.isDescending)
                {
                    // Reassigning a parameter from inside is overwritten whenever the parent
                    // renders again; OnParametersSet then sorts the new Data the same way.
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
