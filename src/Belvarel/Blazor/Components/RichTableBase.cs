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
                    // renders again.
                    Data = Data.OrderByDescending(OrderByKeySelectors.ElementAt(column));
                }
                else
                {
                    Data = Data.OrderBy(OrderByKeySelectors.ElementAt(column));
                }
            }
        }

        protected int Page { get; set; } = 1;

        protected int RowsPerPage { get; set; } = 10;
    }
}
