/*
 * Inputs for a pie chart table: integer values with optional header labels and row colours, label
 * and value captions, a table id, and a component-owned Page that starts at one.
 */
using Microsoft.AspNetCore.Components;

namespace Belvarel.Blazor.Components
{
    public class PieGraphTableBase : ComponentBase 
    {
        [Parameter]
        public List<int> Data { get; set; } = null!;

        [Parameter]
        public List<string>? HeaderLabels { get; set; }

        [Parameter]
        public List<string>? RowColors { get; set; }

        [Parameter]
        public string Label { get; set; } = null!;

        [Parameter]
        public string Value { get; set; } = null!;

        [Parameter]
        public string TableId { get; set; } = null!;

        protected int Page { get; set; } = 1;
    }
}
