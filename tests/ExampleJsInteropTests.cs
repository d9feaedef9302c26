/*
 * Checks that ExampleJsInterop.Prompt calls exampleJsFunctions.showPrompt with the question and
 * returns the string the mocked browser answers.
 */
using Bunit;
using Xunit;

namespace Belvarel.Blazor.Components.Tests
{
    public class ExampleJsInteropTests : BunitContext
    {
        [Fact]
        public async Task PromptReturnsTheBrowsersAnswer()
        {
            JSInterop.Setup<string>("exampleJsFunctions.showPrompt", "Your name?").SetResult("Ann");

            Assert.Equal("Ann", await ExampleJsInterop.Prompt(JSInterop.JSRuntime, "Your name?"));
        }
    }
}
