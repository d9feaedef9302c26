// The browser side of ExampleJsInterop.Prompt: shows the prompt and returns what was typed.
window.exampleJsFunctions = {
    showPrompt: function (message) {
        return prompt(message, '');
    }
};
