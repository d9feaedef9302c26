/*
 * Modal host that listens to the shared ModalService and shows a dialog when an event's tag
 * matches its own Tag. A show handler fills in the title, body and buttons and makes the dialog
 * visible. A confirmation keeps the caller's TaskCompletionSource so that Submit or CloseModal can
 * settle it. Submit either completes the confirmation or asks the content component's ISubmittable
 * to save, and on success it closes the dialog through the service.
 */
using Microsoft.AspNetCore.Components;

namespace Belvarel.Blazor.Components
{
    public class ModalBase : ComponentBase, IDisposable
    {
        [Inject]
        private ModalService ModalService { get; set; } = null!;

        [Parameter]
        public object? Tag { get; set; }

        [Parameter]
        public bool SingleButton { get; set; }

        public bool IsConfirmationDialog { get; set; } = false;

        protected bool IsVisible { get; set; }

        protected string Title { get; set; } = null!;

        protected RenderFragment Content { get; set; } = null!;

        protected string ContentMessage { get; set; } = null!;

        /// <summary>
        /// Set by ShowModal; it is null when the shown component does not implement ISubmittable.
        /// </summary>
        protected ISubmittable? SubmitHandler { get; set; }

        protected TaskCompletionSource<bool>? ConfirmationTCS { get; set; }

        /// <summary>
        /// The text displayed on the submit button.
        /// </summary>
        protected string SubmitText { get; set; } = "Save Changes";

        /// <summary>
        /// Every host in the scope receives every show and close event. The show handlers filter by
        /// tag, but CloseModal does not.
        /// </summary>
        protected override void OnInitialized()
        {
            ModalService.OnShow += ShowModal;
            ModalService.OnClose += CloseModal;
            ModalService.OnShowConfirmation += OnShowConfirmation;
            ModalService.OnShowContentConfirmation += OnShowContentConfirmation;
        }

        private void OnShowConfirmation(object tag, string title, string message, TaskCompletionSource<bool> tcs, bool singleButton)
        {
            // Both sides are typed object, so this compares references. Separately boxed equal
            // numbers never match, and a null tag reaches only hosts whose Tag is null.
            if (tag != Tag)
            {
                return;
            }

            Title = title;
            Content = null!;
            ContentMessage = message;
            SingleButton = singleButton;
            IsVisible = true;
            ConfirmationTCS = tcs;
            StateHasChanged();
        }

        private void OnShowContentConfirmation(object tag, string title, RenderFragment content, TaskCompletionSource<bool> tcs, bool singleButton)
        {
            if (tag != Tag)
            {
                return;
            }

            Title = title;
            Content = content;
            ContentMessage = null!;
            SingleButton = singleButton;
            IsVisible = true;
            ConfirmationTCS = tcs;
            StateHasChanged();
        }

        public void ShowModal(object tag, string title, RenderFragment content, ModalComponentBase component, string submitButtonText)
        {
            if (tag != Tag)
            {
                return;
            }

            Title = title;
            Content = content;
            ContentMessage = null!;
            // Clearing a leftover confirmation makes Submit go to SubmitHandler.
            ConfirmationTCS = null;
            SingleButton = false;
            IsVisible = true;
            SubmitHandler = component as ISubmittable;
            SubmitText = submitButtonText ?? "Save Changes";

            // The content component never renders itself, so its render requests are forwarded to
            // this host, once however often it is shown. Content shown by its type has no
            // instance here.
            if (component != null)
            {
                component.OnRenderNeeded -= StateHasChanged;
                component.OnRenderNeeded += StateHasChanged;
            }
            StateHasChanged();
        }

        public void CloseModal()
        {
            // A still-pending confirmation resolves as declined; one already settled by Submit is
            // left as it is.
            ConfirmationTCS?.TrySetResult(false);
            IsVisible = false;
            Title = "";
            Content = null!;
            StateHasChanged();
        }

        public async Task Submit()
        {
            // TrySetResult returns true only for a pending confirmation. Close then calls
            // CloseModal, whose TrySetResult(false) no longer changes the outcome.
            if (ConfirmationTCS?.TrySetResult(true) ?? false)
            {
                ModalService.Close();
                return;
            }

            if (SubmitHandler == null)
            {
                throw new InvalidOperationException("Can't submit a modal with no ISubmittable handler!");
            }

            // A false result leaves the dialog open.
            if (await SubmitHandler.SubmitAsync())
            {
                ModalService.Close();
            }
        }

        /// <summary>
        /// The service is scoped and outlives this component, so the handlers are removed to stop
        /// events reaching a disposed host.
        /// </summary>
        public void Dispose()
        {
            ModalService.OnShow -= ShowModal;
            ModalService.OnClose -= CloseModal;
            ModalService.OnShowConfirmation -= OnShowConfirmation;
            ModalService.OnShowContentConfirmation -= OnShowContentConfirmation;
        }
    }
}
