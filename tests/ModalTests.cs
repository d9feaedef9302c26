/*
 * Drives ModalService through a rendered Modal host and checks both the markup and the tasks each
 * Show call returns. The constructor registers the modal services and renders one untagged host
 * before each test. Every Show call goes through Call, so the events that redraw the host fire on
 * the renderer's dispatcher. Confirmations end true on the primary button and false on the
 * secondary, messages end on their single button, and submittable content closes only once its
 * submit succeeds. The last two tests check that a disposed host leaves no handlers behind and
 * that a tagged call reaches only the host with that tag.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Belvarel.Blazor.Components.Tests
{
    /// <summary>
    /// ModalService calls shown through the Modal host, as an app with AddBlazorModal has them.
    /// </summary>
    public class ModalTests : BunitContext
    {
        /// <summary>
        /// The untagged host; xUnit builds a new class instance per test, so every test starts with
        /// a fresh context and host.
        /// </summary>
        private readonly IRenderedComponent<Modal> host;

        /// <summary>
        /// Looked up on each use from the same service provider the host was rendered with.
        /// </summary>
        private ModalService Modals => Services.GetRequiredService<ModalService>();

        public ModalTests()
        {
            // The registration comes before Render, so the host can find the modal service it
            // listens to.
            Services.AddBlazorModal();
            host = Render<Modal>();
        }

        // ModalService events redraw the hosts, so they are raised on the renderer's dispatcher.
        private Task Call(Action call) => host.InvokeAsync(call);

        [Fact]
        public async Task ShowConfirmationAnswersTrueOnSubmitAndFalseOnClose()
        {
            Assert.Empty(host.FindAll(".modal"));
            // Assigned inside the dispatcher lambda; null! only covers the gap until then.
            Task<bool> answer = null!;
            await Call(() => answer = Modals.ShowConfirmation("Delete?", "Delete the game?"));
            Assert.Equal("Delete?", host.Find(".modal-title").TextContent);
            Assert.Equal("Delete the game?", host.Find(".modal-body").TextContent.Trim());
            // A confirmation carries two buttons: the primary answers true and the secondary
            // answers false.
            Assert.Equal(2, host.FindAll("button").Count);

            host.Find("button.btn-primary").Click();
            // The click alone completes the task, with no extra render or wait in between.
            Assert.True(answer.IsCompleted && await answer);
            Assert.Empty(host.FindAll(".modal"));

            await Call(() => answer = Modals.ShowConfirmation("Delete?", "Delete the game?"));
            host.Find("button.btn-secondary").Click();
            Assert.True(answer.IsCompleted);
            Assert.False(await answer);
            Assert.Empty(host.FindAll(".modal"));
        }

        [Fact]
        public async Task ShowMessageHasOneButtonThatEndsIt()
        {
            Task shown = null!;
            await Call(() => shown = Modals.ShowMessage("Saved", "The game was saved."));
            Assert.Single(host.FindAll("button"));
            // The message task stays pending while the modal is open and ends only on its button.
            Assert.False(shown.IsCompleted);
            host.Find("button").Click();
            Assert.True(shown.IsCompleted);
            Assert.Empty(host.FindAll(".modal"));
        }

        [Fact]
        public async Task ShowWithSubmittableContentClosesOnlyOnSuccess()
        {
            // Kept so the test can read back the Name that the bound input writes into it.
            var form = new NameForm();
            await Call(() => Modals.Show("Rename", form, "Rename it"));
            // The third argument labels the primary button.
            Assert.Equal("Rename it", host.Find("button.btn-primary").TextContent);

            // The refused submit keeps the modal open, and the form's own redraw shows its error.
            host.Find("button.btn-primary").Click();
            Assert.Equal("Name is required", host.Find(".error").TextContent);

            // Change raises the input's change event, which binds the text into form.Name before
            // the second submit.
            host.Find("input").Change("Book of Ra");
            Assert.Equal("Book of Ra", form.Name);
            host.Find("button.btn-primary").Click();
            Assert.Empty(host.FindAll(".modal"));
        }

        [Fact]
        public async Task ShowByTypeShowsDirectSubclassesOnly()
        {
            // Given a Type, the service builds the content itself, and the body shows what
            // Greeting renders.
            await Call(() => Modals.Show("Hello", typeof(Greeting)));
            Assert.Equal("Hello from a type", host.Find(".modal-body p").TextContent);
            host.Find("button.btn-secondary").Click();
            Assert.Empty(host.FindAll(".modal"));

            // A subclass two levels below Greeting is refused with ArgumentException, even though
            // it is still a Greeting.
            Assert.Throws<ArgumentException>(() => Modals.Show("Form", typeof(IndirectGreeting)));
        }

        /// <summary>
        /// One level further down than Greeting, which is the case the Show-by-type check rejects.
        /// </summary>
        private class IndirectGreeting : Greeting
        {
        }

        [Fact]
        public async Task ShowContentConfirmationHasOneButton()
        {
            // Given an instance rather than a type, and shown with only a single button.
            await Call(() => Modals.ShowContentConfirmation("Hello", new Greeting()));
            Assert.Equal("Hello from a type", host.Find(".modal-body p").TextContent);
            Assert.Single(host.FindAll("button"));
            host.Find("button").Click();
            Assert.Empty(host.FindAll(".modal"));
        }

        [Fact]
        public async Task DisposedHostLeavesTheService()
        {
            // A handler left on the scope's service would keep the gone host alive and answering.
            await DisposeComponentsAsync();
            // These four names are the service's event fields, and each must read null once the
            // host is disposed, so the host removed every handler it added.
            foreach (var name in new[] { "OnShow", "OnClose", "OnShowConfirmation", "OnShowContentConfirmation" })
            {
                // GetPrivateField finds the field on ModalService by name, and GetValue reads it
                // from the resolved service.
                Assert.Null(Modals.GetPrivateField(typeof(ModalService), name).GetValue(Modals));
            }
        }

        [Fact]
        public async Task OnlyTheHostWithTheSameTagShows()
        {
            // Two fresh objects, so each one equals nothing but itself.
            object tagA = new(), tagB = new();
            var hostA = Render<Modal>(p => p.Add(x => x.Tag, tagA));
            var hostB = Render<Modal>(p => p.Add(x => x.Tag, tagB));

            // The third argument is the target tag; the untagged host from the constructor must
            // stay empty as well.
            await Call(() => Modals.ShowMessage("For B", "Only B", tagB));
            Assert.Empty(hostA.FindAll(".modal"));
            Assert.Empty(host.FindAll(".modal"));
            Assert.Equal("For B", hostB.Find(".modal-title").TextContent);
        }
    }
}
