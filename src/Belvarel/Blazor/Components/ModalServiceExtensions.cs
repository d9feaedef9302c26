/*
 * Registers ModalService as scoped, so the hosts and callers resolved within one scope share one
 * instance and its events.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Belvarel.Blazor.Components
{
    public static class ModalServiceExtensions
    {
        public static IServiceCollection AddBlazorModal(this IServiceCollection services)
        {
            return services.AddScoped<ModalService>();
        }
    }
}
