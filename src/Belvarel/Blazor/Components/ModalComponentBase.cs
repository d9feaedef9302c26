/*
 * Base for modal content. ShouldRender returns false, and both StateHasChanged overloads hide the
 * ComponentBase method and only raise OnRenderNeeded, so the hosting modal re-renders.
 */
using Microsoft.AspNetCore.Components;

namespace Belvarel.Blazor.Components
{
    public class ModalComponentBase : ComponentBase
    {
        public event Action? OnRenderNeeded;

        protected override bool ShouldRender()
        {
            return false;
        }

        protected void StateHasChanged()
        {
            OnRenderNeeded?.Invoke();
        }

        protected void StateHasChanged(EventArgs e)
        {
            OnRenderNeeded?.Invoke();
        }
    }
}
