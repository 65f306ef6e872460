/*
 * Registers the EF Core context and its two interfaces for injection, with the connection string
 * set by MelveLinDbContextBuilder.
 */
using MelveLin.Infra.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace MelveLin.Infra
{
    public static class DependencyInjectionExtensions
    {
        public static IServiceCollection AddInfraDependencies(this IServiceCollection services, IConfiguration configuration)
        {
            services.AddDbContext<MelveLinDbContext>(options =>
            {
                MelveLinDbContextBuilder.ConfigurarConnectionString(options);
            }, ServiceLifetime.Transient);

            // Because the context is transient, each interface resolution creates its own context,
            // so IEFUnitOfWork and IMelveLinDbContext never share one instance.
            services.AddTransient(provider => provider.GetService<MelveLinDbContext>() as IEFUnitOfWork);
            services.AddTransient(provider => provider.GetService<MelveLinDbContext>() as IMelveLinDbContext);

            return services;
        }
    }
}
