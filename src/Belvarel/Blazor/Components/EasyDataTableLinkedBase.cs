/*
 * Holds the inputs of a generic table: a sequence of rows rendered through an optional per-row
 * template, optional header labels, a table name and id, column key selectors, and a
 * component-owned Page that starts at one.
 */
using Microsoft.AspNetCore.Components;

namespace Belvarel.Blazor.Components
{
    public class EasyDataTableLinkedBase<T>  : ComponentBase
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

        protected int Page { get; set; } = 1;
    }
}
