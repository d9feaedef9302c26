/*
 * Parameter surface for a generic table view: the parent supplies the rows, optional header
 * labels, a name, an id, per-column key selectors and a row template, while Page is kept by the
 * component and starts at one.
 */
using Microsoft.AspNetCore.Components;

namespace Belvarel.Blazor.Components
{
    public class EasyDataTableBase<T>  : ComponentBase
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
