/*
 * Defines a contract for objects offering an asynchronous submit that yields a boolean.
 */
namespace Belvarel.Blazor.Components
{
    public interface ISubmittable
    {
        Task<bool> SubmitAsync();
    }
}
