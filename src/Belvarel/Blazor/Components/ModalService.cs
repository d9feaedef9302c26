/*
 * Event hub between callers and ModalBase hosts. Each Show method builds a render fragment and
 * raises an event carrying the caller's tag, and each host decides whether the event is meant for
 * it. Confirmations pass a TaskCompletionSource that the host completes on submit or close.
 * Content given as an instance is rendered through that component's own fragment, which is read by
 * reflection.
 */
using System.Reflection;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Belvarel.Blazor.Components
{
    public class ModalService
    {
        public event Action<object, string, RenderFragment, ModalComponentBase, string> OnShow = null!;

        public event Action<object, string, string, TaskCompletionSource<bool>, bool> OnShowConfirmation = null!;

        public event Action<object, string, RenderFragment, TaskCompletionSource<bool>, bool> OnShowContentConfirmation = null!;

        public event Action OnClose = null!;

        public void Show(string title, Type contentType, object tag = null)
        {
            // Only direct subclasses pass; a type that derives from a subclass of
            // ModalComponentBase is rejected.
            if (contentType.BaseType != typeof(ModalComponentBase))
            {
                throw new ArgumentException(contentType.FullName + " must inherit from ModalComponentBase.");
            }

            RenderFragment content = builder =>
            {
                builder.OpenComponent(1, contentType);
                builder.CloseComponent();
            };

            // No component instance or button text is sent, so the host has no submit handler and
            // uses its default button text.
            OnShow?.Invoke(tag, title, content, null!, null!);
        }

        public Task ShowMessage(string title, string message, object tag = null)
        {
            var tcs = new TaskCompletionSource<bool>();
            // The true argument asks for a single button. The task completes when the host submits
            // or closes.
            OnShowConfirmation?.Invoke(tag, title, message, tcs, true);

            return tcs.Task;
        }

        public Task<bool> ShowConfirmation(string title, string message, object tag = null)
        {
            var tcs = new TaskCompletionSource<bool>();
            OnShowConfirmation?.Invoke(tag, title, message, tcs, false);

            return tcs.Task;
        }

        public void ShowContentConfirmation(string title, ModalComponentBase content, object tag = null)
        {
            var tcs = new TaskCompletionSource<bool>();
            OnShowContentConfirmation?.Invoke(tag, title, GetRenderFragment(content), tcs, true);
        }

        public void Show(string title, ModalComponentBase content, string submitButtonText = null, object tag = null)
        {
            OnShow?.Invoke(tag, title, GetRenderFragment(content), content, submitButtonText);
        }

        public RenderFragment GetRenderFragment(ComponentBase instance)
        {
            // If no field of that name is found, GetPrivateField returns null and this call throws
            // NullReferenceException.
            return (RenderFragment)GetPrivateField(instance.GetType(), "_renderFragment").GetValue(instance);
        }

        public FieldInfo GetPrivateField(Type t, string name)
        {
            FieldInfo field;
            // DeclaredOnly looks at one type at a time, so the loop walks up the base types until
            // the field appears or a type has no base.
            while ((field = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)) == null)
            {
                if (t.BaseType == null)
                {
                    break;
                }

                t = t.BaseType;
            }
            return field;
        }

        public void Close()
        {
            OnClose?.Invoke();
        }
    }
}
