/*
 * Calls the browser function exampleJsFunctions.showPrompt with the message and returns the string
 * that call resolves to.
 */
using Microsoft.JSInterop;

namespace Belvarel.Blazor.Components
{
    public class ExampleJsInterop
    {
        public static ValueTask<string> Prompt(IJSRuntime jsRuntime, string message)
        {
            return jsRuntime.InvokeAsync<string>(
                "exampleJsFunctions.showPrompt", message);
        }
    }
}
