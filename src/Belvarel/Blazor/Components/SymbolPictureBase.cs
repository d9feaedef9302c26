using Microsoft.AspNetCore.Components;

namespace Belvarel.Blazor.Components
{
    /// <summary>
    /// Picture of a symbol, drawn Size pixels square, or across the full width when Size is not
    /// above zero.
    /// </summary>
    public class SymbolPictureBase : ComponentBase
    {
        /// <summary>
        /// The blank placeholder shown when ImageSource is null; shipped in the library's static
        /// web assets.
        /// </summary>
        public const string NOT_FOUND = "_content/Belvarel.Blazor.Components/notfound.svg";

        [Parameter]
        public int Size { get; set; }

        [Parameter]
        public string? ImageSource { get; set; }
    }
}
